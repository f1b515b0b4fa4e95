/*
 * Holds the game's fixed numbers and its four characters. On first use of the class it builds
 * every chapter and its levels from the Levels text asset. The menus and the gameplay manager
 * share the chosen chapter and level through the two currentSelected fields, and they read the
 * fromGameplay flag. The lookups by id scan the arrays in order. When nothing matches they return
 * a default, empty value instead of throwing.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's constants, its characters, and its chapters and levels, read from Resources/Levels.
/// </summary>
public static class BelviriaGameData
{
	/// <summary>
	/// Gates debug output, such as the server error log in BelviriaMysqlConnector.
	/// </summary>
	public static bool showLogs = false;

	public const float GAME_VERSION = 1.0f;
	public const int WIN_CHARACTER_PRICE = 500;
	public const int WATCH_ADS_COIN_BONUS = 50;
	public const int FREE_COINS_BONUS = 100;
	public const float FREE_COINS_DELAY = 600f;
	public const int LEVEL_COMPLETE_COIN_REWARD = 20;
	public const int START_HINTS = 3;

	/// <summary>
	/// Activate sets this to true when a level starts. While it is set, Escape in
	/// BelviriaGameMgr.Update closes the topmost open menu.
	/// </summary>
	public static bool fromGameplay;
	public static bool shareButtonTriggered;

	public static BelviriaChapterData currentSelectedChapterData;
	public static BelviriaLevelData currentSelectedLevelData;

	/// <summary>
	/// The first character costs 0, so it is usable without buying.
	/// </summary>
	public static BelviriaUnitData[] allUnitData = new BelviriaUnitData[] {
		new BelviriaUnitData("unit01", "Bunny", "Loves carrots more than anything.", 0),
		new BelviriaUnitData("unit02", "Kitty", "Hops lightly from tile to tile.", 1000),
		new BelviriaUnitData("unit03", "Piggy", "Never leaves a crumb behind.", 2000),
		new BelviriaUnitData("unit04", "Panda", "Slow, steady and always hungry.", 3000)
	};

	/// <summary>
	/// Runs during static initialization, after allUnitData because field initializers run in
	/// textual order. The first access to any member of this class therefore parses the whole level
	/// file.
	/// </summary>
	public static BelviriaChapterData[] allChapterData = LoadChapters();

	public static BelviriaUnitData GetUnitData(string id)
	{
		for(int i = 0; i < allUnitData.Length; i++)
		{
			if(allUnitData[i].unitID == id)
			{
				return allUnitData[i];
			}
		}
		// An unknown id gives a default struct whose strings are null and whose price is 0.
		// Callers get no exception.
		return new BelviriaUnitData();
	}

	public static BelviriaChapterData GetChapterData(string id)
	{
		for(int i = 0; i < allChapterData.Length; i++)
		{
			if(allChapterData[i].chapterID == id)
			{
				return allChapterData[i];
			}
		}
		// An unknown id gives a default value rather than throwing, so callers see empty fields.
		return new BelviriaChapterData();
	}

	static BelviriaChapterData[] LoadChapters()
	{
		XmlDocument doc = new XmlDocument();
		// The root element must be Chapters with Chapter children. Document order becomes array
		// order, which the rest of the game relies on: index 0 is the tutorial chapter, and the
		// chapter screen assigns its entries by position.
		doc.LoadXml(Resources.Load<TextAsset>("Levels").text);

		XmlNodeList chapterNodes = doc.SelectNodes("Chapters/Chapter");
		BelviriaChapterData[] chapters = new BelviriaChapterData[chapterNodes.Count];

		for(int i = 0; i < chapters.Length; i++)
		{
			XmlElement c = (XmlElement)chapterNodes[i];
			chapters[i].chapterID = c.GetAttribute("id");
			chapters[i].chapterDescription = c.GetAttribute("description");
			// Only the exact text "1" counts as true. A missing attribute or any other value gives
			// false.
			chapters[i].comingSoon = c.GetAttribute("comingSoon") == "1";
			chapters[i].purchasable = c.GetAttribute("purchasable") == "1";
			// A missing or non-numeric attribute fails TryParse and leaves 0.
			int.TryParse(c.GetAttribute("price"), out chapters[i].price);
			int.TryParse(c.GetAttribute("chapterToUnlock"), out chapters[i].chapterToUnlock);

			XmlNodeList levelNodes = c.SelectNodes("Level");
			chapters[i].levelData = new BelviriaLevelData[levelNodes.Count];

			for(int j = 0; j < levelNodes.Count; j++)
			{
				XmlElement l = (XmlElement)levelNodes[j];
				// Each Level element needs LevelData and ObjectData children and a numeric
				// ortoSize, or this line throws. The invariant culture makes "5.5" parse the same
				// on every device locale.
				chapters[i].levelData[j] = new BelviriaLevelData(l.GetAttribute("id"), l["LevelData"].InnerText.Trim(), l["ObjectData"].InnerText.Trim(), l.GetAttribute("hint"), float.Parse(l.GetAttribute("ortoSize"), CultureInfo.InvariantCulture));
			}
		}
		return chapters;
	}
}

public struct BelviriaLevelData
{
	public string levelID;
	public string levelData;
	public string objectData;
	public string hint;
	public float ortoSize;

	public BelviriaLevelData(string levelID, string levelData, string objectData, string hint, float ortoSize)
	{
		this.levelID = levelID;
		this.levelData = levelData;
		this.objectData = objectData;
		this.hint = hint;
		this.ortoSize = ortoSize;
	}
}

public struct BelviriaUnitData
{
	public string unitID;
	public string unitName;
	public string unitDescription;
	public int price;

	public BelviriaUnitData(string unitID, string unitName, string unitDescription, int price)
	{
		this.unitID = unitID;
		this.unitName = unitName;
		this.unitDescription = unitDescription;
		this.price = price;
	}
}
