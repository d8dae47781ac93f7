public struct BelviriaLevelData
{
	public string levelID;
	public float levelOrtoSize;
	public string hintData;
	// rows separated by '~', tile ids by ','
	public string levelData;
	public string objectData;
}
