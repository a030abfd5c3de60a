/*
 * Drives a ParticleSystem from the timeline rather than from real time. OnEnable pauses it with a
 * fixed random seed, and each Update re-simulates it from the start, so the same timeline value
 * always shows the same particles.
 */
using ExtensionMethods;
using UnityEngine;

[ExecuteInEditMode]
public class ClockLevelParticleSystem : AbstractClockLevelTimelineReactor
{
    private ParticleSystem _particles;

    private float _lastUpdateValue;

    protected override void OnEnable()
    {
        base.OnEnable();

        _particles = GetComponent<ParticleSystem>();
        _particles.Stop();
        _particles.useAutoRandomSeed = false;
        _particles.randomSeed = 1u;
        _particles.Play();
        _particles.Pause();
    }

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
        float simTime = Mathf.Clamp(TimelineValue * _particles.main.duration, 0, _particles.main.duration);
        // Looping systems wrap instead of clamping: with a 2 s duration, TimelineValue 1.25 gives
        // 2.5 s, repeated to 0.5 s.
        if (_particles.main.loop)
        {
            simTime = Mathf.Repeat(TimelineValue * _particles.main.duration, _particles.main.duration);
        }

        _particles.Simulate(simTime, true, true);
    }
}
