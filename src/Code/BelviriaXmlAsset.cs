/*
 * A persistent singleton that holds the XML assets and, on its first Awake, loads unit and level
 * data, initializes and loads the selected player's data, and starts the coin bonus timer from the
 * saved elapsed time. Duplicates created in later scenes destroy themselves before running any of
 * this.
 */
using UnityEngine;

public class BelviriaXmlAsset : MonoBehaviour {
	public TextAsset gameConstantXML;
	public TextAsset gameDataXML;
    public TextAsset gameItemXML;
    public TextAsset gameCharacterXML;
    public TextAsset gameLevelXML;

	public static BelviriaXmlAsset core;

    public BelviriaCoinBonusTimer bonusTimer;

	void Awake()
	{
		if(core != null && core != this) {
			Destroy(gameObject);
			return;
		}
		
        DontDestroyOnLoad(gameObject);
		core = this;
        Init();
		enabled = false;
	}

    public void Init()
    {
        BelviriaUserData userData = new BelviriaUserData();

        BelviriaGameData.InitUnitData(gameCharacterXML);
        BelviriaGameData.InitChapterLevelData(gameLevelXML);

        // INIT USER DATA
        userData.Init();

        BelviriaUserData.GetSelectedPlayerData().LoadPlayerData();

        bonusTimer.StartTimer(BelviriaUserData.GetSelectedPlayerData().lastCoinBonusElapsed);
    }
}
