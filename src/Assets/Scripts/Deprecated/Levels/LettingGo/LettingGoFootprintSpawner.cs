using UnityEngine;
using System.Collections.Generic;

namespace Levels.LettingGo {

	/// <summary>
	/// Moves spawned footprints along local x while IsMoving is set. Each footprint is destroyed
	/// once it passes CUTOFF_DISTANCE.
	/// </summary>
	public class LettingGoFootprintSpawner : AbstractMonoBehaviour {
		private const float CUTOFF_DISTANCE = 2f;
		
		[SerializeField]
		private float _speed = 0.1f;
		[SerializeField]
		private float _yOffset = 0.01f;
		[SerializeField]
		private Transform[] _footprintTemplates;

		public bool IsMoving { get; set; }

		private float _currentYOffset;
		private Transform _parent;
		private List<Transform> _footprints;

		protected override void Awake() {
			base.Awake();

			_footprints = new List<Transform>();
			_parent = new GameObject("[FOOTPRINT CONTAINER]").transform;
			_parent.SetParent(transform.parent, false);

			// Turn off footprint templates
			foreach (Transform t in _footprintTemplates) {
				t.gameObject.SetActive(false);
			}

			// This starts negative because SpawnFootprint flips the sign after each use. With
			// _yOffset 0.01, footprints get -0.01, +0.01, -0.01 and so on.
			_currentYOffset = -_yOffset;
		}

		protected override void Update() {
			base.Update();

			// Footprints should't be moving around if we're not walking
			if (!IsMoving) {
				return;
			}

			// Loop through spawned footprints backwards
			for (int i = _footprints.Count - 1; i >= 0; i--) {
				Transform footprint = _footprints[i];
				footprint.SetLocalPosition(x: footprint.transform.localPosition.x + Time.deltaTime * _speed);
				// Check if footprint reached cutoff distance
				if (footprint.transform.localPosition.x > CUTOFF_DISTANCE) {
					// If so, destroy it and remove it from the master list
					Destroy(footprint.gameObject);
					_footprints.RemoveAt(i);
				}
			}
		}

		public void SpawnFootprint() {
			// Spawn a footprint
			Transform footprint = Instantiate(_footprintTemplates.PickRandom(), _parent);
			footprint.gameObject.SetActive(true);
			footprint.SetLocalPosition(y: footprint.transform.localPosition.y + _currentYOffset);
			_footprints.Add(footprint);

			// Alternate the y offset for the next footprint
			_currentYOffset *= -1;
		}
	}
}
