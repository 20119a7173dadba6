/*
 * Runs an action card placed in a board cell: holding the mouse on it shows a tooltip, and a short
 * click dispatches on actionType to one of fifteen effect methods. Most effects follow the same
 * order: reset the cursor, play a VFX and sound, disable the collider, empty parentCell,
 * deactivate this object, then apply the effect through cellsManager. cellsManager holds the
 * cells, the skill cards and the VFX, sound, cursor and task managers. Random-target effects first
 * collect matching open cells or filled skill slots into a fixed-size buffer, then pick one with
 * UnityEngine.Random.Range. A few effects check a condition before using up the card; when it
 * fails they show a localized message, shake the card and leave it in place.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Assets.SimpleLocalization;

public class CellContentAction : MonoBehaviour
{
	/// <summary>
	/// Kinds of effect the card can apply; TryToActivateAction compares actionType against each
	/// member. The members are in the same order as CellContentActionScriptableObject.Type.
	/// </summary>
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

    /// <summary>
    /// actionHeader and actionDescription are the tooltip title and body passed to
    /// cellsManager.ShowTooltip while the card is held.
    /// </summary>
    [Header("Values: picked from reference action.")]

    public string actionHeader;

    [Multiline]
    public string actionDescription;

    /// <summary>
    /// Main strength of the effect, depending on actionType: armor added, damage dealt, HP
    /// restored, experience granted, or the multiplier applied to open health, mana, coin and gem
    /// cells.
    /// </summary>
    public int powerValue;

    /// <summary>
    /// Second strength, used only as the MP restored by ActionReloadCurrentFloor and
    /// ActionRandomSpellDiscard.
    /// </summary>
    public int powerValueExtra;

    public Type actionType;

    public Sprite actionSprite;

    [Header("References: set up in inspector.")]

	public CellsManager cellsManager;

    /// <summary>
    /// Cell this card sits in; each action that uses up the card calls TransformCellToEmpty on it
    /// before the card deactivates itself.
    /// </summary>
    public Cell parentCell;

	public SpriteRenderer spriteRendererCardAction;

    /// <summary>
    /// Closes the tooltip on any mouse release, including the end of a long hold that never reaches
    /// TryToActivateAction.
    /// </summary>
    void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    /// <summary>
    /// Unity calls this every frame while the button stays held after pressing on the collider, so
    /// the tooltip is shown again at the card's position for as long as the press lasts.
    /// </summary>
    void OnMouseDrag()
    {
        cellsManager.ShowTooltip( actionHeader, actionDescription, this.transform.position );
    }

    /// <summary>
    /// Unity calls this only when press and release land on the same collider. A
    /// cellsManager.dragTime above 0.3 counts as reading the tooltip rather than clicking: dragTime
    /// 0.5 hides the tooltip and returns, while 0.1 hides it and activates the card.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if( cellsManager.dragTime > 0.3f )
        {
            cellsManager.HideTooltip();

            return;
        }

        cellsManager.HideTooltip();

        TryToActivateAction();
    }

    /// <summary>
    /// actionType holds one value, so at most one branch below runs; a value outside the enum
    /// members does nothing.
    /// </summary>
    public void TryToActivateAction()
    {
        if( actionType == Type.GenerateNextFloor )
        {
            ActionGenerateNextFloor();
        }
                
        if( actionType == Type.IncreasePlayerArmor )
        {
            ActionIncreasePlayerArmor();
        }

        if( actionType == Type.DealRandomDamage )
        {
            ActionDealRandomDamage();
        }

        if( actionType == Type.ReloadCurrentFloor )
        {
            ActionReloadCurrentFloor();
        }
        
        if( actionType == Type.UnlockExitCard )
        {
            ActionUnlockExitCard();
        }

        if( actionType == Type.RandomSpellFree )
        {
            ActionRandomSpellFree();
        }

        if( actionType == Type.RandomTrapDisarm )
        {
            ActionRandomTrapDisarm();
        }

        if( actionType == Type.RandomSpellCooldown )
        {
            ActionRandomSpellCooldown();
        }

        if( actionType == Type.IncreasePlayerExperience )
        {
            ActionIncreasePlayerExperience();
        }

        if( actionType == Type.RandomEnemySilence )
        {
            ActionRandomEnemySilence();
        }

        if( actionType == Type.RandomSpellDiscard )
        {
            ActionRandomSpellDiscard();
        }

        if( actionType == Type.DealAOEDamage )
        {
            ActionDealAOEDamage();
        }

        if( actionType == Type.IncreaseHealthPotions )
        {
            ActionIncreaseHealthPotions();
        }

        if( actionType == Type.IncreaseManaPotions )
        {
            ActionIncreaseManaPotions();
        }

        if( actionType == Type.IncreaseGemsCoins )
        {
            ActionIncreaseGemsCoins();
        }
    }

    /// <summary>
    /// The card is emptied and hidden before the new field is built, and the adventure UI is
    /// refreshed afterwards so it matches the new floor.
    /// </summary>
    public void ActionGenerateNextFloor()
    {
        this.cellsManager.cursorManager.ResetCursor();

        // The VFX plays at a fixed world point rather than at the card, as in
        // ActionReloadCurrentFloor and ActionDealAOEDamage.
        cellsManager.vfxManager.PlayOneShotVFX( new Vector3( 0.0f, -4.25f, 0.0f ), 55 );
        cellsManager.soundManager.PlaySFX( 95 );

        // Disabling the collider stops the card from taking further mouse events once it has been
        // used.
        this.GetComponent<BoxCollider2D>().enabled = false;
        
        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );

        cellsManager.GenerateNextLevelCellsField();

        cellsManager.UpdateAdventureUI();
    }

    public void ActionIncreasePlayerArmor()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 56 );
        cellsManager.soundManager.PlaySFX( 96 );

        this.GetComponent<BoxCollider2D>().enabled = false;
        
        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );

        // The armor increase is applied only after the card is removed, with powerValue as the
        // amount.
        cellsManager.IncrementPlayerArmor( powerValue );
    }

    public void ActionDealRandomDamage()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 57 );
        cellsManager.soundManager.PlaySFX( 97 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );

        // Collect the indexes of open enemy cells into a ten-slot buffer; closed cells are
        // skipped.
        int randomAliveEnemyIndexCounter = 0;
        int[] randomAliveEnemiesIndexes = new int[ 10 ];
        for( int i = 0; i < cellsManager.allCells.Length; i++ )
        {
            if( cellsManager.allCells[ i ].isOpen && cellsManager.allCells[ i ].cellContentType == Cell.contentType.Enemy )
            {
                randomAliveEnemiesIndexes[ randomAliveEnemyIndexCounter ] = i;

                randomAliveEnemyIndexCounter += 1;
            }
        }

        // With no open enemy the card is still used up and no damage is dealt. The int overload of
        // Random.Range excludes its upper bound: with enemies at cells 2, 7 and 9 the counter is
        // 3, so the pick is 0, 1 or 2 and maps to one of those cells.
        if( randomAliveEnemyIndexCounter > 0 )
        {
            int randomAliveEnemyIndex = UnityEngine.Random.Range( 0, randomAliveEnemyIndexCounter );

            // DealPureDamage receives powerValue unchanged.
            cellsManager.allCells[ randomAliveEnemiesIndexes[ randomAliveEnemyIndex ] ].cellContentEnemy.GetComponent<CellContentEnemy>().DealPureDamage( powerValue );

            cellsManager.vfxManager.PlayOneShotVFX( cellsManager.allCells[ randomAliveEnemiesIndexes[ randomAliveEnemyIndex ] ].transform.position, 58 );

            // By DOTween's argument order for DOShakePosition, the first value is the duration and
            // the second the strength, so shakeRange (1) sets the length and shakeDuration (0.1)
            // the strength.
            float shakeRange = 1f; 
            float shakeDuration = 0.1f;
            int shakeVibrato = 10;
            float shakeRandomness = 90;

            // The sequence runs in order: shake the camera, then move it to local (0, 0, -10) over
            // one second, so it settles at that fixed position after the shake.
            Sequence mySequence = DOTween.Sequence();
            
            mySequence
            .Append( Camera.main.DOShakePosition( shakeRange, shakeDuration, shakeVibrato, shakeRandomness, true ) )
            .Append( Camera.main.transform.DOLocalMove( new Vector3( 0.0f, 0.0f, -10.0f ), 1.0f ) );
        }
    }

    /// <summary>
    /// The card is removed first, then HP is restored by powerValue and MP by powerValueExtra, and
    /// ResetCellsField resets the current floor.
    /// </summary>
    public void ActionReloadCurrentFloor()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( new Vector3( 0.0f, -4.25f, 0.0f ), 59 );
        cellsManager.soundManager.PlaySFX( 98 );

        this.GetComponent<BoxCollider2D>().enabled = false;
        
        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );

        // Only the first argument varies; the other three are fixed.
        cellsManager.RestorePlayerHP( powerValue, 3, 28, 0 );
        cellsManager.RestorePlayerMP( powerValueExtra );
        cellsManager.ResetCellsField();
    }

    /// <summary>
    /// Scans every cell for exit content. An open exit is unlocked and uses up this card; a closed
    /// exit instead shows the localized message, plays sound 32 and shakes the card, leaving it
    /// usable. If no cell holds an exit, nothing happens. The loop does not stop after a match, so
    /// each exit cell on the board gets its own branch.
    /// </summary>
    public void ActionUnlockExitCard()
    {
        for( int i = 0; i < cellsManager.allCells.Length; i++ )
        {
            if( cellsManager.allCells[ i ].isOpen && cellsManager.allCells[ i ].cellContentType == Cell.contentType.Exit )
            {
                cellsManager.soundManager.PlaySFX( 33 );

                this.cellsManager.cursorManager.ResetCursor();

                cellsManager.allCells[ i ].cellContentExit.GetComponent<CellContentExit>().Unlock();
                
                cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 53 );

                parentCell.TransformCellToEmpty();
                
                this.GetComponent<BoxCollider2D>().enabled = false;

                this.gameObject.SetActive( false );
            }
            else if( !cellsManager.allCells[ i ].isOpen && cellsManager.allCells[ i ].cellContentType == Cell.contentType.Exit )
            {
                // The text appears 0.5 units above the card.
                cellsManager.ShowCombatText( LocalizationManager.Localize("combat_text_key"), this.transform.position + new Vector3( 0.0f, 0.5f, 0.0f ), new Color32(251, 243, 217, 255) );

                cellsManager.soundManager.PlaySFX( 32 );

                PlayCardShakeAnimation();
            }
        }
    }

    /// <summary>
    /// The card is used up even when no skill slot is filled; in that case nothing else happens.
    /// </summary>
    public void ActionRandomSpellFree()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 60 );
        cellsManager.soundManager.PlaySFX( 99 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );

        
        // Gather skill cards whose referenceSkill is set into a three-slot pool.
        int randomOneSkillCounter = 0;
        InventoryItemSkill[] randomOneSkillPools = new InventoryItemSkill[ 3 ];
        for( int i = 0; i < cellsManager.allSkillCards.Length; i++ )
        {
            if( cellsManager.allSkillCards[ i ].referenceSkill != null )
            {
                randomOneSkillPools[ randomOneSkillCounter ] = cellsManager.allSkillCards[ i ];

                randomOneSkillCounter += 1;
            }
        }

        if( randomOneSkillCounter > 0 )
        {
            int randomOneSkillIndex = UnityEngine.Random.Range( 0, randomOneSkillCounter );

            // The chosen card's mana cost becomes zero, its label reads "-0" and isNextCastFree is
            // set on it.
            randomOneSkillPools[ randomOneSkillIndex ].skillManacost = 0;
            randomOneSkillPools[ randomOneSkillIndex ].textCardMana.text = "-0";
            randomOneSkillPools[ randomOneSkillIndex ].textCardMana.color = new Color32(251, 243, 217, 255);
            randomOneSkillPools[ randomOneSkillIndex ].isNextCastFree = true;

            cellsManager.vfxManager.PlayOneShotVFX( randomOneSkillPools[ randomOneSkillIndex ].transform.position, 61 );

            // SendToRestOtherSkills is called on every skill card, not just the chosen one.
            for( int i = 0; i < cellsManager.allSkillCards.Length; i++ )
            {
                cellsManager.allSkillCards[ i ].SendToRestOtherSkills();
            }
        }
    }

    /// <summary>
    /// Works like ActionDealRandomDamage, but over open trap cells with a four-slot buffer; the
    /// card is used up even if no trap is found.
    /// </summary>
    public void ActionRandomTrapDisarm()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.soundManager.PlaySFX( 121 );

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 62 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );

        int randomAliveTrapIndexCounter = 0;
        int[] randomAliveTrapsIndexes = new int[ 4 ];
        for( int i = 0; i < cellsManager.allCells.Length; i++ )
        {
            if( cellsManager.allCells[ i ].isOpen && cellsManager.allCells[ i ].cellContentType == Cell.contentType.Trap )
            {
                randomAliveTrapsIndexes[ randomAliveTrapIndexCounter ] = i;

                randomAliveTrapIndexCounter += 1;
            }
        }

        if( randomAliveTrapIndexCounter > 0 )
        {
            int randomAliveTrapIndex = UnityEngine.Random.Range( 0, randomAliveTrapIndexCounter );

            cellsManager.allCells[ randomAliveTrapsIndexes[ randomAliveTrapIndex ] ].cellContentTrap.GetComponent<CellContentTrap>().DeactivateTrap();

            cellsManager.soundManager.PlaySFX( 34 );

            cellsManager.vfxManager.PlayOneShotVFX( cellsManager.allCells[ randomAliveTrapsIndexes[ randomAliveTrapIndex ] ].transform.position, 13 );

            // Only a successful disarm advances these three task ids, each by one.
            cellsManager.tasksManager.IncrementTaskProgress( 29, 1 );
            cellsManager.tasksManager.IncrementTaskProgress( 30, 1 );
            cellsManager.tasksManager.IncrementTaskProgress( 31, 1 );
        }
    }

    /// <summary>
    /// An eligible skill must be set, have skillCooldownCurrent above zero and not be blocked, so a
    /// skill already at zero or blocked is never chosen. With none eligible, the card is still used
    /// up.
    /// </summary>
    public void ActionRandomSpellCooldown()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 63 );

        cellsManager.soundManager.PlaySFX( 100 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );
        
        int randomOneSkillCounter = 0;
        InventoryItemSkill[] randomOneSkillPools = new InventoryItemSkill[ 3 ];
        for( int i = 0; i < cellsManager.allSkillCards.Length; i++ )
        {
            if( cellsManager.allSkillCards[ i ].referenceSkill != null && cellsManager.allSkillCards[ i ].skillCooldownCurrent > 0 && !cellsManager.allSkillCards[ i ].isBlocked )
            {
                randomOneSkillPools[ randomOneSkillCounter ] = cellsManager.allSkillCards[ i ];

                randomOneSkillCounter += 1;
            }
        }

        if( randomOneSkillCounter > 0 )
        {
            int randomOneSkillIndex = UnityEngine.Random.Range( 0, randomOneSkillCounter );
            
            randomOneSkillPools[ randomOneSkillIndex ].ResetCooldown();

            cellsManager.vfxManager.PlayOneShotVFX( randomOneSkillPools[ randomOneSkillIndex ].transform.position, 64 );
        }
    }

    /// <summary>
    /// Adds powerValue both to the game manager's experience and, after the UI refresh, to
    /// cellsManager.summaryEXPGained, so both totals grow by the same amount.
    /// </summary>
    public void ActionIncreasePlayerExperience()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 65 );
        cellsManager.soundManager.PlaySFX( 101 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );


        cellsManager.gameManager.IncrementExp( powerValue );

        cellsManager.UpdateAdventureUI();

        cellsManager.summaryEXPGained = cellsManager.summaryEXPGained + powerValue;
    }

    /// <summary>
    /// Picks a random open enemy the same way as ActionDealRandomDamage; the card is used up even
    /// when no enemy is open.
    /// </summary>
    public void ActionRandomEnemySilence()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 66 );
        cellsManager.soundManager.PlaySFX( 102 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );

        int randomAliveEnemyIndexCounter = 0;
        int[] randomAliveEnemiesIndexes = new int[ 10 ];
        for( int i = 0; i < cellsManager.allCells.Length; i++ )
        {
            if( cellsManager.allCells[ i ].isOpen && cellsManager.allCells[ i ].cellContentType == Cell.contentType.Enemy )
            {
                randomAliveEnemiesIndexes[ randomAliveEnemyIndexCounter ] = i;

                randomAliveEnemyIndexCounter += 1;
            }
        }

        if( randomAliveEnemyIndexCounter > 0 )
        {
            int randomAliveEnemyIndex = UnityEngine.Random.Range( 0, randomAliveEnemyIndexCounter );

            cellsManager.allCells[ randomAliveEnemiesIndexes[ randomAliveEnemyIndex ] ].cellContentEnemy.GetComponent<CellContentEnemy>().deactivateAllAbilities();

            // The enemy's display is redrawn after its abilities are deactivated, so it reflects
            // the change.
            cellsManager.allCells[ randomAliveEnemiesIndexes[ randomAliveEnemyIndex ] ].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();

            cellsManager.vfxManager.PlayOneShotVFX( cellsManager.allCells[ randomAliveEnemiesIndexes[ randomAliveEnemyIndex ] ].transform.position, 67 );
        }
    }

    /// <summary>
    /// Unlike most actions, this one checks for a filled skill slot before using up the card. With
    /// none, it shows the localized blocked message, plays sound 32, shakes the card and leaves it
    /// in place.
    /// </summary>
    public void ActionRandomSpellDiscard()
    {
        int randomOneSkillCounter = 0;
        InventoryItemSkill[] randomOneSkillPools = new InventoryItemSkill[ 3 ];
        for( int i = 0; i < cellsManager.allSkillCards.Length; i++ )
        {
            if( cellsManager.allSkillCards[ i ].referenceSkill != null )
            {
                randomOneSkillPools[ randomOneSkillCounter ] = cellsManager.allSkillCards[ i ];

                randomOneSkillCounter += 1;
            }
        }

        if( randomOneSkillCounter > 0 )
        {
            this.cellsManager.cursorManager.ResetCursor();

            cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 68 );
            cellsManager.soundManager.PlaySFX( 103 );

            this.GetComponent<BoxCollider2D>().enabled = false;

            parentCell.TransformCellToEmpty();

            this.gameObject.SetActive( false );


            int randomOneSkillIndex = UnityEngine.Random.Range( 0, randomOneSkillCounter );

            // referenceSkill is cleared before CreateSkillCard runs, so the card is rebuilt from
            // an empty reference; skillReferenceID is then zeroed.
            randomOneSkillPools[ randomOneSkillIndex ].referenceSkill = null;
            randomOneSkillPools[ randomOneSkillIndex ].CreateSkillCard();
            randomOneSkillPools[ randomOneSkillIndex ].skillReferenceID = 0;

            cellsManager.vfxManager.PlayOneShotVFX( randomOneSkillPools[ randomOneSkillIndex ].transform.position, 69 );

            // After the discard, HP is restored by powerValue and MP by powerValueExtra, then
            // every skill card gets SendToRestOtherSkills.
            cellsManager.RestorePlayerHP( powerValue, 3, 28, 0 );
            cellsManager.RestorePlayerMP( powerValueExtra );

            for( int i = 0; i < cellsManager.allSkillCards.Length; i++ )
            {
                cellsManager.allSkillCards[ i ].SendToRestOtherSkills();
            }
        }
        else
        {
            cellsManager.ShowCombatText( LocalizationManager.Localize("gameplay_spell_blocked"), this.transform.position + new Vector3( 0.0f, 0.5f, 0.0f ), new Color32(251, 243, 217, 255) );

            cellsManager.soundManager.PlaySFX( 32 );

            PlayCardShakeAnimation();
        }
    }

    /// <summary>
    /// Requires all three pool slots to hold a skill; with two or fewer it shows the blocked
    /// message and shakes the card instead of using it up. On success it discards all three skills,
    /// damages every open enemy by powerValue and shakes the camera.
    /// </summary>
    public void ActionDealAOEDamage()
    {
        int activeSpellsCounter = 0;
        InventoryItemSkill[] activeSpells = new InventoryItemSkill[ 3 ];
        for( int i = 0; i < cellsManager.allSkillCards.Length; i++ )
        {
            if( cellsManager.allSkillCards[ i ].referenceSkill != null )
            {
                activeSpells[ activeSpellsCounter ] = cellsManager.allSkillCards[ i ];

                activeSpellsCounter += 1;
            }
        }

        // A counter of 3 means activeSpells has no null slot, so the loops below can touch every
        // entry.
        if( activeSpellsCounter == 3 )
        {
            this.cellsManager.cursorManager.ResetCursor();

            cellsManager.vfxManager.PlayOneShotVFX( new Vector3( 0.0f, -4.25f, 0.0f ), 70 );
            cellsManager.soundManager.PlaySFX( 104 );

            this.GetComponent<BoxCollider2D>().enabled = false;

            parentCell.TransformCellToEmpty();

            this.gameObject.SetActive( false );

            for( int i = 0; i < activeSpells.Length; i++ )
            {
                activeSpells[i].referenceSkill = null;
                activeSpells[i].CreateSkillCard();
                activeSpells[i].skillReferenceID = 0;
            }

            // The VFX plays on the second collected skill card.
            cellsManager.vfxManager.PlayOneShotVFX( activeSpells[1].transform.position, 71 );

            for( int i = 0; i < cellsManager.allCells.Length; i++ )
            {
                if( cellsManager.allCells[ i ].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[ i ].isOpen )
                {
                    cellsManager.allCells[ i ].cellContentEnemy.GetComponent<CellContentEnemy>().DealPureDamage( powerValue );
                }
            }

            for( int i = 0; i < cellsManager.allSkillCards.Length; i++ )
            {
                cellsManager.allSkillCards[ i ].SendToRestOtherSkills();
            }

            // Same camera sequence as ActionDealRandomDamage, but the second DOShakePosition
            // argument (the strength) is 0.25 instead of 0.1.
            float shakeRange = 1f; 
            float shakeDuration = 0.25f;
            int shakeVibrato = 10;
            float shakeRandomness = 90;

            Sequence mySequence = DOTween.Sequence();
            
            mySequence
            .Append( Camera.main.DOShakePosition( shakeRange, shakeDuration, shakeVibrato, shakeRandomness, true ) )
            .Append( Camera.main.transform.DOLocalMove( new Vector3( 0.0f, 0.0f, -10.0f ), 1.0f ) );
        }
        else
        {
            cellsManager.ShowCombatText( LocalizationManager.Localize("gameplay_spell_blocked"), this.transform.position + new Vector3( 0.0f, 0.5f, 0.0f ), new Color32(251, 243, 217, 255) );

            cellsManager.soundManager.PlaySFX( 32 );

            PlayCardShakeAnimation();
        }
    }

    /// <summary>
    /// Multiplies the healthAmount of every open health cell by powerValue and rewrites its label;
    /// closed cells are left alone.
    /// </summary>
    public void ActionIncreaseHealthPotions()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 72 );
        cellsManager.soundManager.PlaySFX( 105 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );


        for( int i = 0; i < cellsManager.allCells.Length; i++ )
        {
            if( cellsManager.allCells[ i ].cellContentType == Cell.contentType.Health )
            {
                if( cellsManager.allCells[ i ].isOpen )
                {
                    cellsManager.allCells[ i ].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = cellsManager.allCells[ i ].cellContentHealth.GetComponent<CellContentHealth>().healthAmount * powerValue;
	
                    // The label keeps the sign: 5 times 2 gives "+10", -3 times 2 gives "-6", and
                    // a product of zero leaves the old label unchanged.
                    if( cellsManager.allCells[ i ].cellContentHealth.GetComponent<CellContentHealth>().healthAmount > 0 )
                    {
                        cellsManager.allCells[ i ].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = "+" + cellsManager.allCells[ i ].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                    }
                    else if( cellsManager.allCells[ i ].cellContentHealth.GetComponent<CellContentHealth>().healthAmount < 0 )
                    {
                        cellsManager.allCells[ i ].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = cellsManager.allCells[ i ].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                    }

                    cellsManager.vfxManager.PlayPoolVFX( cellsManager.allCells[ i ].transform.position, 5 );
                }
            }
        }
    }

    /// <summary>
    /// Multiplies every open mana cell in the same way; here the label always gets a "+" prefix, so
    /// 4 with powerValue 3 shows "+12".
    /// </summary>
    public void ActionIncreaseManaPotions()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 73 );
        cellsManager.soundManager.PlaySFX( 106 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );

        for( int i = 0; i < cellsManager.allCells.Length; i++ )
        {
            if( cellsManager.allCells[ i ].cellContentType == Cell.contentType.Mana )
            {
                if( cellsManager.allCells[ i ].isOpen )
                {
                    cellsManager.allCells[ i ].cellContentMana.GetComponent<CellContentMana>().manaAmount = cellsManager.allCells[ i ].cellContentMana.GetComponent<CellContentMana>().manaAmount * powerValue;
	
                    cellsManager.allCells[ i ].cellContentMana.GetComponent<CellContentMana>().textManaAmount.text = "+" + cellsManager.allCells[ i ].cellContentMana.GetComponent<CellContentMana>().manaAmount.ToString();
            
                    cellsManager.vfxManager.PlayPoolVFX( cellsManager.allCells[ i ].transform.position, 6 );
                }
            }
        }
    }

    /// <summary>
    /// One loop handles both coin and gem cells, multiplying each open one by powerValue; for
    /// example, 10 coins with powerValue 2 becomes "+20". Both kinds play pool VFX 7.
    /// </summary>
    public void ActionIncreaseGemsCoins()
    {
        this.cellsManager.cursorManager.ResetCursor();

        cellsManager.vfxManager.PlayOneShotVFX( this.transform.position, 74 );
        cellsManager.soundManager.PlaySFX( 107 );

        this.GetComponent<BoxCollider2D>().enabled = false;

        parentCell.TransformCellToEmpty();

        this.gameObject.SetActive( false );


        for( int i = 0; i < cellsManager.allCells.Length; i++ )
        {
            if( cellsManager.allCells[ i ].cellContentType == Cell.contentType.Coins )
            {
                if( cellsManager.allCells[ i ].isOpen )
                {
                    cellsManager.allCells[ i ].cellContentCoins.GetComponent<CellContentCoins>().coinsAmount = cellsManager.allCells[ i ].cellContentCoins.GetComponent<CellContentCoins>().coinsAmount * powerValue;
	
                    cellsManager.allCells[ i ].cellContentCoins.GetComponent<CellContentCoins>().textCoinsAmount.text = "+" + cellsManager.allCells[ i ].cellContentCoins.GetComponent<CellContentCoins>().coinsAmount.ToString();
            
                    cellsManager.vfxManager.PlayPoolVFX( cellsManager.allCells[ i ].transform.position, 7 );
                }
            }

            if( cellsManager.allCells[ i ].cellContentType == Cell.contentType.Gems )
            {
                if( cellsManager.allCells[ i ].isOpen )
                {
                    cellsManager.allCells[ i ].cellContentGems.GetComponent<CellContentGems>().gemsAmount = cellsManager.allCells[ i ].cellContentGems.GetComponent<CellContentGems>().gemsAmount * powerValue;
	
                    cellsManager.allCells[ i ].cellContentGems.GetComponent<CellContentGems>().textGemsAmount.text = "+" + cellsManager.allCells[ i ].cellContentGems.GetComponent<CellContentGems>().gemsAmount.ToString();
            
                    cellsManager.vfxManager.PlayPoolVFX( cellsManager.allCells[ i ].transform.position, 7 );
                }
            }
        }
    }

    /// <summary>
    /// Shakes the card briefly, then tweens it back to its local origin over one second; the
    /// unlock, discard and area-damage actions call this when they refuse to run.
    /// </summary>
    public void PlayCardShakeAnimation()
    {
        // By DOTween's argument order, cardShakeRange (0.1) is the duration and cardShakeDuration
        // (0.05) the strength; snapping is off and fade-out is on.
        float cardShakeRange = 0.1f; 
        float cardShakeDuration = 0.05f;
        int cardShakeVibrato = 10;
        float cardShakeRandomness = 90;

        Sequence mySequence = DOTween.Sequence();
        
        mySequence
        .Append( this.transform.DOShakePosition( cardShakeRange, cardShakeDuration, cardShakeVibrato, cardShakeRandomness, false, true ) )
        .Append( this.transform.DOLocalMove( new Vector3( 0.0f, 0.0f, 0.0f ), 1.0f ) );
    }
}
