using UnityEngine;

/// <summary>
/// Opens a popup. The call only ever opens it, so calling it on a popup already open leaves it
/// open; closing is done by the popup's own close button.
/// </summary>
public class OpenCloseUIPopups : MonoBehaviour
{
    //The popup this component opens; with none set, the object it sits on.
    public GameObject popup;

    public void OpenCloseUIPopup()
    {
        if (popup != null)
        {
            popup.SetActive(true);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
