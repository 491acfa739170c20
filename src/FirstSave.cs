using UnityEngine;

/// <summary>
/// Turns on the SaveProgress component on this object the first time the Trigger fires.
/// </summary>
public class FirstSave : MonoBehaviour
{
    Trigger t;
    bool done;

    // Start is called before the first frame update
    void Start()
    {
        t = GetComponent<Trigger>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!done)
        {
            if (t.triggerActive)
            {
                done = true;
                GetComponent<SaveProgress>().enabled = true;
            }
        }

    }
}
