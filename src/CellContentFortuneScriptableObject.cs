/*
 * Holds one fortune's authored values as an asset made from the Crossroads create menu. Its fields
 * and its Type enum, in identical order, match those on CellContentFortune.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "NewFortune", menuName = "Crossroads/Fortune", order = 1)]
public class CellContentFortuneScriptableObject : ScriptableObject
{
    public string fortuneHeader;
    [Multiline]
    public string fortuneDescription;
    public int powerValue;
    public Type fortuneType;
    public Sprite fortuneSprite;
    public enum Type { RevealAllCards, IncreasePlayerAttack, HealingPerMove, ManaPerKill, KeyIsVisible, IncreasePlayerSpellpower, IncreasePlayerLuck, IncreasePlayerCriticalChance, HealthPerSpellcast, CoinsPerMove };
}
