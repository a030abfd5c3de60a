/*
 * Loops a flipbook over the object's direct children for as long as the component is enabled,
 * showing one child at a time in order or at random. OnEnable starts the endless coroutine and
 * OnDisable stops it. SetFrame keeps _index as the frame on screen, which the random mode avoids
 * picking again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Boiler : AbstractMonoBehaviour
{
	public enum Mode
	{
		Forward,
		Random
	}

	[Tooltip("Forward = Frames will play in order, Random = Frames will play in random order")]
	public Mode mode;

	private Transform[] _frames;
	private int _index;

	[Range(1, 60)]
	[Tooltip("How fast these frames should play")]
	public int framesPerSecond = 30;
	public bool IsPaused { get; set; }

	protected override void Awake()
	{
		base.Awake();
		var frames = new List<Transform>();
		foreach (Transform child in transform)
		{
			frames.Add(child);
		}
		_frames = frames.ToArray();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(coroutine_Boil());
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		StopAllCoroutines();
	}

	private void SetFrame(int index)
	{
		_index = Mathf.Clamp(index, 0, _frames.Length - 1);
		foreach (var frame in _frames)
		{
			frame.gameObject.SetActive(false);
		}
		_frames[_index].gameObject.SetActive(true);
	}

	private IEnumerator coroutine_Boil()
	{
		while (true)
		{
			// Read inside the loop so a changed framesPerSecond applies from the next pass; 30
			// gives about 0.033 s per frame.
			var frameDelay = 1f / framesPerSecond;

			switch (mode)
			{
				case Mode.Forward:
					for(var i=0; i < _frames.Length; i++)
					{
						SetFrame(i);
						yield return WaitForSeconds(frameDelay);
					}
					// With no frames the for loop never yields, so this wait keeps the endless
					// loop from stalling the game.
					if (_frames.Length == 0)
					{
						yield return WaitForSeconds(frameDelay);
					}
					break;
				case Mode.Random:
					// With fewer than two frames, the pick-a-different-index loop below would have
					// nothing else to choose.
					if (_frames.Length < 2)
					{
						Debug.LogWarning("[Boiler] Boiler must contain at least two frames");
					}
					else
					{
						var newIndex = _index;
						while(newIndex == _index)
						{
							newIndex = Random.Range(0, _frames.Length);
						}
						SetFrame(newIndex);
					}
					yield return WaitForSeconds(frameDelay);
					break;
				default:
					Debug.LogWarning("[Boiler] Mode." + mode + " has not yet been configured");
					break;
			}
		}
	}
}
