/*
 * Records in PlotSteps, once in Start, which magpie post the player made. The indoor post sets
 * magpiePost01 and the MagpieScript indoorPost flag. An outdoor post sets one follow-up flag plus
 * either the text flag or the magpie's fly-away. Afterwards the destroy field decides whether the
 * object is destroyed or only this component is disabled.
 */
using UnityEngine;

public class Magpie_PostedUpdateBool : MonoBehaviour
{
    [SerializeField] private bool _indoors = true;
    [SerializeField] private MagpieScript _magpieScript;
    public bool destroy;
    [SerializeField] private bool _txt=true;
    private void Start()
    {
        PlotSteps plotSteps = GameController.gameCtrl.gameObject.GetComponent<PlotSteps>();
        if (_indoors == true)
        {
            plotSteps.magpiePost01 = true;
            _magpieScript.indoorPost = true;            
        }
        else
        {            
            // Order matters here, because this branch sees magpiePost01 only if the indoor post's
            // Start ran earlier.
            if(plotSteps.magpiePost01 == true)
            {                
                plotSteps.magpiePost02After01 = true;
            }
            else
            {   
                plotSteps.magpiePost02No01 = true;
            }
            if(_txt == true)
            {
                plotSteps.magpiePost02txt = true;
            }
            else
            {
                Debug.Log("making the magpie fly away on last post when taking a pic");
                _magpieScript.MagpieFlyAway();
            }
        }
        if(destroy == true)
        {
            Debug.Log("Destroy :: " + gameObject);
            Destroy(gameObject);
        }
        else
        {
            this.enabled = false;
        }
    }
}
