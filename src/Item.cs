/*
 * A named, numbered asset whose UseItem does nothing unless a subclass overrides it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Item : ScriptableObject
{
    public string itemName;
    public int itemId;
    public virtual void UseItem()
    {
        
    }
}
