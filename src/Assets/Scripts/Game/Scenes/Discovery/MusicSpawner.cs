/*
 * Spawns pooled music notes at random points in a box around the spawner. Spawn rate, burst size,
 * on-screen cap, refill delay and box size all scale with timeline progress, remapped so the given
 * start position reads as 0. Setup must supply the timeline controller and note parent before the
 * first spawn, which StartSpawning schedules one second after the first Update. From then on
 * Update fires bursts at the current rate, optionally only after the first tap. Each tap lowers
 * the active count, and when it reaches zero a single replacement note is queued after the current
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Puzzles.Timeline;
using UnityEngine;

namespace Levels.Shared.Discovery
{
    public class MusicSpawner : AbstractMonoBehaviour
    {
        /// <summary>
        /// Seconds from the first Update to the first note.
        /// </summary>
        const float FIRST_SPAWN_TIME = 1f;

        [SerializeField] private MusicNote _notePrefab;            //prefab of note to spawn
        [SerializeField] [Tooltip("Notes spawned per second")]
        private RangedFloat _spawnFrequency = new RangedFloat(1f, 2f, Easing.Type.Linear);
        [SerializeField] [Tooltip("Number of notes that spawn at once")]
        private RangedFloat _spawnCount = new RangedFloat(1f, 3f, Easing.Type.Linear);
        [SerializeField] [Tooltip("Max number of notes on screen at any time")]
        private RangedFloat _maxNotes = new RangedFloat(1f, 8f, Easing.Type.Linear);
        [SerializeField] [Tooltip("Time between popping a note and spawning a new one if there are none; max time that no notes can be on screen")]
        private RangedFloat _spawnDelay = new RangedFloat(1f, 0f, Easing.Type.Linear);
        [SerializeField] [Tooltip("Only spawn subsequent notes after the first one has been tapped")]
        private bool _waitForFirstTap = true;
        [SerializeField] private float _distance = 1f;

		[Header ("Spawn bounds")]
        [SerializeField] private Vector3 _boundsSizeStart;
		[SerializeField] private Vector3 _boundsSizeEnd;
		
        public Action OnNoteTap;

        float _spawnFrequencyCurrent { get { return _spawnFrequency.Evaluate(_timelinePosition); } }
        /// <summary>
        /// Floored: a 1 to 8 linear range at position 0.5 gives 4.5, so 4 notes.
        /// </summary>
        int _maxNotesCurrent { get { return Mathf.FloorToInt(_maxNotes.Evaluate(_timelinePosition)); } }
        float _spawnCountCurrent { get { return _spawnCount.Evaluate(_timelinePosition); } }
        float _spawnDelayCurrent { get { return _spawnDelay.Evaluate(_timelinePosition); } }
        Vector3 _boundsSize { get { return Vector3.Lerp(_boundsSizeStart, _boundsSizeEnd, _timelinePosition); } }

		float _lastSpawnTime;
		int _activeNoteCount;
		Transform _noteParent;
		bool _isStarted, _isSpawning;

		AbstractTimelinePuzzleController _timelineController;
		float _progressStartPosition;
		/// <summary>
		/// Progress at or below _progressStartPosition reads as 0; for example, start 0.2 and
		/// progress 0.6 give 0.5.
		/// </summary>
		float _timelinePosition { get { return Mathf.InverseLerp(_progressStartPosition, 1f, _timelineController.Progress); } }
		List<MusicNote> _allNotes;
		bool _hasTapped;
		
        protected override void Awake()
        {
            base.Awake();

            _notePrefab.gameObject.SetActive(false);
            _allNotes = new List<MusicNote>();
			// The pool is sized from the end value of _maxNotes, which is 8 with the defaults.
			ObjectPool.CreatePool<MusicNote>(_notePrefab, Mathf.FloorToInt(_maxNotes.end));
        }

		// Update is called once per frame
		protected override void Update ()
        {
            base.Update();

			if(!_isStarted)
			{
				StartSpawning();
			}

			if(!_isSpawning)
			{
				return;
			}

			//if only spawn after first tap is on, return until tapped once
			if(_waitForFirstTap && !_hasTapped)
			{
				return;
			}

			//get spawn rate based on position in timeline
			var spawnFrequency = _spawnFrequencyCurrent;
			if(spawnFrequency <= 0) return;

			//get spawn count based on position in timeline
			var spawnCount = _spawnCountCurrent;
			if(spawnCount <= 0) return;

			// Interval between bursts in seconds: a frequency of 2 fires one every 0.5 s.
			var spawnDelay = 1f / spawnFrequency;
			if(Time.time > _lastSpawnTime + spawnDelay)
			{
				_lastSpawnTime = Time.time;

				//don't spawn more than the max, even if the spawn count is higher
				StartCoroutine(coroutine_SpawnNotes(Mathf.FloorToInt(spawnCount)));
			}
		}

		public void Setup(AbstractTimelinePuzzleController timelineController, float progressStartPosition, Transform noteParent)
		{
			_timelineController = timelineController;
			_progressStartPosition = progressStartPosition;
			// Each Setup call makes a new [NOTES] object under noteParent, keeping its world
			// position.
			_noteParent = new GameObject("[NOTES]").transform;
			_noteParent.SetParent(noteParent, true);
		}

		private void HandleNoteTap(MusicNote note)
		{
			_activeNoteCount--;
			_hasTapped = true;

			//wait until there are no notes left before spawning again
			if(_activeNoteCount == 0)
			{
				// The refill spawns one note regardless of the burst size; with the default 1 to 0
				// delay range at position 0.5 it comes after 0.5 s.
				TimeDelayedCallback(_spawnDelayCurrent, () => StartCoroutine(coroutine_SpawnNotes(1)));
			}

			if(OnNoteTap != null)
				OnNoteTap();
		}
		
		private void SpawnNote()
		{
			//pick a random local position from -0.5 to 0.5, then multiply by the bounds size and place based on the spawner's position
			var randomLocalPos = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f) * _boundsSize.x, 
				UnityEngine.Random.Range(-0.5f, 0.5f) * _boundsSize.y, UnityEngine.Random.Range(-0.5f, 0.5f) * _boundsSize.z);

			//spawn a note and pass in the position
			var note = ObjectPool.Spawn<MusicNote>(_notePrefab, _noteParent, transform.position + randomLocalPos);
			// A spawned instance may already be in _allNotes, so each note is listed and hooked to
			// HandleNoteTap only once, which keeps it to a single tap handler.
			if(!_allNotes.Contains(note))
			{
				_allNotes.Add(note);
				note.OnTap += HandleNoteTap;
			}

			note.Setup(transform, randomLocalPos, _allNotes, _boundsSize, _distance);

			_activeNoteCount++;
        }

		private void StartSpawning()
		{
			_isStarted = true;
			TimeDelayedCallback(FIRST_SPAWN_TIME, () => 
			{
				//spawn note immediately on load
				SpawnNote();

				_isSpawning = true;
				// Starting the clock here makes the first timed burst come one interval after this
				// note.
				_lastSpawnTime = Time.time;
			});
		}

		public void HideAllNotes()
		{
			var notes = new List<MusicNote>();
			// Collects the notes the pool reports as spawned for this prefab and hides each.
			ObjectPool.GetSpawned<MusicNote>(_notePrefab, notes, false);
			foreach(var note in notes)
			{
				note.Hide();
			}
		}

        private IEnumerator coroutine_SpawnNotes(int count)
		{
			for(int i=0; i<count; i++)
			{
				// The cap is checked per note, so a burst stops adding at the cap but still spends
				// 0.3 s on each skipped step.
				if(_activeNoteCount < _maxNotesCurrent)
				{
					SpawnNote();				
				}
				yield return new WaitForSeconds(0.3f);
			}
		}
    }
}
