using UnityEngine;
using TMPro;
using DG.Tweening;
using Assets.SimpleLocalization;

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
    // A chosen damage skill waits for the next enemy clicked.
    public bool isSelected;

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
    /// Puts the card back at rest in its slot, unchosen, and stops the spell-select effect.
    /// </summary>
    public void SendToRestOtherSkills()
    {
        transform.localPosition = Vector3.zero;
        isSelected = false;
        cellsManager.vfxManager.StopCustomSpellSelectVFX();
    }

    /// <summary>
    /// A release after more than 0.3 seconds of dragging is no click. A click on a chosen card
    /// unchooses it. Otherwise, unless refused, a healing skill is cast on the player at once and a
    /// damage skill is chosen: the other cards go to rest and the spell-select effect plays here.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (cellsManager.dragTime > 0.3f)
        {
            return;
        }

        if (isSelected)
        {
            SendToRestOtherSkills();
        }
        else if (!IsRefused())
        {
            if (skillHealing > 0)
            {
                Cast(null);
            }
            else
            {
                for (int i = 0; i < cellsManager.allSkillCards.Length; i++)
                {
                    cellsManager.allSkillCards[i].SendToRestOtherSkills();
                }

                isSelected = true;
                cellsManager.vfxManager.PlayCustomSpellSelectVFX(transform.position);
            }
        }
    }

    /// <summary>
    /// Called by the enemy clicked while this damage skill is chosen. The card goes to rest; it is
    /// checked again, since a trap, an area or the mana may have changed since it was chosen.
    /// </summary>
    public void CastOnEnemy(CellContentEnemy enemy)
    {
        SendToRestOtherSkills();

        if (!IsRefused())
        {
            Cast(enemy);
        }
    }

    /// <summary>
    /// An empty slot, a blocked card, a running cooldown or too little mana refuses the cast with
    /// a combat text and a shake.
    /// </summary>
    private bool IsRefused()
    {
        string refusal = null;
        if (referenceSkill == null || isBlocked || skillCooldownCurrent > 0)
        {
            refusal = "gameplay_spell_blocked";
        }
        else if (skillManacost > cellsManager.playerManaCurrent)
        {
            refusal = "gameplay_spell_lowmana";
        }

        if (refusal != null)
        {
            cellsManager.soundManager.PlaySFX(32);
            cellsManager.ShowCombatText(LocalizationManager.Localize(refusal), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOShakePosition(0.1f, 0.05f, 10, 90, false, true));
            sequence.Append(transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1f));
        }

        return refusal != null;
    }

    /// <summary>
    /// Heals the player (no target) or damages the enemy. The mana is paid first; a free cast pays
    /// nothing and the card costs its reference cost again. The cooldown starts over, and the open
    /// HealthPerSpellcast fortunes and damagePerSkill traps act once.
    /// </summary>
    private void Cast(CellContentEnemy target)
    {
        if (isNextCastFree)
        {
            isNextCastFree = false;
            skillManacost = referenceSkill.skillManacost;
            textCardMana.text = "-" + skillManacost.ToString();
            ReleaseNotEnoughManaUI();
            ActivateNotEnoughManaUI();
        }
        else
        {
            cellsManager.DecrementPlayerMP(skillManacost);
        }

        if (target == null)
        {
            cellsManager.RestorePlayerHP(skillHealing, 3, 28, 0);
        }
        else
        {
            target.DealPureDamage(skillDamage);
        }

        skillCooldownCurrent = referenceSkill.skillCooldown;
        UpdateCooldownText();

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == Cell.contentType.Fortune &&
                cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>().fortuneType ==
                CellContentFortune.Type.HealthPerSpellcast)
            {
                cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>().ApplyHealingPerSpellcast();
            }
            else if (cellsManager.allCells[i].isOpen &&
                     cellsManager.allCells[i].cellContentType == Cell.contentType.Trap &&
                     cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType ==
                     CellContentTrap.Type.damagePerSkill)
            {
                cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().ApplyDamagePerMove();
            }
        }

        cellsManager.cursorManager.ResetCursor();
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
