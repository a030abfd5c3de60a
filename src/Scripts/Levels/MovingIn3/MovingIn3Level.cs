/*
 * Moving-in level controller. The outro node's start enables scroller input, and the end button
 * saves every panel's layout to player data before completing the level.
 */
using System.Collections.Generic;
using System.Linq;
using Levels.Minigames.Grid;
using UnityEngine.SceneManagement;

namespace Levels.MovingIn3
{
	using UnityEngine;

	public class MovingIn3Level : AbstractLevel
	{
		// Inspector
		[Header("Outro")]
		[SerializeField]
		private ContentNode _outro = null;
		[SerializeField]
		private ContentScroller _scroller = null;
		[SerializeField]
		private NavButton _levelEndButton = null;
		
		protected override void Start()
		{
			base.Start();

			this._levelEndButton.OnClickEvent += this.OnEndButtonPressed;
			this._outro.OnStartEvent += this.OnOutroStart;
		}

		private void OnOutroStart()
		{
			this._scroller.SetInput(true);
		}

		private void OnEndButtonPressed()
		{
			SavePanelData();
			
			CompleteLevel();
		}
		
		private void SavePanelData()
		{
			List<PlayerMovingPanelData> datas = new List<PlayerMovingPanelData>();
			
			// Only root objects are searched, so a panel component below a root is skipped. Panels
			// with SaveData off are left out of the saved array.
			GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects(); 
			foreach (GameObject go in roots)
			{
				AbstractMovingIn3LevelItemsPanel panel = go.GetComponent<AbstractMovingIn3LevelItemsPanel>();

				if (panel != null && panel.SaveData)
				{
					panel.SendAnalyticEvent();
					// SaveGridData builds PanelData, so it must run before PanelData is added.
					panel.SaveGridData();
					datas.Add(panel.PanelData);
				}
			}
			
			PlayerData.Data.SetMovingPanelsData(datas.ToArray());
		}
	}
}
