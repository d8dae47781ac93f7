/*
 * Thin wrapper over XmlDocument that parses from a TextAsset or a string with external resolution
 * turned off, and exposes tag-name and XPath lookups. Static EncodeData and DecodeData swap the
 * five XML-special characters for caret tokens and back.
 */
using UnityEngine;
using System.Xml;

public class BelviriaXML
{
	private XmlDocument xmlRoot;

	public BelviriaXML(TextAsset textAsset)
	{
		xmlRoot = new XmlDocument();
		// A null resolver stops the parser from fetching external DTDs or entities.
		xmlRoot.XmlResolver = null;
		xmlRoot.LoadXml(textAsset.text);
	}

	public BelviriaXML(string xmlText)
	{
		xmlRoot = new XmlDocument();
		xmlRoot.XmlResolver = null;
		xmlRoot.LoadXml(xmlText);
	}
	
	public XmlNodeList GetElementsByTagName(string name){
		return xmlRoot.GetElementsByTagName(name);
	}
	
	public XmlNodeList SelectNodes(string name){
		return xmlRoot.SelectNodes(name);
	}
	
	public int GetElementLength( string name )
	{
		return GetElementsByTagName (name).Count;
	}
	
	/// <summary>
	/// After Destroy, every lookup on this instance throws.
	/// </summary>
	public void Destroy()
	{
		xmlRoot = null;
	}

	public void DebugText()
	{
		if(BelviriaGameData.showLogs) Debug.Log(xmlRoot.InnerXml);
	}

    public static string EncodeData(string data)
    {
        // Carets are not escaped, so input that already contains a token such as ^lt^ comes back
        // from DecodeData as the character.
        data = data.Replace("&", "^amp^");
        data = data.Replace("\"", "^quot^");
        data = data.Replace("'", "^apos^");
        data = data.Replace("<", "^lt^");
        data = data.Replace(">", "^gt^");
        return data;
    }

    public static string DecodeData(string data)
    {
        data = data.Replace("^quot^", "\"");
        data = data.Replace("^apos^", "'");
        data = data.Replace("^lt^", "<");
        data = data.Replace("^gt^", ">");
        data = data.Replace("^amp^", "&");
        return data;
    }
}
