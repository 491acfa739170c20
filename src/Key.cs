/*
 * A key item asset made from the Items/Key menu; using it removes it from the Inventory on
 * Canvas/Panel_Inventory.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new Key", menuName = "Items/Key")]
public class Key : Item
{
    public Sprite icon;

    public override void UseItem()
    {
        GameObject player = GameObject.Find("Player").gameObject;
        GameObject panel = GameObject.Find("Canvas").transform.Find("Panel_Inventory").gameObject;
        Inventory inv = panel.GetComponent<Inventory>();

        inv.RemoveKey(this);
    }
}
