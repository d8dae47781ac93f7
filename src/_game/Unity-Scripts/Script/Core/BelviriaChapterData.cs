public struct BelviriaChapterData
{
	public string chapterID;
	public string chapterDescription;
	public bool comingSoon;
	public bool purchasable;
	public int price;
	public int chapterToUnlock;
	public BelviriaLevelData[] levelData;
	
	// level of this chapter by its id, default when there is none
	public BelviriaLevelData GetLevelData(string id)
	{
		if(levelData != null)
		{
			for(int i = 0; i < levelData.Length; i++)
			{
				if(levelData[i].levelID == id)
				{
					return levelData[i];
				}
			}
		}
		
		return default(BelviriaLevelData);
	}
}
