/*
 * Shows one randomly generated addition with its answer, and slides it into place while fading it
 * in. Setup must run before coroutine_FadeIn because it assigns the CanvasGroup the fade writes
 * to.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Memories
{
    public class MemoriesLevelMathListItem : AbstractMonoBehaviour
    {
        private const string FIRST_TERM_SUFFIX = " +";
        private const string SOLUTION_PREFIX = "= ";
        
        [SerializeField] private Text _firstTerm;
        [SerializeField] private Text _secondTerm;
        [SerializeField] private Text _solution;

        public CanvasGroup CanvasGroup { get; private set; }
        
        public void Setup()
        {
            GenerateQuestion();
            CanvasGroup = GetComponent<CanvasGroup>();
        }

        private void GenerateQuestion()
        {
            int firstTermRand, secondTermRand;
            
            // Unity's integer Random.Range excludes its maximum, so one branch pairs 10–18 with
            // 2–8 and the other 2–8 with 6–15; answers range from 8 to 26.
            if (Random.value > 0.5f)
            {
                firstTermRand = Random.Range(10, 19);
                secondTermRand = Random.Range(2, 9);
            }
            else
            {
                firstTermRand = Random.Range(2, 9);
                secondTermRand = Random.Range(6, 16);
            }
            
            var answer = firstTermRand + secondTermRand;
            _firstTerm.text = firstTermRand.ToString() + FIRST_TERM_SUFFIX;
            _secondTerm.text = secondTermRand.ToString();
            _solution.text = SOLUTION_PREFIX + answer;
        }

        public IEnumerator coroutine_FadeIn(float distance, float time)
        {
            // Moves from distance units below the current position back up to it; the completion
            // callback leaves alpha at 1.
            yield return Easing.TweenLocalPosition(transform, transform.localPosition + Vector3.down * distance, transform.localPosition, 
                time, Easing.Type.Linear, value => CanvasGroup.alpha = value, () => CanvasGroup.alpha = 1);
        }
    }
}
