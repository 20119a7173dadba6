using UnityEngine;

/// <summary>
/// An event card. Its difficulty is copied from the asset and lowered by the luck fortune.
/// </summary>
public class CellContentEvent : MonoBehaviour
{
    [Header("Values: picked from reference event.")]
    public int eventDifficulty;
}
