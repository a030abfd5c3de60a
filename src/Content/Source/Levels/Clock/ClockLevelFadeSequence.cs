using System;
using ExtensionMethods;
using UnityEngine;

[SelectionBase]
[ExecuteInEditMode]
public class ClockLevelFadeSequence : AbstractClockLevelTimelineReactor
{
    [Header("Groups")]
    [SerializeField]
    private ClockLevelFadeGroup[] _fadeGroups;
    [Space(5f)]
    [SerializeField]
    [Tooltip("If false, first group will enter the frame fully visible")]
    private bool _fadeInFirst;
    [SerializeField]
    [Tooltip("If false, last group will leave the frame fully visible")]
    private bool _fadeOutLast;

    [Header("Fading")]
    [SerializeField]
    [Range(0f, 0.5f)]
    [Tooltip("The distance two groups will fade into each other from, measured as a percentage of the length of one sequence")]
    private float _crossfadeDistance = 0.25f;

    protected override void Update()
    {
        base.Update();

        if (Camera == null)
        {   //Initializing
            return;
        }

        Set();
    }

    private void Set()
    {
        // With 4 groups each slice is 0.25. A _crossfadeDistance of 0.25 gives an overlap of
        // 0.0625, so each fade runs 0.03125 either side of a boundary. With no groups this is
        // infinity and neither loop does anything.
        float lengthPerGroup = 1f / _fadeGroups.Length;

        float overlapDistance = lengthPerGroup * _crossfadeDistance;
        float halfOverlapDistance = overlapDistance * 0.5f;

        //Figure out which current group is
        int currentGroupIndex = (int)Mathf.Lerp(0, _fadeGroups.Length - 1, TimelineValue);

        //We first set ALL groups non-visible, even though that may not be needed strictly speaking
        //This way we don't need to worry about complicated algorithms to figure out where we're going
        for (int i = 0; i < _fadeGroups.Length; i++)
        {
            if (_fadeGroups[i] != null)
            {
                _fadeGroups[i].Alpha = 0f;
            }
        }

        //Then, we set the group we're at, AND its neighbours, to visible
        //The edging groups get invisible as their fadedistance increases, and as neighbouring groups get visible
        //This way, when a group is visible, no other group can actually be, since its neigbours are fading in
        for (int i = 0; i < _fadeGroups.Length; i++)
        {
            // Only the current index and its direct neighbours are evaluated. Every other group
            // keeps the 0 set by the first loop.
            if (i < currentGroupIndex - 1 || i > currentGroupIndex + 1)
            {   //We're not in range
                continue;
            }

            ClockLevelFadeGroup group = _fadeGroups[i];

            if (group == null)
            {
                Debug.LogError("[ClockLevelFadeSequence] ClockLevelFadeGroup[" + i + "] is null, skipping", gameObject);
                continue;
            }

            // Example for group 1 of 4 with crossfade 0.25: slice 0.25..0.5, fade in
            // 0.21875..0.28125, fade out 0.46875..0.53125.
            MinMax groupLength = new MinMax(lengthPerGroup * i, lengthPerGroup * (i + 1));
            MinMax fadeInRange = new MinMax(groupLength.min - halfOverlapDistance, groupLength.min + halfOverlapDistance);
            MinMax fadeOutRange = new MinMax(groupLength.max - halfOverlapDistance, groupLength.max + halfOverlapDistance);
            //This MinMax is NOT necessary for the algorithm to work, but it makes it so much clearer than otherwise
            MinMax fadeZone = new MinMax(fadeInRange.min, fadeOutRange.max);

            // Alpha held before fade-in and after fade-out. It stays 0 unless this is an unfaded
            // first or last group.
            float minAlpha = 0f;
            float maxAlpha = 0f;

            // The first group's fade-in range starts below 0, so with this set it is fully visible
            // right from the start of the timeline.
            if (i == 0 && !_fadeInFirst)
            {   //Don't fade in first: minAlpha = 1
                minAlpha = 1f;
            }

            if (i == _fadeGroups.Length - 1 && !_fadeOutLast)
            {   //Don't fade out last: maxAlpha = 1
                maxAlpha = 1f;
            }

            // The outer ranges are checked first, then fade-in, then fade-out. A group's fade-out
            // range is the same span as the next group's fade-in, so the two cross over there.
            if (TimelineValue < fadeInRange.min)
            {   //Before fading in
                group.Alpha = minAlpha;
            }
            else if (TimelineValue > fadeOutRange.max)
            {   //After fading out
                group.Alpha = maxAlpha;
            }
            else if (fadeInRange.Contains(TimelineValue))
            {   //Fade in
                group.Alpha = Mathf.Lerp(minAlpha, 1f, fadeInRange.GetPercentage(TimelineValue));
            }
            else if (fadeOutRange.Contains(TimelineValue))
            {   //Fade out
                group.Alpha = Mathf.Lerp(1f, maxAlpha, fadeOutRange.GetPercentage(TimelineValue));
            }
            else
            {   //We're visible
                group.Alpha = 1f;
            }
        }
    }

    protected override void DrawGizmos(float alpha)
    {
        base.DrawGizmos(alpha);

        // The gizmo span runs from _startDistance behind to _endDistance ahead of Position, in
        // units of FrustumHeight along x.
        Vector3 x = new Vector3(FrustumHeight, 0f, 0f);
        Vector3 rangeMin = Position - x * _startDistance;
        Vector3 rangeMax = Position + x * _endDistance;

        float lengthPerGroup = 1f / _fadeGroups.Length;
        float overlapDistance = lengthPerGroup * _crossfadeDistance;
        float halfOverlapDistance = overlapDistance * 0.5f;

        // The <= draws N+1 boundaries for N groups. The outer two are skipped when the first group
        // doesn't fade in or the last doesn't fade out.
        for (int i = 0; i <= _fadeGroups.Length; i++)
        {
            if (i == 0 && !_fadeInFirst)
            {
                continue;
            }

            if (i == _fadeGroups.Length && !_fadeOutLast)
            {
                continue;
            }

            Vector3 position = Vector3.Lerp(rangeMin, rangeMax, lengthPerGroup * i);
            // Unclamped, because the overlap around boundary 0 reaches below 0 and the overlap
            // around the last boundary reaches above 1.
            Vector3 overlapMin = Vector3.LerpUnclamped(rangeMin, rangeMax, (lengthPerGroup * i) - halfOverlapDistance);
            Vector3 overlapMax = Vector3.LerpUnclamped(rangeMin, rangeMax, (lengthPerGroup * i) + halfOverlapDistance);

            Gizmos.color = Color.red * new Color(1f, 1f, 1f, alpha);
            Gizmos.DrawLine(position + Vector3.up, position + Vector3.down);
            Gizmos.color = Color.red * new Color(1f, 1f, 1f, alpha * 0.5f);
            GizmosPlus.DrawLineDotted(overlapMin + Vector3.up, overlapMin + Vector3.down, 0.01f, 0.25f);
            GizmosPlus.DrawLineDotted(overlapMax + Vector3.up, overlapMax + Vector3.down, 0.01f, 0.25f);

            Gizmos.color = Color.yellow * new Color(1f, 1f, 1f, alpha);

            // The yellow cross shows the crossfade. This diagonal rises for the group after the
            // boundary, and the one below falls for the group before it.
            if (i < _fadeGroups.Length)
            {
                Gizmos.DrawLine(overlapMin + Vector3.down, overlapMax + Vector3.up);
            }

            if (i > 0)
            {
                Gizmos.DrawLine(overlapMin + Vector3.up, overlapMax + Vector3.down);
            }
        }
    }
}
