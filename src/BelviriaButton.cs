using UnityEngine;
using UnityEngine.UI;

public class BelviriaButton : BelviriaMenuList
{
	public Text text;
	public System.Action<int> onClick;

	public void SetText(string value)
	{
		text.text = value;
	}

	/// <summary>
	/// Pressing an entry of a list: hands its listIndex to the handler its menu gave it.
	/// </summary>
	public void OnClick()
	{
		onClick(listIndex);
	}
}
