using UnityEngine;

/// <summary>
/// An entry of a menu's list.
/// </summary>
public class BelviriaMenuList : BelviriaMonoBehaviour
{
	public string id;
	public int listIndex;
}
