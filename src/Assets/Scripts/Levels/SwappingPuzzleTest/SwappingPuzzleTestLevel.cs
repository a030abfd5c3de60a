using Puzzles.Button;
using Puzzles.Input;
using UnityEngine;

namespace Levels.SwappingPuzzleTest {
	using Puzzles.Swapping;

	public class SwappingPuzzleTestLevel : AbstractLevel {}

}
