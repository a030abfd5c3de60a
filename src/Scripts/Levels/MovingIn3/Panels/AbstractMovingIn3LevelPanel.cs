/*
 * Base for moving-in panels. Awake caches the ContentNode, routes its start and complete events to
 * the virtual OnNodeStart and OnNodeComplete hooks, and looks up a GridMinigameTray in the scene
 * for subclasses to use.
 */
namespace Levels.MovingIn3
{
	using UnityEngine;
	using Levels.Minigames.Grid;

	[RequireComponent(typeof(ContentNode))]
	public abstract class AbstractMovingIn3LevelPanel : AbstractMonoBehaviour
	{
		// Fields
		protected ContentNode _contentNode = default(ContentNode);
		protected GridMinigameTray _tray = default(GridMinigameTray);

		protected override void Awake()
		{
			base.Awake();
			
			this._contentNode = this.GetComponent<ContentNode>();
			this._contentNode.OnStartEvent += this.OnNodeStart;
			this._contentNode.OnCompleteEvent += this.OnNodeComplete;

			this._tray = GameObject.FindObjectOfType<GridMinigameTray>();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected virtual void OnNodeStart() {}
		protected virtual void OnNodeComplete() {}
	}
}
