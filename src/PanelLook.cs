/*
 * Watches GameController.phoneOpen each frame and, only when it changes, disables or re-enables
 * the close button and deactivates or activates every listed interactable. CloseLookButton passes
 * CurrentlyLooking to GameController.StopLookingCloser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelLook : MonoBehaviour
{
    [SerializeField] private Button goButHide;
    public List<GameObject> goInteractables = new List<GameObject>();
    public GameObject CurrentlyLooking;
    /// <summary>
    /// Remembers the last applied state so the buttons are switched only on a change, not every
    /// frame.
    /// </summary>
    private bool hidden;

    private void Update()
    {
        if (GameController.phoneOpen)
        {
            if(hidden == false)
            {
                hidden = true;
                HideShowButtons(false);
            }
        }
        else
        {
            if (hidden == true)
            {
                hidden = false;
                HideShowButtons(true);
            }
        }
    }

    public void CloseLookButton()
    {
        GameController.gameCtrl.StopLookingCloser(CurrentlyLooking);
    }

    private void HideShowButtons(bool SHOW)
    {
        if (!SHOW)
        {
            if (goButHide.interactable)
            {
                goButHide.interactable = false;
            }

        }
        else
        {
            if (!goButHide.interactable)
            {
                goButHide.interactable = true;
            }
        }
        // Null entries, including objects Unity has destroyed, are removed from the list as they
        // are found; i-- keeps the loop from skipping the entry that moves into the freed index.
        for (int i = 0; i < goInteractables.Count; i++)
        {
            if (goInteractables[i] != null)
            {
                goInteractables[i].SetActive(SHOW);
            }
            else
            {
                goInteractables.Remove(goInteractables[i]);
                i--;
            }
        }
    } 
}
