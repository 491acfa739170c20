/*
 * Places a target object once at startup by writing the configured position and, optionally,
 * rotation, then disables itself. _localPos picks parent-relative or world space for both values.
 */
using UnityEngine;

public class ChangeLocation : MonoBehaviour
{
    [SerializeField]
    private bool _localPos = true;
    [SerializeField]
    private bool _changeRot = true;
    [SerializeField]
    private GameObject _goToMove;
    [SerializeField]
    private Vector3 _newLocation;
    [SerializeField]
    private Vector3 _newRotation;

    private void Start()
    {
        if (_localPos)
        {
            _goToMove.transform.localPosition = _newLocation;
        } else
        {
            _goToMove.transform.position = _newLocation;
        }
        if (_changeRot)
        {
            if (_localPos)
            {
                _goToMove.transform.localEulerAngles = _newRotation;
            }  else
            {
                _goToMove.transform.eulerAngles = _newRotation;
            }
           
        }
        // Disabling only stops later callbacks; the placement has already been done in Start.
        this.enabled = false;
    }
}
