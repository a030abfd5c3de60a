// Stand-in for UnityEngine.Animation and AnimationClip (Unity engine, legacy animation): clips are kept
// by name and a played clip counts as playing for its length in game time; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds: a placeholder clip (no curves here) lasts one second.</summary>
        public float length { get; internal set; } = 1f;
    }

    public class Animation : Behaviour
    {
        private List<string> _names = new List<string>();
        private List<AnimationClip> _clips = new List<AnimationClip>();
        [NonSerialized] private AnimationClip _playing;
        [NonSerialized] private float _playStart;

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public bool isPlaying
        {
            get { return _playing != null && Time.time - _playStart < _playing.length; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = _names.IndexOf(newName);
            if (i >= 0)
            {
                _clips[i] = clip;
                return;
            }
            _names.Add(newName);
            _clips.Add(clip);
        }

        public bool Play()
        {
            return Start(clip);
        }

        public bool Play(string animation)
        {
            int i = _names.IndexOf(animation);
            return Start(i >= 0 ? _clips[i] : null);
        }

        private bool Start(AnimationClip played)
        {
            if (played == null) return false;
            _playing = played;
            _playStart = Time.time;
            return true;
        }

        public void Stop()
        {
            _playing = null;
        }
    }
}
