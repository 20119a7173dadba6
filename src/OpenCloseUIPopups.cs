using UnityEngine;

/// <summary>
/// Opens the popup it sits on. The call only ever opens it, so calling it on a popup already open
/// leaves it open; closing is done by the popup's own close button.
/// </summary>
public class OpenCloseUIPopups : MonoBehaviour
{
    public void OpenCloseUIPopup()
    {
        gameObject.SetActive(true);
    }
}
