/*
 * Unity component extending AbstractLevelSkips that stores Inspector-assigned references to a
 * Discovery2LevelTimelineController and a ContentSequence.
 */
using UnityEngine;
using DG.Tweening;
using Levels.Discovery2;

public class Discovery2LevelSkips : AbstractLevelSkips {
	[SerializeField]
	private Discovery2LevelTimelineController _timeline;
	[SerializeField]
	private ContentSequence _contentSequence;
}
