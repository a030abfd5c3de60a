/*
 * Moving-out level controller that, at Start, rebuilds each root-level item panel from the saved
 * moving panel layouts. Each panel, grid and item is matched to the saved data by persistence ID.
 * It also exposes the persistent next button that the panels share, and completes the level when
 * the end button is pressed.
 */
using Serialization;
using Levels.Minigames.Grid;
using UnityEngine.SceneManagement;

namespace Levels.MovingOut3
{
	using UnityEngine;

	public class MovingOut3Level : AbstractLevel
	{
		#region Inspector
		[Header("Navigation")]
		[SerializeField]
		private NavButton _persistentNextButton = null;
		[SerializeField]
		private NavButton _levelEndButton = null;
		#endregion
		
		#region Properties
		public NavButton NextButton { get { return this._persistentNextButton; } }
		#endregion

		protected override void Start()
		{
			base.Start();
			
			this._levelEndButton.OnClickEvent += OnEndButtonPressed;

			PopulateWithPlayerData();
		}
		private void OnEndButtonPressed()
		{
			CompleteLevel();
		}

		private void PopulateWithPlayerData()
		{
			PlayerMovingPanelData[] playerDatas = PlayerData.Data.GetMovingPanelsData();
			// Without saved data, the scene keeps its authored layout.
			if (playerDatas == null)
			{
				Debug.LogWarning("No moving panel player data found");
				return;	
			}
			
			GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects(); 
			foreach (GameObject go in roots)
			{
				AbstractMovingOut3LevelItemsPanel panel = go.GetComponent<AbstractMovingOut3LevelItemsPanel>();

				if (panel == null)
				{
					continue;
				}
				
				// The first saved entry with this panel's ID is used, and later duplicates are
				// ignored.
				for (int i = 0; i < playerDatas.Length; i++)
				{
					if (playerDatas[i].persistenceID == panel.PersistenceID)
					{
						Debug.Log(Json.Serialize(playerDatas[i]));
						
						PopulatePanel(panel, playerDatas[i]);
						
						break;
					}
				}
			}
		}

		private static void PopulatePanel(AbstractMovingOut3LevelItemsPanel panel, PlayerMovingPanelData panelData)
		{
			// Items are gathered before being hidden. GetComponentsInChildren skips inactive
			// objects, so an item already inactive at this point cannot be restored.
			GridMinigame[] grids = ((MonoBehaviour)panel).GetComponentsInChildren<GridMinigame>();
			GridMinigameItem[] items = ((MonoBehaviour)panel).GetComponentsInChildren<GridMinigameItem>();

			foreach (GridMinigameItem item in items)
			{
				item.RemoveFromGrid();
				item.gameObject.SetActive(false);
			}
			
			// Every item starts hidden, so items absent from the saved grids stay hidden and grids
			// without a matching entry stay empty.
			foreach (GridMinigame grid in grids)
			{
				for (int i = 0; i < panelData.grids.Length; i++)
				{
					if (panelData.grids[i].persistenceID == grid.PersistenceID)
					{
						PopulateGrid(grid, panelData.grids[i], items);
						break;
					}	
				}
			}			
						
		}

		private static void PopulateGrid(GridMinigame grid, PlayerMovingPanelData.GridData gridData, GridMinigameItem[] items)
		{
			
			foreach (GridMinigameItem item in items)
			{
				for (int i = 0; i < gridData.items.Length; i++)
				{
					if (gridData.items[i].persistenceID == item.PersistenceID)
					{
						// Center of Grid, value we offset by.
						// The point in the center is the center of the middle cell, so we need to offset it by the cell width
						// of the first cell. We can measure that by multiply the item's width-1 by the cell size and half it
						float centerOffset = grid.CellSize.x * (item.Size.x-1) * 0.5f;
						// For example, with CellSize.x 0.5 and an item of Size.x 3, centerOffset
						// is 0.5 * 2 * 0.5 = 0.5, which is added to the saved cell's position; a
						// one-cell item gets no offset.
						Vector3 startPosition = grid.transform.position + (Vector3)grid.GetCellPosition(gridData.items[i].position) + Vector3.right * centerOffset;
						
						// PopulatePanel hid the item, and it is shown again only here.
						item.gameObject.SetActive(true);
						item.AddToGrid(grid, startPosition);
						
						break;
					}
				}
			}
		}
	}

}
