/*
 * Hides its own mesh renderer at start; goLookThis is only stored here.
 */
using UnityEngine;
using UnityEngine.UI;

public class LookCloser : MonoBehaviour
{
    public GameObject goLookThis;
    private bool done;

    void Start()
    {
        if (!done)
        {
            done = true;
            gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
    }
} // CLASS END ---
