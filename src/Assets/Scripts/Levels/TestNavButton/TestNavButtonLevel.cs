using Puzzles.ClickSequence;
using UnityEngine;

namespace Levels.TestNavButton {
	public class TestNavButtonLevel : AbstractLevel {}

}
