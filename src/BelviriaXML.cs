using System.Xml;

/// <summary>
/// A reply of the game server, parsed.
/// </summary>
public class BelviriaXML
{
	XmlDocument doc = new XmlDocument();

	public BelviriaXML(string text)
	{
		doc.LoadXml(text);
	}

	public XmlNodeList SelectNodes(string path)
	{
		return doc.SelectNodes(path);
	}
}
