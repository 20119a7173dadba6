using UnityEngine;

/// <summary>
/// Data asset for an enemy; the field generator copies its values onto a CellContentEnemy.
/// </summary>
[CreateAssetMenu(fileName = "NewEnemy", menuName = "Crossroads/Enemy", order = 1)]
public class CellContentEnemyScriptableObject : ScriptableObject
{
    public Sprite enemySprite;
    public int enemyHP;
    public int enemyATK;
    public bool isBoss;
    public bool isSleeping;
    /// <summary>
    /// A prepared enemy gains preparedValue HP on every move.
    /// </summary>
    public bool isPrepared;
    public int preparedValue;
    /// <summary>
    /// A leader raises the other enemies' ATK, a defender their HP, both by abilityValue.
    /// </summary>
    public bool isLeader;
    public bool isDefender;
    public int abilityValue;
}
