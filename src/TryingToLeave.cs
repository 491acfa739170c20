/*
 * Chooses one street post to compose when the player tries to leave, going by plot progress. The
 * latest stage reached wins: basement key first, then the P01 announcement, then the P01 note,
 * else the first post. Every stage but the first also waits for ready.
 */
using UnityEngine;

public class TryingToLeave : MonoBehaviour
{
    [SerializeField] private PostComposite pcStreet00;
    [SerializeField] private PostComposite pcStreet01;
    [SerializeField] private PostComposite pcStreet02;
    [SerializeField] private PostComposite pcStreet03;
    
    private PlotSteps    _plotSteps;
    private bool ready;
    private bool postedStreet;
    // Start is called before the first frame update
    void Start()
    {
        // _plotSteps is fetched here, so TryingToExit needs Start to have run.
        _plotSteps = GameController.gameCtrl.GetComponent<PlotSteps>();       
    }

    public void TryingToExit()
    {
        // Ready once the first street post is posted: its composer is gone then, also after a load.
        ready = pcStreet00 == null;
        if (_plotSteps.gotBasementKey)
        {
            if (ready)
            {
                TryToPost(pcStreet03);
            }
        }
        else if (_plotSteps.postedP01Announcement)
        {
            if (ready)
            {
                TryToPost(pcStreet02);
            }
        }
        else if (_plotSteps.postedP01Note)
        {
            if (ready)
            {
                TryToPost(pcStreet01);
            }
        }
        else
        {
            TryToPost(pcStreet00);     
        }
    }

    private void TryToPost(PostComposite PC)
    { 
        if (PC != null)
        {
            // A null PostComposite does nothing; otherwise its parent is switched on before the
            // post is composed.
            if (!PC.transform.parent.gameObject.activeSelf)
            {
                PC.transform.parent.gameObject.SetActive(true);
            }
          
            GameController.gameCtrl.CompositePostViaScript(PC);
        }    
    }
}
