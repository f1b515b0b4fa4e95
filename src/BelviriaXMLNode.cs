using System.Xml;

public class BelviriaXMLNode
{
	XmlNode node;

	public BelviriaXMLNode(XmlNode node)
	{
		this.node = node;
	}

	/// <summary>
	/// The attribute's value, or "" when the node has none of that name.
	/// </summary>
	public string GetAttributes(string name)
	{
		XmlAttribute attribute = node == null ? null : node.Attributes[name];
		return attribute == null ? string.Empty : attribute.Value;
	}
}
