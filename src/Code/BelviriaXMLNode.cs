/*
 * Wraps one XmlNode for lookups of its name, inner text, attributes and XPath children.
 */
using UnityEngine;
using System.Xml;

public class BelviriaXMLNode
{
	private XmlNode node;

	public BelviriaXMLNode(XmlNode node)
	{
		this.node = node;
	}
	
	public string Name
	{
		get 
		{
			return node.Name;
		}
	}

	public string Value 
	{
		get 
		{
			// InnerText joins the text of all descendants, not just the node's own text.
			return node.InnerText;
		}
	}

	public string GetAttributes( string name )
	{
		// A missing attribute makes the indexer return null, so reading .Value throws.
		return node.Attributes [name].Value;
	}
	
	public XmlNodeList SelectNodes(string name)
	{
		return node.SelectNodes(name);
	}

    public XmlNodeList ChildNodes()
    {
        return node.ChildNodes;
    }
	
	public int GetChildNodesLength( )
	{
		return node.ChildNodes.Count;
	}
	
	public int GetNodesLength( string name )
	{
		return SelectNodes (name).Count;
	}
	
	public void Destroy()
	{
		node = null;
	}
}
