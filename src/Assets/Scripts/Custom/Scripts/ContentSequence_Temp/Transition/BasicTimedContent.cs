/*
 * Completes the node on the same object a fixed number of seconds after that node starts; it
 * subscribes in Awake, so it is hooked up before the sequence can start the node.
 */
using System.Collections;
using UnityEngine;

namespace Renmelor.CSM
{
    [RequireComponent(typeof(ContentNode))]
    public class BasicTimedContent : AbstractMonoBehaviour
    {
        private ContentNode _node;

        /// <summary>
        /// Seconds from node start to completion.
        /// </summary>
        public float duration = 1;

        protected override void Awake()
        {
            base.Awake();

            _node = GetComponent<ContentNode>();
            _node.OnStartEvent += OnNodeStart;
        }

        private void OnNodeStart()
        {
            StartCoroutine(coroutine_Wait());
        }

        private IEnumerator coroutine_Wait()
        {
            yield return new WaitForSeconds(duration);
            _node.CompleteNode();
        }

    }
}
