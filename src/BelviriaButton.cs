using UnityEngine;
using UnityEngine.UI;

public class BelviriaButton : BelviriaMonoBehaviour
{
	public Text text;

	public void SetText(string value)
	{
		text.text = value;
	}
}
