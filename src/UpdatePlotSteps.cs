using UnityEngine;

/// <summary>
/// Sits on a post's ActivateWhenPosting object: sets the chosen PlotSteps flags, then removes or
/// disables itself so this happens only once.
/// </summary>
public class UpdatePlotSteps : MonoBehaviour
{
    [SerializeField] private bool _postedP01Note, _postedP01Announcement, _gotBasementKey;
    public bool destroy;

    private void Start()
    {
        PlotSteps plotSteps = GameController.gameCtrl.gameObject.GetComponent<PlotSteps>();
        if (_postedP01Note)
        {
            plotSteps.postedP01Note = true;
        }
        if (_postedP01Announcement)
        {
            plotSteps.postedP01Announcement = true;
        }
        if (_gotBasementKey)
        {
            plotSteps.gotBasementKey = true;
        }
        if (destroy == true)
        {
            Destroy(gameObject);
        }
        else
        {
            this.enabled = false;
        }
    }
}
