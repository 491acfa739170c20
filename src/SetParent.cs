/*
 * Reparents its object under the assigned parent, if one is set, at Start, and then removes
 * itself.
 */
using UnityEngine;

public class SetParent : MonoBehaviour
{
    public GameObject parent;
    void Start()
    {
        if (parent != null)
        {
            this.gameObject.transform.SetParent(parent.transform);
        }
        Destroy(this);
    }
}
