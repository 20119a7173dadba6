/*
 * Stores a note's name, description and experience reward as a create-menu asset, mirroring
 * CellContentNote's fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewNote", menuName = "Crossroads/Note", order = 1)]
public class CellContentNoteScriptableObject : ScriptableObject
{
    public string noteName;
    [Multiline]
    public string noteDescription;
    public int rewardExperienceValue;
}
