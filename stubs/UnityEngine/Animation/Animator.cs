// Stand-in for UnityEngine.Animator, AnimatorStateInfo and RuntimeAnimatorController (Unity engine): no
// clips are played; the animator keeps its parameters per name and its current state, whose time runs
// on with the game clock (times speed, while the animator is active and enabled). A state lasts as long
// as the controller's clip of that name, else one second.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            _name = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        /// <summary>Time in the state in loops of its length: 1 at the end of the first pass, more after.</summary>
        public float normalizedTime { get; }
        public float length { get; }

        public bool IsName(string name)
        {
            return name == _name || name == "Base Layer." + _name;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private float _speed = 1f;
        private AnimatorUpdateMode _updateMode;
        [NonSerialized] private string _state = "";
        [NonSerialized] private float _stateTime;
        [NonSerialized] private float _stamp = Time.time;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed
        {
            get { return _speed; }
            set
            {
                Sync();
                _speed = value;
            }
        }

        public AnimatorUpdateMode updateMode
        {
            get { return _updateMode; }
            set
            {
                Sync();
                _updateMode = value;
                _stamp = Clock;
            }
        }

        private float Clock
        {
            get { return _updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; }
        }

        // Brings the state time up to now: the time since the last look runs if the animator is live now.
        private void Sync()
        {
            float now = Clock;
            if (isActiveAndEnabled) _stateTime += (now - _stamp) * _speed;
            _stamp = now;
        }

        private float StateLength(string state)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
            var clip = Array.Find(clips, c => c != null && c.name == state);
            return clip != null ? clip.length : 1f;
        }

        /// <summary>Enters the state at normalizedTime; without one, a state already playing goes on and another starts at 0.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Sync();
            if (!float.IsNegativeInfinity(normalizedTime)) _stateTime = normalizedTime * StateLength(stateName);
            else if (stateName != _state) _stateTime = 0f;
            _state = stateName;
        }

        /// <summary>Moves the animator on by deltaTime (times speed) at once.</summary>
        public void Update(float deltaTime)
        {
            Sync();
            _stateTime += deltaTime * _speed;
        }

        /// <summary>Leaves the recorder's playback mode, which is never entered here: nothing changes.</summary>
        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            float length = StateLength(_state);
            return new AnimatorStateInfo(_state, length > 0f ? _stateTime / length : 0f, length);
        }

        private T Get<T>(string name)
        {
            return _parameters.TryGetValue(name, out var value) && value is T typed ? typed : default(T);
        }

        /// <summary>Sets a trigger: it stays set, there being no transition to use it up.</summary>
        public void SetTrigger(string name)
        {
            _parameters[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return Get<bool>(name);
        }

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetInteger(string name, int value)
        {
            _parameters[name] = value;
        }

    }
}
