/*
 * Base for timeline panels that expose an age and a canvas group, and receive progress and fade
 * through Set.
 */
using UnityEngine;

namespace Levels.Memories 
{
    public abstract class AbstractMemoriesLevelTimelineBehaviour : AbstractMonoBehaviour
    {
        [SerializeField] private int _age;
        [SerializeField] private CanvasGroup _frame;

        public int Age => _age;
        public CanvasGroup CanvasGroup => _frame;
        
        public abstract void Set(float t, float fade);
    }
}
