/*
 * Plays DialogCtrl's shared scale animation on this object each time it is enabled.
 */
using UnityEngine;

public class ScaleOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        DialogCtrl.scaleAnim.AnimScale(this.gameObject);
    }
}
