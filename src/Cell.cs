/*
 * Runs one tile of a grid board: each cell holds one kind of content, picked by cellContentType,
 * with one child GameObject per kind, and tracks whether it is dimmed, blocked or open. A click
 * calls TryToOpenCell and then ActivateContent. Opening a cell first runs per-move effects for
 * every open cell in cellsManager.allCells (traps, fortunes, enemies, area effects). It then marks
 * the cell open, undims its neighbours, ticks skill cooldowns, and blocks neighbours if an awake
 * enemy was revealed. ActivateContent enables the matching child's collider and sorting order,
 * Update dissolves the cover sprite after opening, and ResetCell returns the cell to its closed,
 * dimmed, Empty state.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Cell : MonoBehaviour
{
    /// <summary>
    /// Shared hub for the whole board; every cross-cell scan goes through its allCells array, and
    /// it also supplies the sound, VFX, game manager and player HP/armor calls.
    /// </summary>
    [Header("Components")] public CellsManager cellsManager;

    /// <summary>
    /// Set by BlockCell when an awake enemy is revealed next to this cell; a blocked cell cannot be
    /// opened and is skipped by UndimCellsAround.
    /// </summary>
    [Header("Cell State")] public bool isBlocked = false;
    /// <summary>
    /// Set only in OpenCell and cleared only in ResetCell; the board-wide per-move scans look only
    /// at cells where this is true.
    /// </summary>
    public bool isOpen = false;

    /// <summary>
    /// The chosen value decides which Activate method runs; Key and QuestItem have no branch in
    /// ActivateContent, so activating them does nothing here.
    /// </summary>
    public enum contentType
    {
        Empty,
        Exit,
        Enemy,
        Key,
        QuestItem,
        Coins,
        Health,
        Mana,
        Gems,
        Event,
        Trap,
        Note,
        Shrine,
        Skill,
        AreaEffect,
        Action,
        Fortune
    }

    /// <summary>
    /// Changed back to Empty by TransformCellToEmpty, which ResetCell calls.
    /// </summary>
    [Header("Cell")] public contentType cellContentType = contentType.Empty;

    /// <summary>
    /// One child per content kind. ResetCell hides all of them, and each Activate method enables
    /// the matching collider; several children are also read for a script component
    /// (CellContentEnemy, CellContentTrap and others) that must be present.
    /// </summary>
    public GameObject cellContentExit;
    public GameObject cellContentEnemy;
    public GameObject cellContentKey;
    public GameObject cellContentQuestItem;
    public GameObject cellContentCoins;
    public GameObject cellContentHealth;
    public GameObject cellContentMana;
    public GameObject cellContentGems;
    public GameObject cellContentEvent;
    public GameObject cellContentTrap;
    public GameObject cellContentNote;
    public GameObject cellContentShrine;
    public GameObject cellContentSkill;
    public GameObject cellContentAreaEffect;
    public GameObject cellContentAction;
    public GameObject cellContentFortune;


    [Header("Floor Reveal")]
    [SerializeField]
    public TextMeshProUGUI textCurrentFloor;


    /// <summary>
    /// Cleared when the cell opens and when it resets.
    /// </summary>
    [Header("Floor Reveal Icon")] public SpriteRenderer spriteRendererRevealIcon;


    /// <summary>
    /// Neighbour cells used by undim, block and unblock; an empty array means opening this cell
    /// affects no neighbours.
    /// </summary>
    [Header("Cells Around")] public Cell[] cellsAround;

    /// <summary>
    /// Each card's cooldown moves by one step every time any cell opens, in the direction chosen by
    /// DecrementSkillsCooldowns.
    /// </summary>
    [Header("Skill Cards")]
    public InventoryItemSkill[] skillCards;

    public ClassSkill classSkillCard;


    /// <summary>
    /// Only its SpriteRenderer is toggled, by BlockCell, UnblockCell and ResetCell.
    /// </summary>
    [Header("Cell Blocked Sign")] public GameObject cellBlockedSign;

    /// <summary>
    /// Cover sprite; its tint, sorting order (30 or 40) and dissolve material value all reflect the
    /// cell's state.
    /// </summary>
    [Header("Cell Layers")] public GameObject cellTop;

    public GameObject cellBottom;

    public GameObject cellShadow;

    // Dim

    public bool isDimmed = true;


    // Dissolve

    public float cellTopDissolveProgress = 1f;
    /// <summary>
    /// Progress units removed per second in Update: at 1 the cover goes from 1 to 0 in about one
    /// second, and at 2 in about half a second.
    /// </summary>
    public float cellTopDissolveSpeed = 1f;


    // Cell Click

    private void OnMouseUpAsButton()
    {
        // Unity calls this only when the press and release happen on this collider; OpenCell
        // disables the collider, so an opened cell gets no further calls here.
        TryToOpenCell();
        // A dimmed or blocked cell stays closed, so its content is not activated.
        if (isOpen)
        {
            ActivateContent();
        }
    }

    /// <summary>
    /// The cell opens only when it is both undimmed and unblocked; in every other case it returns
    /// without changing anything.
    /// </summary>
    public void TryToOpenCell()
    {
        if (isDimmed)
        {
        }

        if (isBlocked)
        {
        }

        if (!isDimmed & !isBlocked)
        {
            OpenCell();
        }
    }

    /// <summary>
    /// The per-move scans run before isOpen is set, so this cell's own content is not counted on
    /// the move that reveals it; for example, a damage trap found here does not hit on the click
    /// that uncovers it.
    /// </summary>
    public void OpenCell()
    {
        cellsManager.soundManager.PlaySFX(22);
        TalkToTraps();
        TalkToFortunes();
        TalkToEnemies();
        TalkToAreaEffects();


        isDimmed = false;
        isOpen = true;
        // Turning off the cover's collider passes clicks to the content child, whose collider
        // ActivateContent enables.
        GetComponent<BoxCollider2D>().enabled = false;

        // Neighbours are undimmed before any blocking, so a neighbour next to an awake enemy ends
        // up undimmed but blocked, with the dark tint from BlockCell.
        UndimCellsAround();
        DecrementSkillsCooldowns();

        // An awake enemy blocks every unopened neighbour; a sleeping enemy plays its sleep effect
        // instead and blocks nothing.
        if (cellContentType == contentType.Enemy && !cellContentEnemy.GetComponent<CellContentEnemy>().isSleeping)
        {
            BlockCellsAround();
        }
        if (cellContentType == contentType.Enemy && cellContentEnemy.GetComponent<CellContentEnemy>().isSleeping)
        {
            cellContentEnemy.GetComponent<CellContentEnemy>().VFXSleep.Play();
        }

        // With isOpen now true, AnimateCell drops the cover to sorting order 30 and Update starts
        // the dissolve.
        AnimateCell();
        HideShadow();

        spriteRendererRevealIcon.sprite = null;
    }

    /// <summary>
    /// Blocked neighbours are skipped so they keep their dark tint; each undimmed neighbour turns
    /// white and, if it is still closed, is raised to sorting order 40 by AnimateCell.
    /// </summary>
    public void UndimCellsAround()
    {
        for (int i = 0; i < cellsAround.Length; i++)
        {
            if (!cellsAround[i].isBlocked)
            {
                cellsAround[i].isDimmed = false;
                cellsAround[i].cellTop.GetComponent<SpriteRenderer>().color = Color.white;
                cellsAround[i].AnimateCell();
            }
        }
    }

    public void DimCell()
    {
        isDimmed = true;
        // Same dark gray tint that BlockCell uses, so dimmed and blocked covers look alike and are
        // told apart only by the blocked sign.
        cellTop.GetComponent<SpriteRenderer>().color = new Color32(62, 60, 60, 255);
        AnimateCell();
    }

    /// <summary>
    /// Open neighbours are skipped; closed ones are blocked whether or not they are dimmed.
    /// </summary>
    public void BlockCellsAround()
    {
        for (int i = 0; i < cellsAround.Length; i++)
        {
            if (!cellsAround[i].isOpen)
            {
                cellsAround[i].BlockCell();
            }
        }
    }


    public void BlockCell()
    {
        // AnimateCell then lowers the cover to order 30, because blocked cells cannot be opened.
        isBlocked = true;
        cellBlockedSign.GetComponent<SpriteRenderer>().enabled = true;
        cellTop.GetComponent<SpriteRenderer>().color = new Color32(62, 60, 60, 255);
        AnimateCell();
    }

    /// <summary>
    /// Like BlockCellsAround, this leaves open neighbours alone and unblocks every closed one.
    /// </summary>
    public void UnblockCellsAround()
    {
        for (int i = 0; i < cellsAround.Length; i++)
        {
            if (!cellsAround[i].isOpen)
            {
                cellsAround[i].UnblockCell();
            }
        }
    }

    public void UnblockCell()
    {
        isBlocked = false;
        cellBlockedSign.GetComponent<SpriteRenderer>().enabled = false;
        // Sets a white tint without checking isDimmed.
        cellTop.GetComponent<SpriteRenderer>().color = Color.white;
        AnimateCell();
    }

    /// <summary>
    /// Changes only the type value; the child content objects and their colliders are left as they
    /// are.
    /// </summary>
    public void TransformCellToEmpty()
    {
        cellContentType = contentType.Empty;
    }

    /// <summary>
    /// Clears the flags, hides all content, turns off the content colliders and puts their sorting
    /// back to 0, resets the cover and its dissolve, removes spawned particle systems and finally
    /// dims the cell.
    /// </summary>
    public void ResetCell()
    {
        isDimmed = true;
        isBlocked = false;
        isOpen = false;

        TransformCellToEmpty();

        // Restores the collider that OpenCell disabled, so the cell can be clicked again.
        GetComponent<BoxCollider2D>().enabled = true;

        cellContentExit.SetActive(false);
        cellContentEnemy.SetActive(false);
        cellContentKey.SetActive(false);
        cellContentQuestItem.SetActive(false);
        cellContentCoins.SetActive(false);
        cellContentHealth.SetActive(false);
        cellContentMana.SetActive(false);
        cellContentGems.SetActive(false);
        cellContentEvent.SetActive(false);
        cellContentTrap.SetActive(false);
        cellContentNote.SetActive(false);
        cellContentShrine.SetActive(false);
        cellContentSkill.SetActive(false);
        cellContentAreaEffect.SetActive(false);
        cellContentAction.SetActive(false);
        cellContentFortune.SetActive(false);

        cellBlockedSign.GetComponent<SpriteRenderer>().enabled = false;

        cellTop.GetComponent<SpriteRenderer>().enabled = true;

        cellContentExit.GetComponent<BoxCollider2D>().enabled = false;
        cellContentEnemy.GetComponent<BoxCollider2D>().enabled = false;
        cellContentCoins.GetComponent<BoxCollider2D>().enabled = false;
        cellContentHealth.GetComponent<BoxCollider2D>().enabled = false;
        cellContentMana.GetComponent<BoxCollider2D>().enabled = false;
        cellContentGems.GetComponent<BoxCollider2D>().enabled = false;
        cellContentEvent.GetComponent<BoxCollider2D>().enabled = false;
        cellContentTrap.GetComponent<BoxCollider2D>().enabled = false;
        cellContentNote.GetComponent<BoxCollider2D>().enabled = false;
        cellContentShrine.GetComponent<BoxCollider2D>().enabled = false;
        cellContentSkill.GetComponent<BoxCollider2D>().enabled = false;
        cellContentAreaEffect.GetComponent<BoxCollider2D>().enabled = false;
        cellContentAction.GetComponent<BoxCollider2D>().enabled = false;
        cellContentFortune.GetComponent<BoxCollider2D>().enabled = false;


        // Order 0 undoes the 25 set by the Activate methods.
        cellContentExit.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentEnemy.GetComponent<CellContentEnemy>().enemySpriteRenderer.sortingOrder = 0;
        cellContentCoins.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentHealth.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentMana.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentGems.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentEvent.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentTrap.GetComponent<CellContentTrap>().trapSpriteRenderer.sortingOrder = 0;
        cellContentNote.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentShrine.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentSkill.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentAreaEffect.GetComponent<CellContentAreaEffect>().spriteRendererCardArea.sortingOrder = 0;
        cellContentAction.GetComponent<CellContentAction>().spriteRendererCardAction.sortingOrder = 0;
        cellContentFortune.GetComponent<CellContentFortune>().spriteRendererCardFortune.sortingOrder = 0;

        // Order 30 is the value AnimateCell gives any cell that cannot be opened.
        cellTop.GetComponent<SpriteRenderer>().sortingOrder = 30;
        // The shader value and the field are both set back to 1, so Update's next dissolve starts
        // from a fully covered cell.
        cellTop.GetComponent<SpriteRenderer>().material.SetFloat("_Progress", 1f);
        cellTopDissolveProgress = 1f;

        AnimateCell();

        ResetCurrentFloorText();

        spriteRendererRevealIcon.sprite = null;
        
        cellContentEnemy.GetComponent<CellContentEnemy>().enemyKeyIcon.SetActive(false);
        
        // A trap or fortune has a particle system only after it has created one, hence the null
        // checks before destroying.
        if(cellContentTrap.GetComponent<CellContentTrap>().currentParticleSystem != null){
            Destroy(cellContentTrap.GetComponent<CellContentTrap>().currentParticleSystem.gameObject);
        }
        if(cellContentFortune.GetComponent<CellContentFortune>().currentParticleSystem != null){
            Destroy(cellContentFortune.GetComponent<CellContentFortune>().currentParticleSystem.gameObject);
        }
        
        cellContentEnemy.GetComponent<CellContentEnemy>().VFXSleep.Stop();
        cellContentEnemy.GetComponent<CellContentEnemy>().VFXBoss.Stop();


        // Warlock
        if(cellContentEnemy.GetComponent<CellContentEnemy>().isMarkedByWarlock){
            // Stops and clears vfxManager slot 11 when this cell's enemy carries the mark;
            // StopEmittingAndClear also removes particles already alive.
            cellsManager.vfxManager.customParticleSystems[11].Stop(true,ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        // DimCell runs last so the dark tint and AnimateCell's order 30 match the reset flags.
        DimCell();
    }

    /// <summary>
    /// If any open cell holds a Debuff area effect of subtype SpellCooldownReverse, every skill
    /// card's cooldown goes up instead of down; the class skill card always goes down.
    /// </summary>
    public void DecrementSkillsCooldowns()
    {
        bool isReversed = false;
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == contentType.AreaEffect &&
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType ==
                CellContentAreaEffect.Type.Debuff &&
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype ==
                CellContentAreaEffect.Subtype.SpellCooldownReverse)
            {
                isReversed = true;
            }
        }


        // Example: with one such debuff open, a card at cooldown 2 moves to 3 on this opening
        // instead of 1.
        for (int i = 0; i < skillCards.Length; i++)
        {
            if(!isReversed){skillCards[i].DecrementCooldown();}
            if(isReversed){skillCards[i].IncrementCooldown();}
        }

        classSkillCard.DecrementCooldown();
    }

    /// <summary>
    /// Every open damagePerMove trap applies its damage once for each cell opened anywhere on the
    /// board.
    /// </summary>
    public void TalkToTraps()
    {
        for (int j = 0; j < cellsManager.allCells.Length; j++)
        {
            if (cellsManager.allCells[j].isOpen &&
                cellsManager.allCells[j].cellContentType == contentType.Trap &&
                cellsManager.allCells[j].cellContentTrap.GetComponent<CellContentTrap>().trapType ==
                CellContentTrap.Type.damagePerMove)
            {
                cellsManager.allCells[j].cellContentTrap.GetComponent<CellContentTrap>().ApplyDamagePerMove();
            }
        }
    }

    /// <summary>
    /// Each open HealingPerMove or CoinsPerMove fortune applies its effect once per opening; other
    /// fortune types are ignored here.
    /// </summary>
    public void TalkToFortunes()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == contentType.Fortune &&
                cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>().fortuneType ==
                CellContentFortune.Type.HealingPerMove)
            {
                cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>()
                    .ApplyHealingPerMove();
            }
            else if (cellsManager.allCells[i].isOpen &&
                     cellsManager.allCells[i].cellContentType == contentType.Fortune &&
                     cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>().fortuneType ==
                     CellContentFortune.Type.CoinsPerMove)
            {
                cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>()
                    .ApplyCoinsPerMove();
            }
        }
    }

    /// <summary>
    /// The three checks are independent, so one open area effect can both tick its counter and give
    /// its buff in the same pass.
    /// </summary>
    public void TalkToAreaEffects()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // The counter ticks only while it is above 0.
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == contentType.AreaEffect &&
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>()
                    .counterValueCurrent > 0)
            {
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().Count();
            }

            // An open Experience buff adds its effectValue as experience on every opening and
            // refreshes the adventure UI.
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == contentType.AreaEffect &&
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType ==
                CellContentAreaEffect.Type.Buff &&
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype ==
                CellContentAreaEffect.Subtype.Experience)
            {
                cellsManager.gameManager.IncrementExp(cellsManager.allCells[i].cellContentAreaEffect
                    .GetComponent<CellContentAreaEffect>().effectValue);
                cellsManager.UpdateAdventureUI();
            }

            // Armor is taken only while the player still has some above 0.
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == contentType.AreaEffect &&
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType ==
                CellContentAreaEffect.Type.Debuff &&
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype ==
                CellContentAreaEffect.Subtype.LoseArmor && cellsManager.playerArmorCurrent > 0)
            {
                cellsManager.DecrementPlayerArmor(cellsManager.allCells[i].cellContentAreaEffect
                    .GetComponent<CellContentAreaEffect>().effectValue);
            }
        }
    }

    /// <summary>
    /// Prepared enemies on open cells gain preparedValue HP on every opening.
    /// </summary>
    public void TalkToEnemies()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == contentType.Enemy &&
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isPrepared)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP +=
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().preparedValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }
        
        // Warlock
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // Each marked enemy loses 3 HP and heals the player by the smaller of 3 and its
            // current HP; for example, an enemy at 5 HP heals 3 and drops to 2.
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == contentType.Enemy &&
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isMarkedByWarlock)
            {
                if(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP >= 3){
                    cellsManager.RestorePlayerHP(3, 48,92,1);
                } else {
                    cellsManager.RestorePlayerHP(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP, 48,92,1);
                }

                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP -= 3;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().Win();
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().PlayEnemyShakeAnimation();
                
                // The effect spawns at a random offset of up to 0.5 units on x and y around the
                // cell, so repeated hits do not stack in one spot.
                cellsManager.vfxManager.PlayOneShotVFX(cellsManager.allCells[i].transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0), 39);
            }
        }

    }


    /// <summary>
    /// Runs the Activate method matching cellContentType; none of the shown Activate methods change
    /// the type, so at most one branch runs.
    /// </summary>
    public void ActivateContent()
    {
        if (cellContentType == contentType.Empty)
        {
            ActivateEmptyCell();
        }

        if (cellContentType == contentType.Exit)
        {
            ActivateExitCell();
        }

        if (cellContentType == contentType.Enemy)
        {
            ActivateEnemyCell();
        }

        if (cellContentType == contentType.Coins)
        {
            ActivateCoinsCell();
        }

        if (cellContentType == contentType.Health)
        {
            ActivateHealthCell();
        }

        if (cellContentType == contentType.Mana)
        {
            ActivateManaCell();
        }

        if (cellContentType == contentType.Gems)
        {
            ActivateGemsCell();
        }

        if (cellContentType == contentType.Event)
        {
            ActivateEventCell();
        }

        if (cellContentType == contentType.Trap)
        {
            ActivateTrapCell();
        }

        if (cellContentType == contentType.Note)
        {
            ActivateNoteCell();
        }

        if (cellContentType == contentType.Shrine)
        {
            ActivateShrineCell();
        }

        if (cellContentType == contentType.Skill)
        {
            ActivateSkillCell();
        }

        if (cellContentType == contentType.AreaEffect)
        {
            ActivateAreaEffectCell();
        }

        if (cellContentType == contentType.Action)
        {
            ActivateActionCell();
        }

        if (cellContentType == contentType.Fortune)
        {
            ActivateFortuneCell();
        }
    }

    public void ActivateEmptyCell()
    {
    }

    /// <summary>
    /// Lets the content child take clicks and raises its sorting order from 0 to 25, still below
    /// the cover's 30; the other simple Activate methods follow this same pattern.
    /// </summary>
    public void ActivateCoinsCell()
    {
        cellContentCoins.GetComponent<BoxCollider2D>().enabled = true;
        cellContentCoins.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    /// <summary>
    /// Plays the reveal sound, adds the boss sound and effect for bosses, enables the enemy's
    /// collider and sorting, then runs the Leader and Defender abilities.
    /// </summary>
    public void ActivateEnemyCell()
    {
        cellsManager.soundManager.PlaySFX(23);

        if (cellContentEnemy.GetComponent<CellContentEnemy>().isBoss)
        {
            cellsManager.soundManager.PlaySFX(52);
            cellContentEnemy.GetComponent<CellContentEnemy>().VFXBoss.Play();
            // The boss effect is started and then moved onto this cell's position.
            cellContentEnemy.GetComponent<CellContentEnemy>().VFXBoss.transform.position = this.transform.position;
        }
        
        cellContentEnemy.GetComponent<BoxCollider2D>().enabled = true;
        cellContentEnemy.GetComponent<CellContentEnemy>().enemySpriteRenderer.sortingOrder = 25;
        
        // Leader
        cellContentEnemy.GetComponent<CellContentEnemy>().activateLeaderAbility();
        
        // Defender
        cellContentEnemy.GetComponent<CellContentEnemy>().activateDefenderAbility();

        // Detective
        if (cellContentEnemy.GetComponent<CellContentEnemy>().isBoss||cellContentEnemy.GetComponent<CellContentEnemy>().hasKey)
        {
            // When a boss or key-holding enemy is revealed, every open KeyIsVisible fortune on the
            // board calls ShowKey.
            for (int j = 0; j < cellsManager.allCells.Length; j++)
            {
                if (cellsManager.allCells[j].isOpen &&
                    cellsManager.allCells[j].cellContentType == contentType.Fortune &&
                    cellsManager.allCells[j].cellContentFortune.GetComponent<CellContentFortune>().fortuneType ==
                    CellContentFortune.Type.KeyIsVisible)
                {
                    cellsManager.allCells[j].cellContentFortune.GetComponent<CellContentFortune>()
                        .ShowKey();
                }
            }
        }
    }

    public void ActivateExitCell()
    {
        cellContentExit.GetComponent<BoxCollider2D>().enabled = true;
        cellContentExit.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateHealthCell()
    {
        cellContentHealth.GetComponent<BoxCollider2D>().enabled = true;
        cellContentHealth.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateManaCell()
    {
        cellContentMana.GetComponent<BoxCollider2D>().enabled = true;
        cellContentMana.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateGemsCell()
    {
        cellContentGems.GetComponent<BoxCollider2D>().enabled = true;
        cellContentGems.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateEventCell()
    {
        cellContentEvent.GetComponent<BoxCollider2D>().enabled = true;
        cellContentEvent.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    /// <summary>
    /// Besides the usual collider and sorting change, the trap's own effect starts at once through
    /// ActivateTrap.
    /// </summary>
    public void ActivateTrapCell()
    {
        cellContentTrap.GetComponent<BoxCollider2D>().enabled = true;
        cellContentTrap.GetComponent<CellContentTrap>().trapSpriteRenderer.sortingOrder = 25;

        cellContentTrap.GetComponent<CellContentTrap>().ActivateTrap();
    }

    public void ActivateNoteCell()
    {
        cellContentNote.GetComponent<BoxCollider2D>().enabled = true;
        cellContentNote.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateShrineCell()
    {
        cellContentShrine.GetComponent<BoxCollider2D>().enabled = true;
        cellContentShrine.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateSkillCell()
    {
        cellContentSkill.GetComponent<BoxCollider2D>().enabled = true;
        cellContentSkill.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    /// <summary>
    /// The area effect starts at once through ActivateAreaEffect; from then on TalkToAreaEffects
    /// and DecrementSkillsCooldowns see it on each opening.
    /// </summary>
    public void ActivateAreaEffectCell()
    {
        cellContentAreaEffect.GetComponent<BoxCollider2D>().enabled = true;
        cellContentAreaEffect.GetComponent<CellContentAreaEffect>().spriteRendererCardArea.sortingOrder = 25;
        cellContentAreaEffect.GetComponent<CellContentAreaEffect>().ActivateAreaEffect();
    }

    public void ActivateActionCell()
    {
        cellContentAction.GetComponent<BoxCollider2D>().enabled = true;
        cellContentAction.GetComponent<CellContentAction>().spriteRendererCardAction.sortingOrder = 25;
    }

    /// <summary>
    /// The fortune starts at once through ActivateFortune; its per-move types then act through
    /// TalkToFortunes.
    /// </summary>
    public void ActivateFortuneCell()
    {
        cellContentFortune.GetComponent<BoxCollider2D>().enabled = true;
        cellContentFortune.GetComponent<CellContentFortune>().spriteRendererCardFortune.sortingOrder = 25;
        cellContentFortune.GetComponent<CellContentFortune>().ActivateFortune();
    }

    /// <summary>
    /// Only cells that can be opened right now (undimmed, unblocked, closed) get order 40; the else
    /// condition is the exact opposite, so every other cell gets 30.
    /// </summary>
    public void AnimateCell()
    {
        if (!isDimmed && !isBlocked && !isOpen)
        {
            cellTop.GetComponent<SpriteRenderer>().sortingOrder = 40;
        }
        else if (isDimmed || isBlocked || isOpen)
        {
            cellTop.GetComponent<SpriteRenderer>().sortingOrder = 30;
        }
    }


    void Update()
    {
        // The dissolve runs only on open, undimmed, unblocked cells; at speed 1 and 60 frames per
        // second it drops by about 0.017 a frame and stops once the value reaches 0 or slightly
        // below.
        if (!isDimmed && !isBlocked && isOpen && cellTopDissolveProgress > 0)
        {
            cellTopDissolveProgress -= cellTopDissolveSpeed * Time.deltaTime;
            cellTop.GetComponent<SpriteRenderer>().material.SetFloat("_Progress", cellTopDissolveProgress);
        }
    }

    /// <summary>
    /// OpenCell calls this after opening.
    /// </summary>
    public void HideShadow()
    {
        cellShadow.SetActive(false);
    }

    public void ShowShadow()
    {
        // Only Empty cells get their shadow back.
        if (cellContentType == contentType.Empty)
        {
            cellShadow.SetActive(true);
        }
    }




    /// <summary>
    /// ResetCell calls this so the floor text is blank after a reset.
    /// </summary>
    public void ResetCurrentFloorText()
    {
        textCurrentFloor.text = string.Empty;
    }
}
