using UnityEngine;

/// <summary>
/// Owns the retreat button, which notes and tutorial popups hide while they are open.
/// </summary>
public class RetreatPopup : MonoBehaviour
{
    //Retreat button
    public GameObject retreatButton;

    /// <summary>
    /// Only the button object is toggled; the popup itself keeps whatever state it has.
    /// </summary>
    public void ShowRetreatButton()
    {
        retreatButton.SetActive(true);
    }

    public void HideRetreatButton()
    {
        retreatButton.SetActive(false);
    }
}
