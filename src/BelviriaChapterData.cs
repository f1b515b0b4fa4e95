using UnityEngine;

public struct BelviriaChapterData
{
    public string chapterID;
    public string chapterDescription;
    public BelviriaLevelData[] levelData;
    public bool comingSoon;
    public bool purchasable;
    public int price;
    public int chapterToUnlock;

    /// <summary>
    /// Linear search on levelID. With no match, it returns a new BelviriaLevelData instead of null.
    /// A null levelData throws.
    /// </summary>
    public BelviriaLevelData GetLevelData(string id)
    {
        int length = levelData.Length;
        for(int i = 0; i < length; i++) {
            if(levelData[i].levelID == id) {
                return levelData[i];
            }
        }
        return new BelviriaLevelData();
    }
}
