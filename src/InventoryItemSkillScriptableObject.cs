using UnityEngine;

/// <summary>
/// Data asset for a skill. InventoryItemSkill.CreateSkillCard builds a card from it; damage and
/// healing here are the base values before spellpower.
/// </summary>
[CreateAssetMenu(fileName = "NewSkill", menuName = "Crossroads/Skill", order = 1)]
public class InventoryItemSkillScriptableObject : ScriptableObject
{
    public Sprite skillSprite;
    public int skillManacost;
    public int skillDamage;
    public int skillHealing;
    public int skillCooldown;
}
