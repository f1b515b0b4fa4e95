using UnityEngine;

/// <summary>
/// A stage button of a map; MainMenu.SelectStage takes it.
/// </summary>
public class BelviriaMapStageBtn : BelviriaMonoBehaviour
{
}
