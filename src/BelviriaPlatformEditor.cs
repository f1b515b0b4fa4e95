/*
 * Drives the in-game level editor. Sliders set the grid size, Restart builds a fresh empty grid,
 * and palette clicks place tiles or objects on the tile under the pointer. Play snapshots the
 * encoded level and object data before running, so Stop and Restart can rebuild the level exactly
 * as it was when Play began. Level building goes through the platform manager, which reports
 * completion through SpawnPlaceHolderFinish; that callback re-enables the Play and Restart buttons
 * and, in play mode, resumes the game. The static core reference is set in Awake for other
 * components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BelviriaPlatformEditor : MonoBehaviour 
{   
	public static BelviriaPlatformEditor core;
	public Transform placeholderTile;
	public Camera levelCamera;
	 
	public BelviriaSubmitPanel submitPanel;
 
	public int curTotalRow;
	public int curTotalColumn;
 
	public Text colTextLabel;
	public Text rowTextLabel;
 
	public Button playBtn;
	public Button restartBtn;
	public Button stopBtn;

	/// <summary>
	/// Palette item currently selected for placement; while it is null, clicks on tiles place
	/// nothing.
	/// </summary>
	BelviriaLevelItem curActiveItem;

	public bool IsActive = false; 
	public bool IsPlayingMode = false;

    /// <summary>
    /// Encoded level and object data captured when Play starts. They are emptied by Activate and
    /// replaced with empty-level data by an edit-mode Restart.
    /// </summary>
    public string curSavedLevelData;
    public string curSavedObjectData;

	void Awake()
	{
		core = this;
		IsActive = gameObject.activeSelf;
	}

	void Start()
	{
		Activate(); 
 	}

	public void Activate()
	{
		// Play starts disabled, so a grid must be built through Restart, which ends in
		// SpawnPlaceHolderFinish, before anything can be played.
		playBtn.interactable = false;
		restartBtn.interactable = true;

		BelviriaGameMgr.core.IsGameRunning = false;

		stopBtn.gameObject.SetActive(false);

		curSavedLevelData = string.Empty;
		curSavedObjectData = string.Empty;
	}

	public void OnSliderRowChange(float val)
	{ 

		curTotalRow = (int)val;
		rowTextLabel.text = curTotalRow.ToString();
	}

	public void OnSliderColChange(float val)
	{
		curTotalColumn = (int)val;
		colTextLabel.text = curTotalColumn.ToString();
	}
 
	public void OnPlayTriggered()
	{
		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		// The checks run in order: at least one spawn point, at least one item, and not exactly
		// one warp portal. The first failure shows a dialog and returns before any snapshot is
		// taken.
		if (BelviriaPlatformMgr.core.GetLevelSpawnPointCount() == 0)
		{
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Make sure at least you have 1 Character", 1, CancelPlay, null, "Ok", "Cancel"); 
            }
            else
            {
                CancelPlay();
            }

			return;
		}

		if (BelviriaPlatformMgr.core.GetLevelItemCount() == 0)
		{
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Make sure at least you have 1 Item", 1, CancelPlay, null, "Ok", "Cancel");
            }
            else
            {
                CancelPlay();
            }

			return;
		}

		if (BelviriaPlatformMgr.core.GetLevelWarpPortalCount() == 1)
		{
            if (BelviriaDialogController.core != null)
            {
                // Unlike the two checks above, this dialog passes no callback, so closing it does
                // not call CancelPlay.
                BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "You only place 1 Portal Tile,\nYou need another Portal Tile to make it work", 1, null, null, "Ok", "Cancel");
            }
            else
            {
                CancelPlay();
            }

			return;
		}

		// The snapshot is taken before the game starts running, so Stop and Restart rebuild the
		// pre-play layout rather than the played state.
		curSavedLevelData = BelviriaPlatformMgr.core.GetEncodedLevelData();
        curSavedObjectData = BelviriaPlatformMgr.core.GetEncodedObjectData();

		IsPlayingMode = true;
		BelviriaGameMgr.core.IsGameRunning = true;
	
		playBtn.gameObject.SetActive(false);
		stopBtn.gameObject.SetActive(true);
	}

	void CancelPlay()
	{
		IsPlayingMode = false;
		BelviriaGameMgr.core.IsGameRunning = false; 
	}

	public void OnStopTriggered()
	{
		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		if (curActiveItem != null)
		{
			curActiveItem.Deselected();
		}

		curActiveItem = null;

		IsPlayingMode = false;
		BelviriaGameMgr.core.IsGameRunning = false;
	
		playBtn.gameObject.SetActive(true);
		stopBtn.gameObject.SetActive(false);

		// Both buttons stay disabled until the rebuild below reports back through
		// SpawnPlaceHolderFinish. IsPlayingMode is already false, so the game stays stopped.
		restartBtn.interactable = false;
		playBtn.interactable = false;

		BelviriaGameMgr.core.DestroyLevel();  
		BelviriaPlatformMgr.core.GenerateLevel(curSavedLevelData, curSavedObjectData, SpawnPlaceHolderFinish);
	}
 
	public void OnRestartTriggered()
	{ 
		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		if (IsPlayingMode)
		{
			// Play stops and both buttons stay disabled until SpawnPlaceHolderFinish resumes it.
			BelviriaGameMgr.core.IsGameRunning = false;
			restartBtn.interactable = false;
			playBtn.interactable = false;

			BelviriaGameMgr.core.DestroyLevel();  
			BelviriaPlatformMgr.core.GenerateLevel(curSavedLevelData, curSavedObjectData, SpawnPlaceHolderFinish);
		}
		else
		{
			if (curActiveItem != null)
			{
				curActiveItem.Deselected();
			}
			curActiveItem = null;
  
			restartBtn.interactable = false;
			playBtn.interactable = false;

			// Camera zoom grows with the larger grid side: 10 gives 4+5*(10/10)=9, 6 gives 7, and
			// anything up to 4 keeps size 4.
			float maxAxis = Mathf.Max(curTotalRow, curTotalColumn);
			if (maxAxis > 4)
			{
				levelCamera.orthographicSize = 4 + 5*(maxAxis/10f);
			}
			else
			{
				levelCamera.orthographicSize = 4;
			}
 
			// Placeholder blocks for the new size are built first, and then the level is
			// regenerated from empty data. Both calls pass SpawnPlaceHolderFinish as their
			// completion callback.
			BelviriaPlatformMgr.core.DestroyPlaceHolders();
			BelviriaGameMgr.core.DestroyLevel();  
			BelviriaPlatformMgr.core.GenerateLevelPlaceHolderBlock(curTotalRow , curTotalColumn, placeholderTile, SpawnPlaceHolderFinish);

            curSavedLevelData = BelviriaPlatformMgr.core.GetEmptyLevelData();
            curSavedObjectData = BelviriaPlatformMgr.core.GetEmptyObjectData();

            BelviriaPlatformMgr.core.GenerateLevel(curSavedLevelData, curSavedObjectData, SpawnPlaceHolderFinish);
		} 
	}

	public void SpawnPlaceHolderFinish()
	{  
		restartBtn.interactable = true;
		playBtn.interactable = true;

		if (IsPlayingMode)
		{
			BelviriaGameMgr.core.IsGameRunning = true;
		}
	}
 
	/// <summary>
	/// The previous item is deselected even in play mode, but the new item is only selected in edit
	/// mode.
	/// </summary>
	public void OnItemClick(BelviriaLevelItem levelItem)
	{  
		if (curActiveItem != null)
		{
			curActiveItem.Deselected();
		}

		if (IsPlayingMode)
		{	
			return;
		}

		curActiveItem = levelItem;
		curActiveItem.Selected();

		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}
  
	public void ShowSubmitWindow()
	{
		// Opens the submit panel after a half-second delay, with the method looked up by name.
		Invoke("OpenSubmitWindow", 0.5f);
	}

	void OpenSubmitWindow()
	{
		submitPanel.Activate();
	}


	void Update()
	{ 
		// Clicks over UI elements, such as palette buttons, are ignored so they do not also place
		// something on a tile behind them.
		if (EventSystem.current.IsPointerOverGameObject())
		{
			return;
		}

		if (IsPlayingMode)
		{
			return;
		} 

		if (Input.GetMouseButtonUp(0))
		{
			if (curActiveItem != null)
			{			
				Vector3 mousePosition = levelCamera.ScreenToWorldPoint(Input.mousePosition);
				// A zero-length 2D ray returns the collider under the pointer's world position.
				RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector2.zero);

				if (hit.collider != null) 
				{
					BelviriaPlatformTile hitTile = hit.transform.GetComponent<BelviriaPlatformTile>();

					if (hitTile != null)
					{
						// Type 0 places a tile and type 1 places an object at the clicked tile's
						// row and column; other types do nothing.
						if (curActiveItem.tileType == 0)
						{
							BelviriaPlatformMgr.core.SpawnTileAt(curActiveItem.tileID, hitTile.tileRow, hitTile.tileCol);
						}
						else if (curActiveItem.tileType == 1)
						{
							BelviriaPlatformMgr.core.SpawnObjectAt(curActiveItem.tileID, hitTile.tileRow, hitTile.tileCol);
						}
					}
				}
			} 
			 
		} 
	}
}
