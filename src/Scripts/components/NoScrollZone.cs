/*
 * Turns this object's 2D collider on while a puzzle runs and off when it completes, with a
 * starting state from _enabledAtStart. The collider is enabled when _puzzle starts. It is disabled
 * when _lastPuzzle completes if _multiplePuzzles is set and _lastPuzzle is assigned, and otherwise
 * when _puzzle completes. SetEnabled overrides it directly.
 */
using UnityEngine;

public class NoScrollZone : AbstractMonoBehaviour 
{
 	[SerializeField] private AbstractPuzzle _puzzle = null;
	[SerializeField] private bool _multiplePuzzles = false;
	[SerializeField, Hide("_multiplePuzzles")] private AbstractPuzzle _lastPuzzle = null;
    [SerializeField] private bool _enabledAtStart = false;
	
	private Collider2D _collider;

    public bool IsEnabled
    {
        get { return _collider.enabled; }
    }

    protected override void Awake()
	{
		base.Awake();

		_collider = GetComponent<Collider2D>();
		_puzzle.OnPuzzleStartEvent += OnPuzzleStart;
		// With several puzzles, the zone stays active from the first puzzle's start through the
		// last puzzle's completion.
		if(_multiplePuzzles && _lastPuzzle != null)
		{
			_lastPuzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
		}
		else
		{
			_puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
		}

		// This applies after the subscriptions, so the zone starts in the configured state until
		// the first puzzle event.
		_collider.enabled = _enabledAtStart;
	}

	private void OnPuzzleComplete(AbstractPuzzle puzzle)
	{
		_collider.enabled = false;
	}
	private void OnPuzzleStart(AbstractPuzzle puzzle)
	{
		_collider.enabled = true;
    }

    public void SetEnabled(bool on)
    {
        _collider.enabled = on;
    }
}
