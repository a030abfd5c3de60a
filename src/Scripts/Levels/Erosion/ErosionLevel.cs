/*
 * Completes the erosion level when the end-level navigation button is clicked; the subscription is
 * made in Start.
 */
namespace Levels.Erosion {
	public class ErosionLevel : AbstractLevel {
		
		[UnityEngine.SerializeField] private NavButton _endLevelButton;

// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			_endLevelButton.OnClickEvent += OnEndLevelButtonPressed;
		}
		
		private void OnEndLevelButtonPressed () {
			CompleteLevel();
		}
	}
}
