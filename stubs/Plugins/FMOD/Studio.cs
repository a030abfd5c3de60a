// Stand-in for the FMOD Studio API (FMOD): buses keep their volume, event instances their playback state
// and timeline position (played on the unscaled game clock); nothing is heard.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    public class System
    {
        private readonly Dictionary<string, Bus> _buses = new Dictionary<string, Bus>();

        // The banks that list the buses are not shipped: a bus is made on its first look-up and kept.
        public RESULT getBus(string path, out Bus bus)
        {
            if (!_buses.TryGetValue(path, out bus))
            {
                bus = new Bus();
                _buses[path] = bus;
            }
            return RESULT.OK;
        }
    }

    public class Bus
    {
        private float _volume = 1f;

        internal Bus()
        {
        }

        public RESULT setVolume(float volume)
        {
            _volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume, out float finalvolume)
        {
            volume = _volume;
            finalvolume = _volume;
            return RESULT.OK;
        }
    }

    public class EventInstance
    {
        private PLAYBACK_STATE _state = PLAYBACK_STATE.STOPPED;
        private float _startTime;
        private int _stoppedPosition;

        internal EventInstance()
        {
        }

        // Milliseconds since the event started, frozen where it was stopped.
        private int Position
        {
            get { return _state == PLAYBACK_STATE.PLAYING ? (int)((Time.unscaledTime - _startTime) * 1000f) : _stoppedPosition; }
        }

        // Starting an instance that plays restarts it from the beginning, as FMOD does.
        public RESULT start()
        {
            _state = PLAYBACK_STATE.PLAYING;
            _startTime = Time.unscaledTime;
            return RESULT.OK;
        }

        // Fades are not modelled: the instance stops at once in either mode.
        public RESULT stop(STOP_MODE mode)
        {
            _stoppedPosition = Position;
            _state = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = _state;
            return RESULT.OK;
        }

        public RESULT getTimelinePosition(out int position)
        {
            position = Position;
            return RESULT.OK;
        }
    }
}
