/*
 * Saves any object with BinaryFormatter to a file in Unity's persistent data folder and reads it
 * back. Save and Load build the path from the name and extension in the same way, so a load finds
 * only what a save with the same pair wrote, such as "slot1" becoming "slot1.dat".
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class BelviriaSavePersistent {

	public static void Save (object data, string path, string customExtension = "dat")
	{
		BinaryFormatter bf = new BinaryFormatter();
		using FileStream file = File.Create (Application.persistentDataPath + "/" + path + "." + customExtension);
		if(file!=null)
		{
			bf.Serialize(file, data);
			file.Close();
		}
	}
	
	public static object Load (string path, string customExtension = "dat")
	{
		if (File.Exists (Application.persistentDataPath + "/" + path + "." + customExtension))
		{
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Open(Application.persistentDataPath + "/" + path + "." + customExtension, FileMode.Open);
			object save = bf.Deserialize(file);
			file.Close();
			return save;
		}
		else
		{
			// A missing file returns null instead of throwing.
			return null;
		}

	}
}
