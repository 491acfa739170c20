using UnityEngine;

/// <summary>
/// Gives the angle in degrees between where the player looks (the main camera's forward) and the
/// direction from the camera to goToLook. Worked out when read, so it is never a frame late.
/// </summary>
public class CheckIfLooking : MonoBehaviour
{
    public GameObject goToLook;

    public float angle
    {
        get
        {
            Transform cam = Camera.main.transform;
            GameObject target = goToLook != null ? goToLook : gameObject;
            return Vector3.Angle(cam.forward, target.transform.position - cam.position);
        }
    }
}
