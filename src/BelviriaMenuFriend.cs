/*
 * Asks the game server for submitted levels each time it opens, showing a loading dialog until the
 * reply arrives. The reply handler turns every Data/Level node into a button plus an entry holding
 * the user name, level name and data. The button list and the entry list are kept at matching
 * indexes. Choosing a button builds the selected level data from its entry, switches the gameplay
 * manager into online mode and starts play through the main menu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The levels that players have submitted, asked from the game server; choosing one plays it
/// online.
/// </summary>
public class BelviriaMenuFriend : BelviriaMonoBehaviour
{
	public BelviriaButton levelButtonTemplate;
	public Transform levelContainer;
	public BelviriaGameMgr gameMgr;

	List<BelviriaButton> levelButtons = new List<BelviriaButton>();
	/// <summary>
	/// levels[i] belongs to levelButtons[i] and holds userName, levelName and data, in that order.
	/// </summary>
	List<string[]> levels = new List<string[]>();

	public void Activate()
	{
		gameObject.SetActive(true);
		ClearLevelButtons();

		BelviriaDialogController.core.AddDialog(DialogType.Dialog_Loading, string.Empty, "Please Wait\nLoading Levels...");

		// The handler is attached before the request so the reply is not missed.
		BelviriaMysqlConnector.core.OnGetLevelsFinish += OnGetLevelsFinish;
		BelviriaMysqlConnector.core.GetLevelsFromServer();

		BelviriaServiceAnalytics.core.SendView("Scene_FriendLevels");
	}

	public void Deactivate()
	{
		ClearLevelButtons();
		gameObject.SetActive(false);
	}

	void ClearLevelButtons()
	{
		for(int i = 0; i < levelButtons.Count; i++)
		{
			Destroy(levelButtons[i].gameObject);
		}
		levelButtons.Clear();
		levels.Clear();
	}

	void OnGetLevelsFinish(BelviriaXML xmlDoc)
	{
		// The handler detaches at once, so a later request does not run it twice.
		BelviriaMysqlConnector.core.OnGetLevelsFinish -= OnGetLevelsFinish;
		BelviriaDialogController.core.RemoveAllDialog();

		// Null means the server could not be reached or its reply was not valid XML.
		if(xmlDoc == null)
		{
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Failed to load the levels.\nPlease check your internet connection.");
			return;
		}

		foreach(System.Xml.XmlNode node in xmlDoc.SelectNodes("Data/Level"))
		{
			BelviriaXMLNode levelNode = new BelviriaXMLNode(node);
			string[] level = new string[] { levelNode.GetAttributes("userName"), levelNode.GetAttributes("levelName"), levelNode.GetAttributes("data") };

			BelviriaButton button = Instantiate(levelButtonTemplate, levelContainer);
			button.gameObject.SetActive(true);
			button.SetText(level[0] + "\n" + level[1]);
			// The index is taken before the entry is added, so it equals the entry's position in
			// levels.
			button.listIndex = levels.Count;
			button.onClick = SelectLevel;

			levelButtons.Add(button);
			levels.Add(level);
		}
	}

	/// <summary>
	/// The index-th level (from 0), as its entry's OnClick chooses it. Its data holds the level,
	/// the objects, the hint and the camera size, joined with ':'.
	/// </summary>
	public void SelectLevel(int index)
	{
		string[] level = levels[index];
		// The data must split into at least four parts. For example, "a:b:0312:6.5" gives layout
		// a, objects b, hint 0312 and size 6.5.
		string[] data = level[2].Split(':');

		// The level name serves as the level id. The invariant culture parses the size the same
		// way on every locale.
		BelviriaGameData.currentSelectedLevelData = new BelviriaLevelData(level[1], data[0], data[1], data[2], float.Parse(data[3], System.Globalization.CultureInfo.InvariantCulture));

		gameMgr.IsOnlineMode = true;
		gameMgr.onlineName = level[0];

		Deactivate();
		MainMenu.core.OnStartGame();
	}
}
