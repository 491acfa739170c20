using UnityEngine;

public class Collectable : MonoBehaviour
{
    public GameObject objectName;
    public int objectId;

    void Start()
    {
    }

    // Called when you select the collectable.
    public virtual void Collecting() { }

    // Called when you get a key for the game
    public void KeyFound(string key)
    {
        GameObject gmCtrl = GameController.gameCtrl.gameObject.transform.gameObject;
        PlotSteps plSteps = gmCtrl.GetComponent<PlotSteps>();

        // The check runs before Add, so the list can grow to at most seven entries; duplicates are
        // not filtered.
        if(plSteps.listKeysFound.Count <= 6)
            plSteps.listKeysFound.Add(key);

        // Called even when nothing was added.
        plSteps.CheckKeyCount();
    }
}
