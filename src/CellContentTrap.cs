/*
 * A trap on a board cell: ActivateTrap picks an effect by trapType and changes shared state
 * reached through cellsManager, such as enemy stats on allCells, skill cards, health pickups or
 * player attack, and plays sound and VFX. A short click goes to TryToDeactivateTrap, which refuses
 * while an open negative Traps area effect exists or mana is short; otherwise it spends
 * trapManacost, credits tasks and calls DeactivateTrap. DeactivateTrap runs the matching undo,
 * which calls RemoveCellContentTrap to empty the cell. Some undos then re-apply other open traps
 * of the same type, because the undo resets state those traps share.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization;

public class CellContentTrap : MonoBehaviour
{

    /// <summary>
    /// Chooses which Activate and Deactivate pair ActivateTrap and DeactivateTrap run; the names
    /// and order match CellContentTrapScriptableObject.Type.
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
    /// <summary>
    /// Optional; RemoveCellContentTrap destroys its GameObject only when this is set.
    /// </summary>
    public ParticleSystem currentParticleSystem;
    public Type trapType;
    /// <summary>
    /// Amount added to or subtracted from the affected stat. The undo subtracts this same value, so
    /// it must not change while the trap is active. The block, miss, assist, spoil and per-skill
    /// types in this file do not read it.
    /// </summary>
    public int trapPenaltyValue;
    /// <summary>
    /// Mana charged by TryToDeactivateTrap; removal needs playerManaCurrent to be at least this
    /// value.
    /// </summary>
    public int trapManacost;

    /// <summary>
    /// Shared board state and services: cells, player HP, mana and attack, plus sound, VFX, tooltip
    /// and task managers. Most trap effects read or write through it.
    /// </summary>
    public CellsManager cellsManager;
    /// <summary>
    /// Cell this trap sits on; RemoveCellContentTrap turns it empty.
    /// </summary>
    public Cell parentCell;
    public SpriteRenderer trapSpriteRenderer;
    public TextMeshProUGUI textTrapManacost;

    /// <summary>
    /// Cards whose block state, mana cost text and not-enough-mana UI the skill-related traps and
    /// the removal path change.
    /// </summary>
    public InventoryItemSkill[] skillCards;

    /// <summary>
    /// The checks are independent ifs, but trapType holds one value, so one branch runs. For the
    /// block, spoil and attack-decrease types, sound and VFX are played here rather than inside
    /// their Activate methods. Calling this twice stacks the numeric penalties.
    /// </summary>
    public void ActivateTrap()
    {
        if (trapType == Type.damagePerMove)
        {
            ActivateDamagePerMoveTrap();
        }

        if (trapType == Type.enemyAttackIncrease)
        {
            ActivateEnemyAttackIncreaseTrap();
        }

        if (trapType == Type.skillsUseBlock)
        {
            ActivateSkillsUseBlockTrap();
            cellsManager.soundManager.PlaySFX(57);
            cellsManager.vfxManager.CreateCustomTrapVFX(this, 4);
        }

        if (trapType == Type.enemyHealthIncrease)
        {
            ActivateEnemyHealthIncreaseTrap();
        }

        if (trapType == Type.skillsManacostIncrease)
        {
            ActivateSkillsManacostIncreaseTrap();
        }

        if (trapType == Type.enemyAttackAssist)
        {
            ActivateEnemyAttackAssistTrap();
        }

        if (trapType == Type.attackEnemyMiss)
        {
            ActivateAttackEnemyMissTrap();
        }

        if (trapType == Type.spoilHealthConsumables)
        {
            ActivateSpoilHealthConsumablesTrap();
            cellsManager.soundManager.PlaySFX(62);
            cellsManager.vfxManager.CreateCustomTrapVFX(this, 8);
        }

        if (trapType == Type.decreasePlayerAttack)
        {
            ActivateDecreasePlayerAttackTrap();
            cellsManager.soundManager.PlaySFX(63);
            cellsManager.vfxManager.CreateCustomTrapVFX(this, 9);
        }

        if (trapType == Type.damagePerSkill)
        {
            ActivateDamagePerSkillTrap();
        }
    }

    /// <summary>
    /// Any release hides the tooltip that dragging showed.
    /// </summary>
    void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    void OnMouseDrag()
    {
        // Unity calls OnMouseDrag every frame while the button is held over the collider, so the
        // tooltip is sent again each frame at the trap's position.
        cellsManager.ShowTooltip("trap_header", trapDescription, transform.position);
    }

    void OnMouseUpAsButton()
    {
        // A press with dragTime above 0.3 counts as reading the tooltip, not as a click; only a
        // shorter press tries to pay for removal.
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
            TryToDeactivateTrap();
        }
    }

    public void TryToDeactivateTrap()
    {
        // A single open cell holding a Negative area effect of subtype Traps is enough to forbid
        // removal; the scan runs over all cells without stopping early.
        bool isBlockMagicActive = false;

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect)
                {
                    if (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Negative)
                    {
                        if (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.Traps)
                        {
                            isBlockMagicActive = true;
                        }
                    }
                }
            }
        }

        // The blocked message takes precedence. When blocked, the low-mana branch below stays
        // silent and the pay branch is skipped, so the player gets exactly one message.
        if (isBlockMagicActive)
        {
            cellsManager.soundManager.PlaySFX(32);
            cellsManager.ShowCombatText(LocalizationManager.Localize("gameplay_spell_blocked"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
            PlayCardShakeAnimation();
        }

        if (trapManacost > cellsManager.playerManaCurrent)
        {
            if (isBlockMagicActive == false)
            {
                cellsManager.soundManager.PlaySFX(32);
                cellsManager.ShowCombatText(LocalizationManager.Localize("gameplay_spell_lowmana"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
                PlayCardShakeAnimation();
            }
        }

        // Example: trapManacost 3 with 3 mana succeeds and leaves 0; with 2 mana the low-mana
        // branch above fires instead.
        if (trapManacost <= cellsManager.playerManaCurrent)
        {
            if (isBlockMagicActive == false)
            {
                SpendMana(trapManacost);
                cellsManager.soundManager.PlaySFX(34);
                cellsManager.vfxManager.PlayOneShotVFX(transform.position, 13);
                cellsManager.cursorManager.ResetCursor();

                // Cards are reset before the trap is undone, the same order
                // ActivateSkillsManacostIncreaseTrap uses before it changes costs.
                for (int i = 0; i < skillCards.Length; i++)
                {
                    skillCards[i].SendToRestOtherSkills();
                }

                DeactivateTrap();

                // One removal is counted toward each of three task entries.
                cellsManager.tasksManager.IncrementTaskProgress(29, 1);
                cellsManager.tasksManager.IncrementTaskProgress(30, 1);
                cellsManager.tasksManager.IncrementTaskProgress(31, 1);

                // Clearing and then re-applying the not-enough-mana UI lets each card reflect the
                // mana left after SpendMana and any cost change DeactivateTrap made.
                for (int i = 0; i < skillCards.Length; i++)
                {
                    skillCards[i].ReleaseNotEnoughManaUI();
                    skillCards[i].ActivateNotEnoughManaUI();
                }
            }
        }
    }

    /// <summary>
    /// Dispatches on trapType to the matching undo. The Deactivate methods reverse their type's
    /// penalty and call RemoveCellContentTrap to clear the cell.
    /// </summary>
    public void DeactivateTrap()
    {
        if (trapType == Type.damagePerMove)
        {
            DeactivateDamagePerMoveTrap();
        }

        if (trapType == Type.enemyAttackIncrease)
        {
            DeactivateEnemyAttackIncreaseTrap();
        }

        if (trapType == Type.skillsUseBlock)
        {
            DeactivateSkillsUseBlockTrap();
        }

        if (trapType == Type.enemyHealthIncrease)
        {
            DeactivateEnemyHealthIncreaseTrap();
        }

        if (trapType == Type.skillsManacostIncrease)
        {
            DeactivateSkillsManacostIncreaseTrap();
        }

        if (trapType == Type.enemyAttackAssist)
        {
            DeactivateEnemyAttackAssistTrap();
        }

        if (trapType == Type.attackEnemyMiss)
        {
            DeactivateAttackEnemyMissTrap();
        }

        if (trapType == Type.spoilHealthConsumables)
        {
            DeactivateSpoilHealthConsumablesTrap();
        }

        if (trapType == Type.decreasePlayerAttack)
        {
            DeactivateDecreasePlayerAttackTrap();
        }

        if (trapType == Type.damagePerSkill)
        {
            DeactivateDamagePerSkillTrap();
        }
    }

    public void RemoveCellContentTrap()
    {
        // The collider goes off first so no more clicks or drags reach this trap. The cell is then
        // emptied, the object hidden and any particle system destroyed.
        GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        gameObject.SetActive(false);

        if (currentParticleSystem != null)
        {
            Destroy(currentParticleSystem.gameObject);
        }
    }

    public void SpendMana(int decrementValue)
    {
        cellsManager.DecrementPlayerMP(decrementValue);
    }

    // Special traps
    public void ActivateDamagePerMoveTrap()
    {
        cellsManager.soundManager.PlaySFX(56);
        cellsManager.vfxManager.CreateCustomTrapVFX(this, 3);
    }

    /// <summary>
    /// Applies trapPenaltyValue to the player's HP. For playerClassId 5 it goes through
    /// RestorePlayerHP with fixed extra arguments instead of DecrementPlayerHP; cellsManager.Lose
    /// is called in both cases.
    /// </summary>
    public void ApplyDamagePerMove()
    {
        if(cellsManager.gameManager.playerClassId == 5)
        {
            cellsManager.RestorePlayerHP(trapPenaltyValue, 40, 91, 0);
        }
        else
        {
            cellsManager.DecrementPlayerHP(trapPenaltyValue);
        }

        cellsManager.Lose();
    }

    public void ActivateEnemyAttackIncreaseTrap()
    {
        cellsManager.soundManager.PlaySFX(55);
        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 27);

        // Every cell holding an Enemy gains the bonus, open or not. Example: enemyATK 4 with
        // penalty 2 becomes 6, and the UI is refreshed.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK + trapPenaltyValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }

    }

    /// <summary>
    /// Blocks every card in skillCards. Sound and VFX for this type are played in ActivateTrap, so
    /// the re-block from DeactivateSkillsUseBlockTrap plays none.
    /// </summary>
    public void ActivateSkillsUseBlockTrap()
    {
        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].ActivateSkillBlock();
        }
    }

    public void ActivateEnemyHealthIncreaseTrap()
    {
        cellsManager.soundManager.PlaySFX(58);
        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 28);

        // Like the attack trap, every Enemy cell, open or not, gains trapPenaltyValue HP.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP + trapPenaltyValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }
    }

    public void ActivateSkillsManacostIncreaseTrap()
    {
        cellsManager.soundManager.PlaySFX(59);
        cellsManager.vfxManager.CreateCustomTrapVFX(this, 5);

        // refresh skills in hand
        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].SendToRestOtherSkills();
        }

        // Example: a card costing 2 with penalty 1 now shows "-3" in red.
        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].skillManacost = skillCards[i].skillManacost + trapPenaltyValue;
            skillCards[i].textCardMana.text = "-" + skillCards[i].skillManacost.ToString();
            skillCards[i].textCardMana.color = new Color32(255, 24, 0, 255);
        }

        // Runs after the costs are raised, so the not-enough-mana check sees the new values.
        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].ActivateNotEnoughManaUI();
        }
    }

    /// <summary>
    /// Only feedback; this file changes no game state for this trap type.
    /// </summary>
    public void ActivateEnemyAttackAssistTrap()
    {
        cellsManager.soundManager.PlaySFX(60);
        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 31);
    }

    public void ActivateAttackEnemyMissTrap()
    {
        cellsManager.soundManager.PlaySFX(61);
        cellsManager.vfxManager.CreateCustomTrapVFX(this, 7);
    }

    /// <summary>
    /// Flips the sign of the amount on every Health cell. For playerClassId 5, negative amounts
    /// become positive and show "+" in the light colour; for other classes, positive amounts become
    /// negative and show in red. Example: +5 becomes -5. The sign checks make a repeated call
    /// change nothing, and zero is never touched.
    /// </summary>
    public void ActivateSpoilHealthConsumablesTrap()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Health)
            {
                if (cellsManager.gameManager.playerClassId == 5)
                {
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount < 0)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount * -1;
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = "+" + cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.color = new Color32(251, 243, 217, 255);
                    }
                }
                else
                {
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount > 0)
                    {                
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount * -1;
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.color = new Color32(255, 24, 0, 255);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lowers both attack bounds and floors each at 1. Example: 3–5 with penalty 4 gives 1–1.
    /// Because of this floor, adding the penalty back would not recover the old values;
    /// DeactivateDecreasePlayerAttackTrap resets from gameManager instead.
    /// </summary>
    public void ActivateDecreasePlayerAttackTrap()
    {
        cellsManager.playerATKMin = cellsManager.playerATKMin - trapPenaltyValue;
        cellsManager.playerATKMax = cellsManager.playerATKMax - trapPenaltyValue;

        if (cellsManager.playerATKMin < 1)
        {
            cellsManager.playerATKMin = 1;
        }

        if (cellsManager.playerATKMax < 1)
        {
            cellsManager.playerATKMax = 1;
        }

        cellsManager.UpdateAdventureUI();
    }

    public void ActivateDamagePerSkillTrap()
    {
        cellsManager.soundManager.PlaySFX(64);
        cellsManager.vfxManager.CreateCustomTrapVFX(this, 6);
    }

    // DeActivate traps
    public void DeactivateDamagePerMoveTrap()
    {
        RemoveCellContentTrap();
    }

    public void DeactivateEnemyAttackIncreaseTrap()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                // Subtracts from whichever cells hold an Enemy at this moment. Results below 1 are
                // set to 0; for example, 1 minus 2 gives 0.
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK - trapPenaltyValue;

                if (cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK < 1)
                {
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = 0;
                }

                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }

        RemoveCellContentTrap();
    }

    public void DeactivateSkillsUseBlockTrap()
    {
        // Releases the block on every card, even if other block traps are still on the board.
        for (int j = 0; j < skillCards.Length; j++)
        {
            skillCards[j].ReleaseSkillBlock();
        }

        RemoveCellContentTrap();

        // RemoveCellContentTrap has already run, so the scan re-blocks all cards again for each
        // open skillsUseBlock trap left on the board.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap)
                {
                    if (cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.skillsUseBlock)
                    {
                        ActivateSkillsUseBlockTrap();
                    }
                }
            }
        }
    }

    public void DeactivateEnemyHealthIncreaseTrap()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP - trapPenaltyValue;

                // HP is floored at 1, not 0; for example, 3 minus 5 gives 1.
                if (cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP < 1)
                {
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = 1;
                }

                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }

        RemoveCellContentTrap();
    }   

    public void DeactivateSkillsManacostIncreaseTrap()
    {
        for (int i = 0; i < skillCards.Length; i++)
        {
            // Cost drops by the penalty and is floored at 0; the text is always rewritten, but its
            // colour returns to light only under the class rules below.
            skillCards[i].skillManacost = skillCards[i].skillManacost - trapPenaltyValue;

            if (skillCards[i].skillManacost < 0)
            {
                skillCards[i].skillManacost = 0;
            }
            skillCards[i].textCardMana.text = "-" + skillCards[i].skillManacost.ToString();

            if (skillCards[i].referenceSkill != null)
            {
                if (cellsManager.gameManager.playerClassId == 2)
                {
                    // For playerClassId 2, the light colour needs a cost at least 1 below the
                    // reference, or exactly 1. Example: reference 3 needs 2 or less; otherwise the
                    // text stays red.
                    if (skillCards[i].skillManacost <= skillCards[i].referenceSkill.skillManacost - 1 || skillCards[i].skillManacost == 1)
                    {
                        skillCards[i].textCardMana.color = new Color32(251, 243, 217, 255);
                    }
                }
                else if (cellsManager.gameManager.playerClassId == 3)
                {
                    // playerClassId 3 allows up to 1 above the reference cost; every other class
                    // needs at most the reference cost.
                    if (skillCards[i].skillManacost <= skillCards[i].referenceSkill.skillManacost + 1)
                    {
                        skillCards[i].textCardMana.color = new Color32(251, 243, 217, 255);
                    }
                }
                else
                {

                    if (skillCards[i].skillManacost <= skillCards[i].referenceSkill.skillManacost)
                    {
                        skillCards[i].textCardMana.color = new Color32(251, 243, 217, 255);
                    }
                }
            }

            RemoveCellContentTrap();            
        }
    }

    public void DeactivateEnemyAttackAssistTrap()
    {
        RemoveCellContentTrap();
    }

    public void DeactivateAttackEnemyMissTrap()
    {
        RemoveCellContentTrap();
    }

    public void DeactivateSpoilHealthConsumablesTrap()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Health)
            {
                // Mirror of the spoil flip. For class 5, positive amounts turn back to negative in
                // red; for others, negative amounts turn back to positive with "+".
                if (cellsManager.gameManager.playerClassId == 5)
                {
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount > 0)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount * -1;
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.color = new Color32(255, 24, 0, 255);
                    }
                }
                else
                {
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount < 0)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount * -1;
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = "+" + cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.color = new Color32(251, 243, 217, 255);
                    }
                }
            }
        }

        RemoveCellContentTrap();

        // Any other open spoil trap re-spoils the pickups just restored. The sign checks in
        // ActivateSpoilHealthConsumablesTrap keep a second such trap from flipping them back.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap)
                {
                    if (cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.spoilHealthConsumables)
                    {
                        ActivateSpoilHealthConsumablesTrap();
                    }
                }
            }
        }
    }

    public void DeactivateDecreasePlayerAttackTrap()
    {
        // Resets to gameManager's attack values instead of adding the penalty back. It then
        // rebuilds the stack: each open decreasePlayerAttack trap left on the board lowers the
        // attack again, and each open Fortune of type IncreasePlayerAttack raises it again.
        cellsManager.playerATKMin = cellsManager.gameManager.playerATKMin;
        cellsManager.playerATKMax = cellsManager.gameManager.playerATKMax;

        cellsManager.UpdateAdventureUI();
        RemoveCellContentTrap();

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap)
                {
                    if (cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.decreasePlayerAttack)
                    {
                        ActivateDecreasePlayerAttackTrap();
                    }
                }
            }
        }

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Fortune)
                {
                    if (cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>().fortuneType == CellContentFortune.Type.IncreasePlayerAttack)
                    {
                        cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>().IncreasePlayerAttack();
                    }       
                }
            }
        }        
    }

    public void DeactivateDamagePerSkillTrap()
    {
        RemoveCellContentTrap();
    }

    /// <summary>
    /// Shakes for 0.1 seconds (strength 0.05, vibrato 10, randomness 90, fading out), then moves to
    /// local origin over 1 second, so the trap ends centred in its parent whatever offset the shake
    /// left.
    /// </summary>
    public void PlayCardShakeAnimation()
    {
        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOShakePosition(0.1f, 0.05f, 10, 90, false, true));
        sequence.Append(transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1f));
    }
}
