using UnityEngine;

/// <summary>
/// Keeps the default cursor. Cards call ResetCursor once they are used, so any cursor set while
/// hovering goes back to the default.
/// </summary>
public class CursorManager : MonoBehaviour
{
    //Default cursor image.
    public Texture2D cursorTexture;

    public void ResetCursor()
    {
        Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
    }
}
