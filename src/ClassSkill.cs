using UnityEngine;
using TMPro;

/// <summary>
/// The player's class skill card. Its cooldown counts down by one on every opened cell, even when
/// a SpellCooldownReverse area reverses the regular skill cards.
/// </summary>
public class ClassSkill : MonoBehaviour
{
    public int skillCooldownCurrent;
    public TextMeshProUGUI textCooldown;

    public void DecrementCooldown()
    {
        if (skillCooldownCurrent > 0)
        {
            skillCooldownCurrent = skillCooldownCurrent - 1;
        }

        textCooldown.text = skillCooldownCurrent.ToString();
    }
}
