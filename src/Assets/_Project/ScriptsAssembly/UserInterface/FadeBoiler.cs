/*
 * Cross-fades forever through the SpriteRenderers under this object once it is enabled, in order
 * or at random. coroutine_Boil hides every frame, then runs coroutine_FadeFrames for each step.
 * That method puts the incoming sprite in front, raises its alpha over fadeTime and then hides the
 * outgoing sprite; _index holds the frame now showing.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FadeBoiler : AbstractMonoBehaviour
{
	public enum Mode
	{
		Forward,
		Random
	}

	[Tooltip("Forward = Frames will play in order, Random = Frames will play in random order")]
	public Mode mode;

	public float fadeTime = 1f;
	public float delayTime;
	public int backSortingLayer;
	public int frontSortingLayer = 100;

	private SpriteRenderer[] _frames;
	private int _index;
	public bool IsPaused { get; set; }

	protected override void Awake()
	{
		base.Awake();
		var frames = new List<SpriteRenderer>();
		foreach (var child in GetComponentsInChildren<SpriteRenderer>())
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

	private IEnumerator coroutine_Boil()
	{
		foreach (var frame in _frames)
		{
			frame.enabled = false;
		}
		while (true)
		{
			switch (mode)
			{
				case Mode.Forward:
					for (var i = 0; i < _frames.Length; i++)
					{
						_index = i;
						// Mod wraps the previous index, so with 4 frames step 0 fades from frame 3
						// (Mod(-1, 4) = (-1 + 4) % 4 = 3) into frame 0.
						yield return coroutine_FadeFrames(_frames[Mod(i - 1, _frames.Length)], _frames[i], fadeTime);
						yield return WaitForSeconds(delayTime);
					}
					if (_frames.Length == 0)
					{
						// Waits one frame when there are no sprites, so the endless loop still
						// yields.
						yield return null;
					}
					break;
				case Mode.Random:
					if (_frames.Length < 2)
					{
						Debug.LogWarning("[Boiler] Boiler must contain at least two frames");
					}
					else
					{
						var newIndex = _index;
						while (newIndex == _index)
						{
							newIndex = Random.Range(0, _frames.Length);
						}
						yield return coroutine_FadeFrames(_frames[_index], _frames[newIndex], fadeTime);
						_index = newIndex;
					}
					yield return WaitForSeconds(delayTime);
					break;
				default:
					Debug.LogWarning("[Boiler] Mode." + mode + " has not yet been configured");
					break;
			}
		}
	}

	private IEnumerator coroutine_FadeFrames(SpriteRenderer outFrame, SpriteRenderer inFrame, float time)
	{
		// These sort orders keep the incoming sprite in front of the old one while it fades in.
		outFrame.sortingOrder = backSortingLayer;
		inFrame.sortingOrder = frontSortingLayer;
		inFrame.enabled = true;
		var startTime = Time.time;
		var endTime = startTime + time;
		while (Time.time < endTime)
		{
			// Fraction of the fade done, measured with Time.time; with fadeTime 1, half a second
			// in gives 0.5.
			var t = Mathf.InverseLerp(startTime, endTime, Time.time);
			inFrame.color = inFrame.color.ToAlpha(t);
			yield return null;
		}
		inFrame.color = inFrame.color.ToOpaque();
		outFrame.enabled = false;
	}

	private static int Mod(int x, int m)
	{
		return (x % m + m) % m;
	}
}
