/*
 * An empty level subclass that adds nothing to AbstractLevel.
 */
using Puzzles.ClickSequence;
using UnityEngine;

namespace Levels.BlinkingTest {
	public class BlinkingTestLevel : AbstractLevel {}

}
