// Stand-in for FMODUnity.StudioEventEmitter (FMOD for Unity): a component that plays its event, keeping
// its parameters and whether it plays; nothing is heard.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        public string Event = "";

        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        [NonSerialized] private EventInstance _instance;

        public EventInstance EventInstance
        {
            get { return _instance; }
        }

        // No event path is known without the banks; an emitter plays whatever its Event names, even nothing.
        public void Play()
        {
            if (_instance == null) _instance = new EventInstance();
            _instance.start();
        }

        // As FMOD for Unity does, the stopped instance is let go; the next Play makes a new one.
        public void Stop()
        {
            if (_instance == null) return;
            _instance.stop(STOP_MODE.ALLOWFADEOUT);
            _instance = null;
        }

        public bool IsPlaying()
        {
            if (_instance == null) return false;
            _instance.getPlaybackState(out PLAYBACK_STATE state);
            return state != PLAYBACK_STATE.STOPPED;
        }

        public void SetParameter(string name, float value)
        {
            _parameters[name] = value;
        }

        // A parameter never set reads as 0: the events' own defaults are in the banks, which are not shipped.
        public float GetParameter(string name)
        {
            return _parameters.TryGetValue(name, out float value) ? value : 0f;
        }

        private void OnDestroy()
        {
            Stop();
        }
    }
}
