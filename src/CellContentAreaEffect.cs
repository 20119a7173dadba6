using UnityEngine;
using TMPro;

/// <summary>
/// An area effect card. Its effect is read by the other cards while it is open (see
/// Cell.TalkToAreaEffects, CellContentMana, CellContentTrap and CellContentKey). An
/// UntilAllCardsOpen area also keeps a counter of the cells still closed.
/// </summary>
public class CellContentAreaEffect : MonoBehaviour
{
    /// <summary>
    /// Mirrors CellContentAreaEffectScriptableObject.Type member for member. Add, remove or
    /// reorder entries in both enums together.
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
    /// Mirrors CellContentAreaEffectScriptableObject.Subtype member for member.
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

    [Header("Values: picked from reference area effect.")]
    public Type areaType;
    public Subtype areaSubtype;
    public int effectValue;
    public int counterValueCurrent;

    [Header("References: set up in inspector.")]
    public SpriteRenderer spriteRendererCardArea;
    public TextMeshProUGUI textCounter;
    public CellsManager cellsManager;

    /// <summary>
    /// Called when the card is revealed. An UntilAllCardsOpen area counts the cells still closed;
    /// this card's own cell is already open by then, so it is not counted. Other areas have no
    /// counter.
    /// </summary>
    public void ActivateAreaEffect()
    {
        counterValueCurrent = 0;

        if (areaType == Type.UntilAllCardsOpen)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (!cellsManager.allCells[i].isOpen)
                {
                    counterValueCurrent = counterValueCurrent + 1;
                }
            }
        }

        UpdateCounterText();
    }

    /// <summary>
    /// One cell fewer left closed. Cell.TalkToAreaEffects calls it once per opened cell while the
    /// counter is above 0.
    /// </summary>
    public void Count()
    {
        if (counterValueCurrent > 0)
        {
            counterValueCurrent = counterValueCurrent - 1;
        }

        UpdateCounterText();
    }

    // A counter at 0 shows nothing.
    private void UpdateCounterText()
    {
        if (counterValueCurrent > 0)
        {
            textCounter.text = counterValueCurrent.ToString();
        }
        else
        {
            textCounter.text = string.Empty;
        }
    }
}
