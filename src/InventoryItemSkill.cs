using UnityEngine;
using TMPro;

/// <summary>
/// A skill card in the player's hand. Its values are copied from referenceSkill by
/// CreateSkillCard; with no reference the slot is empty.
/// </summary>
public class InventoryItemSkill : MonoBehaviour
{
    [Header("Components")]
    public CellsManager cellsManager;

    /// <summary>
    /// The asset the card was built from. Null means an empty slot.
    /// </summary>
    [Header("Values: picked from reference skill.")]
    public InventoryItemSkillScriptableObject referenceSkill;
    public int skillReferenceID;
    public int skillManacost;
    public int skillDamage;
    public int skillHealing;
    public int skillCooldownCurrent;

    [Header("State")]
    public bool isBlocked;
    public bool isNextCastFree;

    [Header("UI: set up in inspector.")]
    public TextMeshProUGUI textCardMana;
    public TextMeshProUGUI textCardMain;
    public TextMeshProUGUI textCardCooldown;
    public SpriteRenderer spriteRendererCard;
    public GameObject blockedSign;
    public GameObject notEnoughManaSign;

    /// <summary>
    /// Icons put on closed cells by the RevealAllCards fortune, read from the first skill card.
    /// </summary>
    [Header("Reveal icons.")]
    public Sprite sourceRevealEnemiesSprite;
    public Sprite sourceRevealGoldSprite;
    public Sprite sourceRevealGemsSprite;
    public Sprite sourceRevealSpellsSprite;
    public Sprite sourceRevealHealthSprite;
    public Sprite sourceRevealManaSprite;
    public Sprite sourceRevealTrapsSprite;
    public Sprite sourceRevealExitSprite;

    /// <summary>
    /// Builds the card from referenceSkill. Damage and healing are scaled by playerSpellpower as a
    /// percentage, the same way FortuneIncreasePlayerSpellpower recomputes them, and the card
    /// starts ready (cooldown 0). With no reference the slot is cleared.
    /// </summary>
    public void CreateSkillCard()
    {
        if (referenceSkill != null)
        {
            skillManacost = referenceSkill.skillManacost;
            textCardMana.text = "-" + skillManacost.ToString();
            textCardMana.color = new Color32(251, 243, 217, 255);

            skillDamage = (int)(referenceSkill.skillDamage * cellsManager.playerSpellpower / 100f);
            skillHealing = (int)(referenceSkill.skillHealing * cellsManager.playerSpellpower / 100f);

            // A skill either damages or heals, so the card shows whichever value is not zero.
            if (skillDamage != 0)
            {
                textCardMain.text = skillDamage.ToString();
            }
            else if (skillHealing != 0)
            {
                textCardMain.text = skillHealing.ToString();
            }
            else
            {
                textCardMain.text = string.Empty;
            }

            spriteRendererCard.sprite = referenceSkill.skillSprite;
        }
        else
        {
            skillManacost = 0;
            skillDamage = 0;
            skillHealing = 0;
            textCardMana.text = string.Empty;
            textCardMain.text = string.Empty;
            spriteRendererCard.sprite = null;
        }

        skillCooldownCurrent = 0;
        UpdateCooldownText();

        // The sign follows the new cost, and an empty slot never shows it.
        ReleaseNotEnoughManaUI();
        ActivateNotEnoughManaUI();
    }

    /// <summary>
    /// Puts the card back at rest in its slot and stops the spell-select effect.
    /// </summary>
    public void SendToRestOtherSkills()
    {
        transform.localPosition = Vector3.zero;
        cellsManager.vfxManager.StopCustomSpellSelectVFX();
    }

    public void ResetCooldown()
    {
        skillCooldownCurrent = 0;
        UpdateCooldownText();
    }

    public void DecrementCooldown()
    {
        if (skillCooldownCurrent > 0)
        {
            skillCooldownCurrent = skillCooldownCurrent - 1;
        }

        UpdateCooldownText();
    }

    /// <summary>
    /// Used when a SpellCooldownReverse area is open. The cooldown never rises above the
    /// reference skill's full cooldown, and an empty slot has none.
    /// </summary>
    public void IncrementCooldown()
    {
        if (referenceSkill == null)
        {
            return;
        }

        if (skillCooldownCurrent < referenceSkill.skillCooldown)
        {
            skillCooldownCurrent = skillCooldownCurrent + 1;
        }

        UpdateCooldownText();
    }

    public void ActivateSkillBlock()
    {
        isBlocked = true;
        blockedSign.SetActive(true);
    }

    public void ReleaseSkillBlock()
    {
        isBlocked = false;
        blockedSign.SetActive(false);
    }

    /// <summary>
    /// Only turns the sign on. Callers release it first when the sign must be recomputed.
    /// </summary>
    public void ActivateNotEnoughManaUI()
    {
        if (referenceSkill != null && skillManacost > cellsManager.playerManaCurrent)
        {
            notEnoughManaSign.SetActive(true);
        }
    }

    public void ReleaseNotEnoughManaUI()
    {
        notEnoughManaSign.SetActive(false);
    }

    // An empty slot shows no cooldown.
    private void UpdateCooldownText()
    {
        if (referenceSkill == null)
        {
            textCardCooldown.text = string.Empty;
        }
        else
        {
            textCardCooldown.text = skillCooldownCurrent.ToString();
        }
    }
}
