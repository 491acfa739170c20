using UnityEngine;

/// <summary>
/// Stores the id of the item currently in hand.
/// </summary>
public class SelectedItem : MonoBehaviour
{
    //this just simply holdst the Item Selected ID as value
    //gets it automatically from the InventoryItem command
    public float itemInHand;

    public void Selected(float itemId)
    {
        itemInHand = itemId;
    }
}
