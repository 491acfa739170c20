/*
 * Writes a debug log line naming this object each time the component is enabled or disabled.
 */
using UnityEngine;

public class LogWhenEnabled : MonoBehaviour
{
    void OnEnable()
    {
        Debug.Log("TIS ONE IS ENABLED !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! " + this.gameObject.name);
    }

    private void OnDisable()
    {
        Debug.Log("TIS ONE IS DISABLED !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! " + this.gameObject.name);
    }
}
