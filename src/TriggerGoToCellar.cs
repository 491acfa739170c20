/*
 * ClimeToCellar enables the GoToCellar component and deactivates the object that carries
 * grpAction.
 */
using UnityEngine;

public class TriggerGoToCellar : MonoBehaviour
{
    [SerializeField] private GoToCellar goToCellar;
    [SerializeField] private ActionGrp grpAction;

    public void ClimeToCellar()
    {
        goToCellar.enabled = true;
        if (grpAction.gameObject != null)
        {
            grpAction.gameObject.SetActive(false);
        }
    }
}
