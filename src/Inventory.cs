/*
 * Keeps the collected keys and their item ids in two parallel lists and mirrors them onto the
 * child slots. Each add or remove refills every slot in child order and gives the leftover slots a
 * null key.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public List<Key> listKeys = new List<Key>();
    public List<int> listKeysId = new List<int>();
    private GameObject _goInventory;

    void Start()
    {
        _goInventory = this.gameObject;
        UpdateKeySlots();
    }

    private void UpdateKeySlots()
    {
        int count = 0;
        // Every child of this object must carry a KeySlotCtrl.
        foreach (Transform slot in _goInventory.transform)
        {
            KeySlotCtrl ksCtrl = slot.GetComponent<KeySlotCtrl>();
            
            if (count < listKeys.Count)
            {
                ksCtrl.key = listKeys[count];
            }
            else
            {
                ksCtrl.key = null;
            }

            ksCtrl.UpdateInfo();
            count++;
        }
    }

    public void AddKey(Key key)
    {
        // The check runs before the add, so a seventh key is still accepted when six are held;
        // beyond that the key is dropped, but the slots are still refreshed.
        if (listKeys.Count <= 6)
        {
            listKeys.Add(key);
            listKeysId.Add(key.itemId);           
        }
        UpdateKeySlots();
    }

    public void RemoveKey(Key key)
    {
        listKeys.Remove(key);
        // Removes the first id equal to key.itemId, which may belong to another key that has the
        // same id.
        listKeysId.Remove(key.itemId);
        UpdateKeySlots();
    }
}
