/*
 * Records one scene event, with its kind, its scene and its local time, as a serializable entry of
 * the session log.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneSession
{
    public enum EventType {
        Started,
        EndedWithoutComplete,
        EndedWithComplete,
        EndedMisc,
    }

    [SerializeField] private EventType _eventType;
    [SerializeField] private Scenes _scene;
    /// <summary>
    /// Holds a DateTime.ToBinary value so the time serializes as a number; Timestamp converts in
    /// both directions.
    /// </summary>
    [SerializeField] private long _timestamp;
    [SerializeField] private bool _isFake;

    public SceneSession(EventType eventType, Scenes scene) {
        _eventType = eventType;
        _scene = scene;
        // Set from DateTime.Now at construction, so it is local time.
        Timestamp = DateTime.Now;
    }

    public SceneSession(EventType eventType, Scenes scene, bool isFake) : this(eventType, scene) {
        _isFake = isFake;
    }

    public EventType Type { get { return _eventType; } }
    public Scenes Scene { get { return _scene; } }

    public DateTime Timestamp {
        get {
            return DateTime.FromBinary(_timestamp);
        }
        set {
            _timestamp = value.ToBinary();
        }
    }
}
