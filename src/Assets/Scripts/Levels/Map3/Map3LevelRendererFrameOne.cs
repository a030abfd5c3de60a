using Puzzles.PhotoApp;
using UnityEngine;

namespace Levels.Map3
{
    /// <summary>
    /// Controller for the first collage frame in Map 3. The foreground and background layers move apart in depth
    /// as the dial is turned, giving a parallax effect.
    /// </summary>
    public class Map3LevelRendererFrameOne : AbstractPhotoAppPuzzleRenderer 
    {
        [Header("Frame properties")] 
        [SerializeField] private RangedFloat _distance;
        [SerializeField] private Transform _foreground;
        [SerializeField] private Transform _background;

        protected override void OnDialInput(float value)
        {
            base.OnDialInput(value);

            // The foreground and background get equal and opposite z offsets, so they separate
            // symmetrically. For example, t = 3 puts the foreground at z -3 and the background at
            // z 3, and t = 0 puts both at z 0.
            float t = _distance.Evaluate(LinearPingPong(value));

            _foreground.SetLocalPosition(z: -t);
            _background.SetLocalPosition(z: t);
        }
    }
}
