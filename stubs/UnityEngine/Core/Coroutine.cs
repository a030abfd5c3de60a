// Stand-in for Unity's coroutines (Unity engine): Coroutine and the yield instructions. A coroutine
// runs to its first yield when started and is resumed by EngineHost each frame: after Update for
// null, WaitForSeconds, another Coroutine or a nested IEnumerator; at the end
// of the frame for WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour _owner;
        private object _waitingOn;
        private float _resumeTime;
        private int _yieldFrame;

        internal readonly IEnumerator Root;
        internal bool Done { get; private set; }

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Root = routine;
            _stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            owner.Coroutines.Add(coroutine);
            Running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void Clear()
        {
            Running.Clear();
        }

        internal void Stop()
        {
            Done = true;
            _owner.Coroutines.Remove(this);
            Running.Remove(this);
        }

        // Resumes every coroutine whose wait is over: endOfFrame picks the WaitForEndOfFrame ones.
        internal static void ResumeAll(bool endOfFrame)
        {
            foreach (var coroutine in Running.ToArray())
            {
                if (coroutine.Done || (coroutine._waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                if (coroutine.IsReady()) coroutine.Step();
            }
        }

        private bool IsReady()
        {
            if (Time.frameCount == _yieldFrame && !(_waitingOn is WaitForEndOfFrame) && !(_waitingOn is Coroutine)) return false;
            switch (_waitingOn)
            {
                case WaitForSeconds _:
                    return Time.time >= _resumeTime;
                case Coroutine inner:
                    return inner.Done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        private void Step()
        {
            while (_stack.Count > 0)
            {
                var current = _stack.Peek();
                bool moved;
                try
                {
                    moved = current.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }

                if (Done) return;
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }

                var yielded = current.Current;
                if (yielded is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }

                _waitingOn = yielded;
                _yieldFrame = Time.frameCount;
                if (yielded is WaitForSeconds wait) _resumeTime = Time.time + wait.Seconds;
                return;
            }

            Stop();
        }
    }
}
