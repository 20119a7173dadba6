/*
 * Represents a fortune card on the board. ActivateFortune picks one effect by fortuneType, and
 * each Fortune method plays its sound and VFX. It then either changes state on cellsManager at
 * once (attack, spellpower, critical chance, event difficulty, reveal icons, key icons) or does
 * nothing more, leaving the repeating effect to a matching Apply method. All state it touches
 * lives on the shared cellsManager, so that reference must be set before any call. Dragging the
 * card shows its tooltip.
 */
using UnityEngine;
using TMPro;

public class CellContentFortune : MonoBehaviour
{
    [Header("Values: picked from reference fortune.")]
    public string fortuneHeader;
    [Multiline]
    public string fortuneDescription;
    /// <summary>
    /// Size of whichever effect fortuneType selects: the attack bonus, the HP, mana or coins per
    /// Apply call, the spellpower or critical chance added, or the cut to event difficulty.
    /// </summary>
    public int powerValue;
    public Type fortuneType;
    public Sprite fortuneSprite;
    public enum Type {RevealAllCards, IncreasePlayerAttack, HealingPerMove, ManaPerKill, KeyIsVisible, IncreasePlayerSpellpower, IncreasePlayerLuck, IncreasePlayerCriticalChance, HealthPerSpellcast, CoinsPerMove };

    [Header("References: set up in inspector.")]
    public CellsManager cellsManager;
    public SpriteRenderer spriteRendererCardFortune;

    [Header("References: set up in runtime.")]
    public ParticleSystem currentParticleSystem;

    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    /// <summary>
    /// The tooltip is shown at the card's position on every drag frame, and OnMouseUp hides it
    /// again when the button is released.
    /// </summary>
    private void OnMouseDrag()
    {
        cellsManager.ShowTooltip(fortuneHeader, fortuneDescription, this.transform.position);
    }

