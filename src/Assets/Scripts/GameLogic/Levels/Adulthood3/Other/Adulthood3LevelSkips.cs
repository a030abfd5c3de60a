/*
 * Unity component extending AbstractLevelSkips that holds Inspector-assigned ContentSequence and
 * Adulthood3LevelGameAlarm references.
 */
using UnityEngine;
using DG.Tweening;
using Levels.Adulthood3;

public class Adulthood3LevelSkips : AbstractLevelSkips {
	[SerializeField]
	private ContentSequence _contentSequence;
	[SerializeField]
	private Adulthood3LevelGameAlarm _alarm;
}
