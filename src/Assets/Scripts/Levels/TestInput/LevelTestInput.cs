/*
 * An empty level subclass that adds nothing to AbstractLevel.
 */
using Puzzles.ClickSequence;
using UnityEngine;

public class LevelTestInput : AbstractLevel {
}
