/*
 * Completes the content node when its nav button is clicked.
 */
namespace Levels.WakeUp {
    public class WakeUpLevelPanelTitle : AbstractWakeUpLevelPanel {

        [UnityEngine.SerializeField]
        private NavButton _button;

        protected override void Start () {
            base.Start();
            _button.OnClickEvent += CompleteContentNode;
        }
    }
}
