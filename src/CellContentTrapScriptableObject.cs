/*
 * Editable trap data asset, created from the Crossroads/Trap menu, holding the same descriptive
 * and numeric fields as CellContentTrap but none of its scene references.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewTrap", menuName = "Crossroads/Trap", order = 1)]
public class CellContentTrapScriptableObject : ScriptableObject
{

    /// <summary>
    /// Same names in the same order as CellContentTrap.Type.
    /// </summary>
    public enum Type
    {
        enemyAttackIncrease,
        damagePerMove,
        skillsUseBlock,
        enemyHealthIncrease,
        skillsManacostIncrease,
        enemyAttackAssist,
        attackEnemyMiss,
        spoilHealthConsumables,
        decreasePlayerAttack,
        damagePerSkill,
    }

    public string trapName;
    [Multiline]
    public string trapDescription;
    public Sprite trapCellContentSprite;
    public Type trapType;
    public int trapPenaltyValue;
    public int trapManacost;
}
