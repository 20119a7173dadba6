using UnityEngine;

/// <summary>
/// One tab of a tab group. Opening it shows its own content and hides the content of the other
/// tabs of the group.
/// </summary>
public class OpenCloseUITabs : MonoBehaviour
{
    //Content shown by this tab.
    public GameObject tabContent;
    //The other tabs of the same group.
    public OpenCloseUITabs[] otherTabs;

    public void ButtonOpenTab()
    {
        for (int i = 0; i < otherTabs.Length; i++)
        {
            otherTabs[i].tabContent.SetActive(false);
        }

        tabContent.SetActive(true);
    }
}
