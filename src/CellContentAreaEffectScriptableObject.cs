using UnityEngine;

/// <summary>
/// Data asset for an area effect; its fields are copied onto a CellContentAreaEffect, the enums by
/// number.
/// </summary>
[CreateAssetMenu(fileName = "NewAreaEffect", menuName = "Crossroads/AreaEffect", order = 1)]
public class CellContentAreaEffectScriptableObject : ScriptableObject
{
    /// <summary>
    /// Keep in the same order as CellContentAreaEffect.Type.
    /// </summary>
    public enum Type
    {
        Buff,
        Debuff,
        Negative,
        PermanentWhileAreaIsOpen,
        UntilAllCardsOpen
    }

    /// <summary>
    /// Keep in the same order as CellContentAreaEffect.Subtype.
    /// </summary>
    public enum Subtype
    {
        Experience,
        Key,
        LoseArmor,
        SpellCooldownReverse,
        SpoiledMana,
        Traps
    }

    public Sprite areaSprite;
    public Type areaType;
    public Subtype areaSubtype;
    public int effectValue;
}
