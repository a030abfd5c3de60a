/*
 * An empty level subclass that adds nothing to AbstractLevel.
 */
using Puzzles.Button;
using UnityEngine;

namespace Levels.SwappingPuzzleTest {
	using Puzzles.Swapping;

	public class SwappingPuzzleTestLevel : AbstractLevel {}

}
