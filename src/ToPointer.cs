using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Switches the shared cursor between hand and dot; needs a Button on the same object, otherwise b
/// stays null and the hand is never shown.
/// </summary>
public class ToPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    private Button b;

    /// <summary>
    /// ToPointer should be in buttons ONLY
    /// </summary>
    private void Start()
    {
        if (GetComponent<Button>() != null)
        {
            b = GetComponent<Button>();
            return;
        }
        Debug.LogError("ToPointer code on non button!! -- CHECK");
    }

    /// <summary>
    /// mouse go hand
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Disabled buttons keep the dot cursor, so the hand only hints at clicks that will work.
        if (b != null && b.interactable)
            CursorUI.cursorUi.PointHand();
    }

    /// <summary>
    /// mouse go dot
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        CursorUI.cursorUi.DotCursor();
    }

    /// <summary>
    /// mouse go dot
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        // Resets on release too, since a click can hide the button before OnPointerExit fires.
        CursorUI.cursorUi.DotCursor();
    }
}
