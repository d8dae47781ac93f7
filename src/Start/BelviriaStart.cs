/*
 * Boot reads each setting from an environment variable, falling back to a default when it is
 * unset. It points the server connector, data folder, random seed and device profile at those
 * settings, then registers the scenes and loads the branding scene. Main runs Boot first and then
 * hands the console to the player loop.
 */
using System;
using System.IO;
using UnityEngine;

// the game's start: reads the settings, registers the scenes, loads the first one and hands the device to the player
public static class BelviriaStart
{
	public const string SERVER_URL_SETTING = "CUTEFORAGER_SERVER_URL";
	public const string DATA_PATH_SETTING = "CUTEFORAGER_DATA_PATH";
	public const string SEED_SETTING = "CUTEFORAGER_SEED";
	public const string PROFILE_SETTING = "CUTEFORAGER_PROFILE";
	
	public static void Main()
	{
		Boot();
		Player.Run(Console.In, Console.Out);
	}
	
	public static void Boot()
	{
		BelviriaMysqlConnector.SERVER_URL = Setting(SERVER_URL_SETTING, "http://127.0.0.1:8080/conn_cute_munchies/");
		string dataPath = Setting(DATA_PATH_SETTING, null);
		if(dataPath != null)
			Engine.PersistentDataPath = dataPath;
		Directory.CreateDirectory(Engine.PersistentDataPath);
		string seed = Setting(SEED_SETTING, null);
		// int.Parse throws on a seed that is not a whole number, which ends Boot there; a fixed
		// seed makes the random picks repeat from run to run.
		if(seed != null)
			UnityEngine.Random.InitState(int.Parse(seed));
		DeviceProfile.FilePath = Setting(PROFILE_SETTING, Path.Combine(AppContext.BaseDirectory, "Data", "profile.json"));
		
		BelviriaScenes.Register();
		Engine.LoadScene(BelviriaScenes.BRANDING);
	}
	
	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		// An empty variable counts as unset, so it gives the fallback too.
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
	
	public static TextAsset DataFile(string fileName)
	{
		TextAsset asset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", fileName)));
		asset.name = Path.GetFileNameWithoutExtension(fileName);
		return asset;
	}
}
