/*
 * Reads every field from BelviriaSavePref in the constructor and writes them all back only in
 * SavePlayerData; GetNewCharacter, SetSelectedCharacter and UnlockChapter change memory alone.
 * Characters and chapters follow the order of BelviriaGameData.allUnitData and allChapterData.
 * Every key is built from ids, so a saved value stays with its id even if that id's position
 * changes. The id lookups return null for an id they don't hold.
 */
using UnityEngine;

/// <summary>
/// The player's progress, coins and characters, kept with BelviriaSavePref. A new player owns the
/// first character and has the first level of the first chapter open.
/// </summary>
public class BelviriaSavePlayer
{
	public class CharacterSaveData
	{
		public string id;
		public bool owned;
	}

	public class LevelSaveData
	{
		public string levelID;
		public bool locked;
		public bool finished;
	}

	public class ChapterSaveData
	{
		public string chapterID;
		public bool locked;
		public LevelSaveData[] levelSaveData;
	}

	public int coins;
	public int hints;
	public bool premiumUser;
	public int totalBuyPremium;
	public int totalBuyCharacter;
	public string usedCharacterID;

	public CharacterSaveData[] characterDatas;
	public ChapterSaveData[] chapterSaveDatas;

	public BelviriaSavePlayer()
	{
		coins = BelviriaSavePref.LoadInt("_Coins");
		hints = BelviriaSavePref.LoadInt("_Hints", BelviriaGameData.START_HINTS);
		premiumUser = BelviriaSavePref.LoadBool("_PremiumUser");
		totalBuyPremium = BelviriaSavePref.LoadInt("_TotalBuyPremium");
		totalBuyCharacter = BelviriaSavePref.LoadInt("_TotalBuyCharacter");
		// The default reads allUnitData[0], so the unit list must not be empty.
		usedCharacterID = BelviriaSavePref.LoadString("_UsedCharacter", BelviriaGameData.allUnitData[0].unitID);

		characterDatas = new CharacterSaveData[BelviriaGameData.allUnitData.Length];
		for(int i = 0; i < characterDatas.Length; i++)
		{
			string id = BelviriaGameData.allUnitData[i].unitID;
			// An id knight is stored under _Character_knight; only index 0 defaults to owned.
			characterDatas[i] = new CharacterSaveData { id = id, owned = BelviriaSavePref.LoadBool("_Character_" + id, i == 0) };
		}

		chapterSaveDatas = new ChapterSaveData[BelviriaGameData.allChapterData.Length];
		for(int i = 0; i < chapterSaveDatas.Length; i++)
		{
			BelviriaChapterData chapter = BelviriaGameData.allChapterData[i];
			string key = "_Chapter_" + chapter.chapterID;
			// Only the first chapter defaults to open.
			chapterSaveDatas[i] = new ChapterSaveData { chapterID = chapter.chapterID, locked = BelviriaSavePref.LoadBool(key + "_Locked", i != 0) };
			chapterSaveDatas[i].levelSaveData = new LevelSaveData[chapter.levelData.Length];

			for(int j = 0; j < chapter.levelData.Length; j++)
			{
				// Chapter c1, level 3 gives the keys _Chapter_c1_Level_3_Locked and
				// _Chapter_c1_Level_3_Finished, the same ones SavePlayerData writes.
				string levelKey = key + "_Level_" + chapter.levelData[j].levelID;
				chapterSaveDatas[i].levelSaveData[j] = new LevelSaveData {
					levelID = chapter.levelData[j].levelID,
					locked = BelviriaSavePref.LoadBool(levelKey + "_Locked", i != 0 || j != 0),
					finished = BelviriaSavePref.LoadBool(levelKey + "_Finished")
				};
			}
		}
	}

	/// <summary>
	/// Linear search; the first entry with the id wins.
	/// </summary>
	public CharacterSaveData GetCharacterData(string id)
	{
		for(int i = 0; i < characterDatas.Length; i++)
		{
			if(characterDatas[i].id == id)
			{
				return characterDatas[i];
			}
		}
		return null;
	}

	public void GetNewCharacter(string id)
	{
		// An unknown id is ignored.
		CharacterSaveData data = GetCharacterData(id);
		if(data != null)
		{
			data.owned = true;
		}
	}

	public void SetSelectedCharacter(string id)
	{
		// The id is stored as given, with no check that the character exists or is owned.
		usedCharacterID = id;
	}

	public ChapterSaveData GetChapterSaveData(string id)
	{
		for(int i = 0; i < chapterSaveDatas.Length; i++)
		{
			if(chapterSaveDatas[i].chapterID == id)
			{
				return chapterSaveDatas[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Opens a chapter and its first level.
	/// </summary>
	public void UnlockChapter(string id)
	{
		ChapterSaveData chapter = GetChapterSaveData(id);
		// An unknown id makes GetChapterSaveData return null, so this line throws
		// NullReferenceException. Only the first level is opened; the rest keep their flags.
		chapter.locked = false;
		if(chapter.levelSaveData.Length > 0)
		{
			chapter.levelSaveData[0].locked = false;
		}
	}

	public void SavePlayerData()
	{
		BelviriaSavePref.SaveInt("_Coins", coins);
		BelviriaSavePref.SaveInt("_Hints", hints);
		BelviriaSavePref.SaveBool("_PremiumUser", premiumUser);
		BelviriaSavePref.SaveInt("_TotalBuyPremium", totalBuyPremium);
		BelviriaSavePref.SaveInt("_TotalBuyCharacter", totalBuyCharacter);
		BelviriaSavePref.SaveString("_UsedCharacter", usedCharacterID);

		for(int i = 0; i < characterDatas.Length; i++)
		{
			BelviriaSavePref.SaveBool("_Character_" + characterDatas[i].id, characterDatas[i].owned);
		}

		for(int i = 0; i < chapterSaveDatas.Length; i++)
		{
			string key = "_Chapter_" + chapterSaveDatas[i].chapterID;
			BelviriaSavePref.SaveBool(key + "_Locked", chapterSaveDatas[i].locked);

			// A chapter with no levels writes only its _Locked key.
			for(int j = 0; j < chapterSaveDatas[i].levelSaveData.Length; j++)
			{
				LevelSaveData level = chapterSaveDatas[i].levelSaveData[j];
				BelviriaSavePref.SaveBool(key + "_Level_" + level.levelID + "_Locked", level.locked);
				BelviriaSavePref.SaveBool(key + "_Level_" + level.levelID + "_Finished", level.finished);
			}
		}
	}
}
