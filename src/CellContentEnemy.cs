using UnityEngine;
using DG.Tweening;
using TMPro;
using Assets.SimpleLocalization;

/// <summary>
/// An enemy card. An awake enemy blocks the closed cells around it until it falls. Field values are
/// copied from a reference enemy asset when the field is generated.
/// </summary>
public class CellContentEnemy : MonoBehaviour
{
    [Header("Values: picked from reference enemy.")]
    public int enemyHP;
    public int enemyATK;
    public bool isBoss;
    public bool hasKey;
    public bool isSleeping;
    public bool isPrepared;
    public int preparedValue;
    public bool isMarkedByWarlock;
    public bool isLeader;
    public bool isDefender;
    public int abilityValue;

    [Header("References: set up in inspector.")]
    public SpriteRenderer enemySpriteRenderer;
    public GameObject enemyKeyIcon;
    public ParticleSystem VFXSleep;
    public ParticleSystem VFXBoss;
    public TextMeshProUGUI textEnemyHP;
    public TextMeshProUGUI textEnemyATK;
    public CellsManager cellsManager;
    public Cell parentCell;

    /// <summary>
    /// A leader raises the ATK of every other enemy on the field by abilityValue, whether their
    /// cells are open or not.
    /// </summary>
    public void activateLeaderAbility()
    {
        if (isLeader)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i] != parentCell && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
                {
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK += abilityValue;
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
                }
            }
        }
    }

    /// <summary>
    /// A defender raises the HP of every other enemy on the field by abilityValue, whether their
    /// cells are open or not.
    /// </summary>
    public void activateDefenderAbility()
    {
        if (isDefender)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i] != parentCell && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
                {
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP += abilityValue;
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
                }
            }
        }
    }

    /// <summary>
    /// Silence. Only the flags are turned off; bonuses already given to other enemies stay.
    /// </summary>
    public void deactivateAllAbilities()
    {
        isLeader = false;
        isDefender = false;
        isPrepared = false;
    }

    public void UpdateEnemyContentUI()
    {
        textEnemyHP.text = enemyHP.ToString();
        textEnemyATK.text = enemyATK.ToString();
    }

    /// <summary>
    /// Shakes the card briefly, then moves it back to its local origin over one second, so it must
    /// rest at local position zero.
    /// </summary>
    public void PlayEnemyShakeAnimation()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(gameObject.transform.DOShakePosition(0.1f, .05f, 10, 90, false, true));
        sequence.Append(gameObject.transform.DOLocalMove(new Vector3(0, 0, 0), 1f));
    }

    /// <summary>
    /// A release after more than 0.3 seconds of dragging is no click. A click casts the chosen
    /// damage skill here; with none chosen the player strikes for a roll in the ATK range, a
    /// critical hit multiplying it by playerCriticalDamage percent. Each open attackEnemyMiss trap
    /// makes the strike miss with its penalty as the percent chance. An enemy that survives a
    /// strike strikes back; a spell gets no answer.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (cellsManager.dragTime > 0.3f)
        {
            return;
        }

        for (int i = 0; i < cellsManager.allSkillCards.Length; i++)
        {
            if (cellsManager.allSkillCards[i].isSelected)
            {
                cellsManager.allSkillCards[i].CastOnEnemy(this);
                return;
            }
        }

        bool isMissed = false;
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == Cell.contentType.Trap &&
                cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.attackEnemyMiss &&
                Random.Range(0, 100) < cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapPenaltyValue)
            {
                isMissed = true;
            }
        }

        if (isMissed)
        {
            cellsManager.ShowCombatText(LocalizationManager.Localize("gameplay_miss"), this.transform.position + new Vector3(0f, .5f, 0f), new Color32(251, 243, 217, 255));
        }
        else
        {
            int damage = Random.Range(cellsManager.playerATKMin, cellsManager.playerATKMax + 1);
            if (Random.Range(0, 100) < cellsManager.playerCriticalChance)
            {
                // Truncated, as spellpower is: 5 at 150 percent gives 7.
                damage = (int)(damage * cellsManager.playerCriticalDamage / 100f);
            }

            DealPureDamage(damage);
        }

        if (enemyHP > 0)
        {
            StrikeBack();
        }
    }

    /// <summary>
    /// A sleeping enemy wakes first and blocks the cells around it, as an awake one does when its
    /// cell opens. While an enemyAttackAssist trap is open, every other open awake enemy strikes
    /// with it. Each strike is evaded with playerEvasion percent; armor takes the blow first, HP
    /// the rest.
    /// </summary>
    private void StrikeBack()
    {
        if (isSleeping)
        {
            isSleeping = false;
            VFXSleep.Stop();
            parentCell.BlockCellsAround();
        }

        bool isAssisted = false;
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == Cell.contentType.Trap &&
                cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.enemyAttackAssist)
            {
                isAssisted = true;
            }
        }

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            CellContentEnemy enemy = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>();
            if (enemy == this || (isAssisted && cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && !enemy.isSleeping))
            {
                if (Random.Range(0, 100) >= cellsManager.playerEvasion)
                {
                    int armorLost = enemy.enemyATK < cellsManager.playerArmorCurrent ? enemy.enemyATK : cellsManager.playerArmorCurrent;
                    cellsManager.DecrementPlayerArmor(armorLost);
                    cellsManager.DecrementPlayerHP(enemy.enemyATK - armorLost);
                }
            }
        }

        // Once, after every strike, so a lethal round shows its summary once.
        cellsManager.Lose();
    }

    /// <summary>
    /// Damage that ignores everything else: HP goes down by value, and the enemy falls if that
    /// leaves it at 0 or below.
    /// </summary>
    public void DealPureDamage(int value)
    {
        enemyHP = enemyHP - value;
        cellsManager.ShowCombatText("-" + value.ToString(), this.transform.position + new Vector3(0f, .5f, 0f), new Color32(255, 24, 0, 255));
        UpdateEnemyContentUI();
        PlayEnemyShakeAnimation();
        Win();
    }

    /// <summary>
    /// Does nothing while HP is above 0. Otherwise the enemy falls: a boss completes the tier's main
    /// quest and leaves the quest item, a key carrier leaves the key, any other enemy leaves the cell
    /// empty. The neighbours unblock, and then every other open awake enemy blocks its own
    /// neighbours again, so cells next to it stay blocked.
    /// </summary>
    public void Win()
    {
        if (enemyHP > 0)
        {
            return;
        }

        this.gameObject.SetActive(false);
        this.GetComponent<BoxCollider2D>().enabled = false;

        // Mana per kill
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == Cell.contentType.Fortune &&
                cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>().fortuneType ==
                CellContentFortune.Type.ManaPerKill)
            {
                cellsManager.allCells[i].cellContentFortune.GetComponent<CellContentFortune>().ApplyManaPerKill();
            }
        }

        // The dropped card is turned on and made clickable as Cell's Activate* methods do.
        if (isBoss)
        {
            cellsManager.gameManager.UpdateMainQuestsStatus(cellsManager.tier);

            parentCell.cellContentQuestItem.GetComponent<CellContentQuestItem>().questItemTier = cellsManager.tier;
            parentCell.cellContentQuestItem.SetActive(true);
            parentCell.cellContentQuestItem.GetComponent<BoxCollider2D>().enabled = true;
            parentCell.cellContentQuestItem.GetComponent<SpriteRenderer>().sortingOrder = 25;
            parentCell.cellContentType = Cell.contentType.QuestItem;
        }
        else if (hasKey)
        {
            parentCell.cellContentKey.SetActive(true);
            parentCell.cellContentKey.GetComponent<BoxCollider2D>().enabled = true;
            parentCell.cellContentKey.GetComponent<SpriteRenderer>().sortingOrder = 25;
            parentCell.cellContentType = Cell.contentType.Key;
        }
        else
        {
            parentCell.TransformCellToEmpty();
        }

        parentCell.UnblockCellsAround();

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i] != parentCell &&
                cellsManager.allCells[i].isOpen &&
                cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy &&
                !cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isSleeping)
            {
                cellsManager.allCells[i].BlockCellsAround();
            }
        }

        cellsManager.UpdateAdventureUI();
    }
}
