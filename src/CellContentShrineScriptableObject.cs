using UnityEngine;

/// <summary>
/// Data asset for a shrine; only its sprite is copied onto the shrine card.
/// </summary>
[CreateAssetMenu(fileName = "NewShrine", menuName = "Crossroads/Shrine", order = 1)]
public class CellContentShrineScriptableObject : ScriptableObject
{
    public Sprite shrineSprite;
}