    /// <summary>
    /// Both branches only hide the tooltip, so clicking a fortune card neither consumes nor
    /// activates it, unlike the pickup cards.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
        }
    }

    /// <summary>
    /// The checks are independent ifs on a single value, so at most one branch runs. Each of the
    /// ten Type values has exactly one branch.
    /// </summary>
    public void ActivateFortune()
    {
        if (fortuneType == CellContentFortune.Type.RevealAllCards)
        {
            FortuneRevealAllCards();
        }

        if (fortuneType == CellContentFortune.Type.IncreasePlayerAttack)
        {
            FortuneIncreasePlayerAttack();
        }

        if (fortuneType == CellContentFortune.Type.HealingPerMove)
        {
            FortuneHealingPerMove();
        }


        if (fortuneType == CellContentFortune.Type.ManaPerKill)
        {
            FortuneManaPerKill();
        }

        if (fortuneType == CellContentFortune.Type.KeyIsVisible)
        {
            FortuneKeyIsVisible();
        }

        if (fortuneType == CellContentFortune.Type.IncreasePlayerSpellpower)
        {
            FortuneIncreasePlayerSpellpower();
        }

        if (fortuneType == CellContentFortune.Type.IncreasePlayerLuck)
        {
            FortuneIncreasePlayerLuck();
        }

        if (fortuneType == CellContentFortune.Type.IncreasePlayerCriticalChance)
        {
            FortuneIncreasePlayerCriticalChance();
        }

        if (fortuneType == CellContentFortune.Type.HealthPerSpellcast)
        {
            FortuneHealthPerSpellcast();
        }

        if (fortuneType == CellContentFortune.Type.CoinsPerMove)
        {
            FortuneCoinsPerMove();
        }
    }

    /// <summary>
    /// Only closed cells are marked. Each gets a reveal icon chosen by its content type, with the
    /// sprites read from the first skill card, so allSkillCards needs at least one entry. Open
    /// cells, and closed cells of other types such as events or area effects, keep their icon.
    /// </summary>
    public void FortuneRevealAllCards()
    {
        cellsManager.soundManager.PlaySFX(108);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 12);

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[i].isOpen == false)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = cellsManager.allSkillCards[0].sourceRevealEnemiesSprite;
            }

            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Coins && cellsManager.allCells[i].isOpen == false)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = cellsManager.allSkillCards[0].sourceRevealGoldSprite;
            }

            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Gems && cellsManager.allCells[i].isOpen == false)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = cellsManager.allSkillCards[0].sourceRevealGemsSprite;
            }

            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Skill && cellsManager.allCells[i].isOpen == false)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = cellsManager.allSkillCards[0].sourceRevealSpellsSprite;
            }

            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Health && cellsManager.allCells[i].isOpen == false)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = cellsManager.allSkillCards[0].sourceRevealHealthSprite;
            }

            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Mana && cellsManager.allCells[i].isOpen == false)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = cellsManager.allSkillCards[0].sourceRevealManaSprite;
            }

            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap && cellsManager.allCells[i].isOpen == false)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = cellsManager.allSkillCards[0].sourceRevealTrapsSprite;
            }

            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Exit && cellsManager.allCells[i].isOpen == false)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = cellsManager.allSkillCards[0].sourceRevealExitSprite;
            }
        }
    }

    public void FortuneIncreasePlayerAttack()
    {
        cellsManager.soundManager.PlaySFX(109);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 13);
        IncreasePlayerAttack();
    }

    /// <summary>
    /// Shifts both attack bounds by powerValue, so the spread stays the same: 3–5 with powerValue 2
    /// becomes 5–7. The UI is refreshed so that the new range shows.
    /// </summary>
    public void IncreasePlayerAttack()
    {
        cellsManager.playerATKMin = cellsManager.playerATKMin + powerValue;
        cellsManager.playerATKMax = cellsManager.playerATKMax + powerValue;
        cellsManager.UpdateAdventureUI();
    }

    /// <summary>
    /// Activation only plays feedback. The healing itself happens in ApplyHealingPerMove, which
    /// this method does not call.
    /// </summary>
    public void FortuneHealingPerMove()
    {
        cellsManager.soundManager.PlaySFX(110);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 14);
    }

    /// <summary>
    /// Heals powerValue HP per call through RestorePlayerHP. Its fixed extra arguments differ from
    /// the ones in ApplyHealingPerSpellcast.
    /// </summary>
    public void ApplyHealingPerMove()
    {
        cellsManager.RestorePlayerHP(powerValue, 75, 111, 0);
    }

    /// <summary>
    /// Feedback only. The mana gain is in ApplyManaPerKill, which restores powerValue MP per call.
    /// </summary>
    public void FortuneManaPerKill()
    {
        cellsManager.soundManager.PlaySFX(112);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 15);
    }

    public void ApplyManaPerKill()
    {
        cellsManager.RestorePlayerMP(powerValue);
    }

    public void FortuneKeyIsVisible()
    {
        cellsManager.soundManager.PlaySFX(113);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 16);
        ShowKey();
    }

    /// <summary>
    /// Only enemies on open cells are checked. Those carrying the key or marked as boss get their
    /// key icon shown, along with a VFX placed 0.75 up and right of the cell and a sound for each
    /// match. An enemy on a closed cell is not marked by this call.
    /// </summary>
    public void ShowKey()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen == true)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
                {
                    if (cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().hasKey == true || cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isBoss == true)
                    {
                        cellsManager.vfxManager.PlayOneShotVFX(cellsManager.allCells[i].transform.position + new Vector3(.75f, .75f, 0f), 76);
                        cellsManager.soundManager.PlaySFX(114);
                        cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyKeyIcon.SetActive(true);
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Raises playerSpellpower, then rescales each skill card from its referenceSkill base rather
    /// than from its current value, so repeated boosts don't compound. Example: base damage 8 with
    /// spellpower 125 gives (int)(8 * 125 / 100f) = 10.
    /// </summary>
    public void FortuneIncreasePlayerSpellpower()
    {
        cellsManager.soundManager.PlaySFX(115);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 17);
        cellsManager.playerSpellpower = cellsManager.playerSpellpower + powerValue;

        // A card is rescaled only if it has a reference skill and a nonzero current value. When
        // both damage and healing are nonzero, the healing write runs last and is the number left
        // on the card.
        for (int i = 0; i < cellsManager.allSkillCards.Length; i++)
        {
            if(cellsManager.allSkillCards[i].referenceSkill != null)
            {
                if (cellsManager.allSkillCards[i].skillDamage != 0)
                {
                    cellsManager.allSkillCards[i].skillDamage = (int)(cellsManager.allSkillCards[i].referenceSkill.skillDamage * cellsManager.playerSpellpower / 100f);
                    cellsManager.allSkillCards[i].textCardMain.text = cellsManager.allSkillCards[i].skillDamage.ToString();
                }

                if (cellsManager.allSkillCards[i].skillHealing != 0)
                {
                    cellsManager.allSkillCards[i].skillHealing = (int)(cellsManager.allSkillCards[i].referenceSkill.skillHealing * cellsManager.playerSpellpower / 100f);
                    cellsManager.allSkillCards[i].textCardMain.text = cellsManager.allSkillCards[i].skillHealing.ToString();
                }
            }

            // Tints the main number green on every card, including cards with no reference skill
            // or with nothing rescaled.
            cellsManager.allSkillCards[i].textCardMain.color = new Color32(36, 255, 0, 255);
        }
    }

    /// <summary>
    /// Lowers eventDifficulty by powerValue on every event cell, open or closed. No lower bound is
    /// applied here.
    /// </summary>
    public void FortuneIncreasePlayerLuck()
    {
        cellsManager.soundManager.PlaySFX(116);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 18);

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if(cellsManager.allCells[i].cellContentType == Cell.contentType.Event)
            {
                cellsManager.allCells[i].cellContentEvent.GetComponent<CellContentEvent>().eventDifficulty = cellsManager.allCells[i].cellContentEvent.GetComponent<CellContentEvent>().eventDifficulty - powerValue;
            }
        }
    }

    /// <summary>
    /// Only adds powerValue to playerCriticalChance. Unlike the attack fortune, it does not refresh
    /// the adventure UI.
    /// </summary>
    public void FortuneIncreasePlayerCriticalChance()
    {
        cellsManager.soundManager.PlaySFX(117);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 19);
        cellsManager.playerCriticalChance = cellsManager.playerCriticalChance + powerValue;
    }

    /// <summary>
    /// Feedback only. The healing is in ApplyHealingPerSpellcast.
    /// </summary>
    public void FortuneHealthPerSpellcast()
    {
        cellsManager.soundManager.PlaySFX(118);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 20);
    }

    public void ApplyHealingPerSpellcast()
    {
        cellsManager.RestorePlayerHP(powerValue, 77, 119, 0);
    }

    /// <summary>
    /// Feedback only. The coins come from ApplyCoinsPerMove.
    /// </summary>
    public void FortuneCoinsPerMove()
    {
        cellsManager.soundManager.PlaySFX(120);
        cellsManager.vfxManager.CreateCustomFortuneVFX(this, 21);
    }

    /// <summary>
    /// Each call adds powerValue coins, refreshes the UI and adds the same amount to
    /// summaryCoinsCollected, so the run total includes this income.
    /// </summary>
    public void ApplyCoinsPerMove()
    {
        cellsManager.gameManager.IncrementCoins(powerValue);
        cellsManager.UpdateAdventureUI();
        cellsManager.summaryCoinsCollected = cellsManager.summaryCoinsCollected + powerValue;
    }
}
