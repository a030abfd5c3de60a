/*
 * Plays a blink animation on a sprite made of child transforms, showing one at a time after a
 * random wait. Update counts the wait down and calls Blink, which starts the frame coroutine. The
 * coroutine calls BeginDelay at its end to pick the next wait, and _blinking stops Update counting
 * while a blink plays.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Blinker : AbstractMonoBehaviour
{
	public enum Mode
	{
		Forward,
		PingPong
	}

	private Transform[] _frames;
	private float _time;
	private bool _blinking;
	private IEnumerator _blinkCoroutine;
	
	[Tooltip("Forward = Frames will play in order, PingPong = Frames will play in order, then in reverse order")]
	public Mode mode = Mode.PingPong;

	[Range(1, 60)]
	[Tooltip("How fast these frames should play")]
	public int framesPerSecond = 30;
	[Tooltip("The delay (in seconds) between blinks")]
	public MinMax delayRange = new MinMax(1f, 8f);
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

		// Hides every frame first: index -1 matches no frame, so nothing shows between blinks.
		SetFrame(-1);
		BeginDelay();
	}

	protected override void Update()
	{
		base.Update();
		// IsPaused only halts the countdown; a blink that is already running plays to its end.
		if(IsPaused || _blinking)
		{
			return;
		}
		_time -= LocalDeltaTime;
		if (_time <= 0)
		{
			Blink();
		}
	}

	public void Blink()
	{
		// Stopping the earlier coroutine keeps two blinks from toggling the same frames at once.
		if (_blinkCoroutine != null)
		{
			StopCoroutine(_blinkCoroutine);
		}
		_blinkCoroutine = coroutine_Blink();
		StartCoroutine(_blinkCoroutine);
		_blinking = true;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		_blinkCoroutine = null;
		BeginDelay();
	}

	private void BeginDelay()
	{
		_time = delayRange.GetRandomFloat();
		_blinking = false;
	}

	private void SetFrame(int index)
	{
		foreach (var frame in _frames)
		{
			frame.gameObject.SetActive(false);
		}
		if (index >= 0 && index < _frames.Length)
		{
			_frames[index].gameObject.SetActive(true);
		}
	}

	private IEnumerator coroutine_Blink()
	{
		var frameDelay = 1f / framesPerSecond;
		var blinkCount = 1;
		// Gives about a 30% chance of a double blink.
		if (Random.value > 0.7f)
		{
			blinkCount = 2;
		}
		while (blinkCount > 0)
		{
			for (var i = 0; i < _frames.Length; i++)
			{
				SetFrame(i);
				yield return WaitForSeconds(frameDelay);
			}
			if (mode == Mode.PingPong)
			{
				// PingPong shows the last frame a second time before running back down. At 30 fps
				// with 3 frames, one blink takes 3+3+1 steps, about 0.23 seconds.
				for (var i = _frames.Length - 1; i >= 0; i--)
				{
					SetFrame(i);
					yield return WaitForSeconds(frameDelay);
				}
			}
			SetFrame(-1);
			yield return WaitForSeconds(frameDelay);
			blinkCount--;
		}
		BeginDelay();
	}
}
