/*
 * Keeps triggerActive true while a collider tagged Player is inside this trigger, and clears it on
 * exit.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
    public bool triggerActive=false;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            triggerActive = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            triggerActive = false;
        }
    }
}
