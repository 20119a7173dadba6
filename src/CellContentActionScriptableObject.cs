/*
 * Data asset, created from the Unity Create menu under Crossroads/Action, that holds one action
 * card's tooltip text, two integer strengths, kind and sprite. Its fields match those of
 * CellContentAction, whose Type enum lists the same members in the same order.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[CreateAssetMenu( fileName = "NewAction", menuName = "Crossroads/Action", order = 1)]
public class CellContentActionScriptableObject : ScriptableObject
{
	public enum Type
    {
        GenerateNextFloor,

        IncreasePlayerArmor,

        DealRandomDamage,

        ReloadCurrentFloor,

        UnlockExitCard,

        RandomSpellFree,

        RandomTrapDisarm,

        RandomSpellCooldown,

        IncreasePlayerExperience,

        RandomEnemySilence,

        RandomSpellDiscard,

        DealAOEDamage,

        IncreaseHealthPotions,

        IncreaseManaPotions,

        IncreaseGemsCoins
    }

	public string actionHeader;

    [Multiline]
    public string actionDescription;

    public int powerValue;

    public int powerValueExtra;

    public Type actionType;

    public Sprite actionSprite;
}
