using UnityEngine;

/// <summary>
/// Data asset for an event; its values are copied onto a CellContentEvent.
/// </summary>
[CreateAssetMenu(fileName = "NewEvent", menuName = "Crossroads/Event", order = 1)]
public class CellContentEventScriptableObject : ScriptableObject
{
    public Sprite eventSprite;
    public int eventDifficulty;
}
