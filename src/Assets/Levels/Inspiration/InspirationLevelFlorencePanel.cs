/*
 * Handles the panel that holds the pullable paper. When the content node starts, scroll input is
 * enabled and then turned off once the scroller reaches the end. When the scroller comes to rest
 * there, the paper object is activated and scrolling stops at once. When the paper completes, the
 * node is completed and the music's volume parameter fades from 0.5 to 0 over one second before
 * the emitter stops.
 */
namespace Levels.Inspiration {
	using UnityEngine;
  using FMODUnity;

  [RequireComponent(typeof(ContentNode))]
  public class InspirationLevelFlorencePanel : AbstractMonoBehaviour {

    private const string VOLUME_PROPERTY = "volume";

    [SerializeField]
    private InspirationLevelFlorencePanelPaperObject _paper = null;
    [SerializeField]
    private ContentScroller _scroller = null;
    [SerializeField]
    private StudioEventEmitter _bgm = null;

    private ContentNode _contentNode;

    protected override void Awake() {
      base.Awake();

      _contentNode = GetComponent<ContentNode>();
      _contentNode.OnStartEvent += OnNodeStart;

      _paper.OnCompleteEvent += OnPaperComplete;
    }

    private void OnNodeStart() {
      _scroller.SetInput(true);
      // Reaching the end only cuts input; the paper is not activated until the scroller has come
      // to rest.
      _scroller.OnScrolledToEnd += () => {
        _scroller.SetInput(false);
      };
      _scroller.OnRestedOnEnd += OnRestedOnEnd;
    }

    private void OnRestedOnEnd() {
      _paper.OnNodeScrolledTo();
      _scroller.SetInput(false);
      _scroller.StopImmediate();
    }

    private void OnPaperComplete() {
      _contentNode.CompleteNode();

      Easing.TweenValue(
        0.5f,
        0f,
        1f,
        Easing.Type.Linear,
        SetBGMVolume,
        _bgm.Stop
      );
    }

    private void SetBGMVolume(float value) {
      _bgm.SetParameter(VOLUME_PROPERTY, value);
    }
  }
}
