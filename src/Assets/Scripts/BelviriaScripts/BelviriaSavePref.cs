/*
 * Static wrappers over Unity PlayerPrefs that give the save code typed save and load calls, with
 * bools kept as integers.
 */
using UnityEngine;

public class BelviriaSavePref {

	public BelviriaSavePref ()
	{
	}
	
	public static void Save(string id, int val, int index = 0)
    {
        PlayerPrefs.SetInt(id, val);
    }
	
	public static void Save(string id, string val, int index = 0)
	{
		PlayerPrefs.SetString(id, val);
	}
	
	public static void Save(string id, float val, bool isFloat, int index = 0)
    {
        PlayerPrefs.SetFloat(id, val);
    }
	
	public static bool HasKey(string id)
	{
		return PlayerPrefs.HasKey (id);
	}
	
	public static void DeleteKey(string id)
    {
        PlayerPrefs.DeleteKey(id);
    }
	
	public static void DeleteAll(string id)
    {
        PlayerPrefs.DeleteAll();
    }
	
	/// <summary>
	/// A bool is stored as the int 1 or 0.
	/// </summary>
	public static void Save(string id, bool val, int index= 0)
	{
		PlayerPrefs.SetInt (id, val ? 1 : 0);
	}
	
	public static int LoadInt(string key)
	{
		return PlayerPrefs.GetInt (key);
	}
	
	public static string LoadString(string key)
	{
		return PlayerPrefs.GetString (key);
	}
	
	public static float LoadFloat(string key)
	{
		return PlayerPrefs.GetFloat (key);
	}
	
	/// <summary>
	/// Only 1 reads as true; a missing key yields the GetInt default 0 and so false.
	/// </summary>
	public static bool LoadBool(string key)
	{
		return (PlayerPrefs.GetInt (key) == 1) ? true : false;
	}
}
