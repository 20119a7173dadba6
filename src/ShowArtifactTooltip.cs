/*
 * Gives an artifact in the barter cabinet a tooltip. Start picks localization keys from
 * artifactNumber. Dragging with the mouse held shows the tooltip at the artifact's position
 * through CellsManager, and releasing the mouse hides it.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

//Script for Artifact in BarterCabinet, controlling Tooltip popups.
public class ShowArtifactTooltip : MonoBehaviour
{
    public CellsManager cellsManager;
    public GameManager gameManager;
    public int artifactNumber;

    //Localizing bits.
    [Multiline]
    public string contentDescription;
    public string headerDescription;

    private void Start()
    {
        // Every number gets the same header key and the body key artifact_tooltip_body_ followed
        // by number plus one, so 2 gives body_3; a number outside 0 to 4 keeps whatever keys the
        // inspector set.
        if (artifactNumber == 0)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_1";

        }

        if (artifactNumber == 1)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_2";
        }

        if (artifactNumber == 2)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_3";
        }

        if (artifactNumber == 3)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_4";
        }

        if (artifactNumber == 4)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_5";
        }
    }

    /// <summary>
    /// OnMouseUp hides the tooltip on any release, even when the pointer has left the artifact.
    /// </summary>
    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }
    private void OnMouseDrag()
    {
        //Show some artifact description 
        cellsManager.ShowTooltip(headerDescription, contentDescription, transform.position);
    }

    private void OnMouseUpAsButton()
    {
        cellsManager.HideTooltip();
    }
}
