/*
 * Polls its Trigger each frame; once active it hides the Nix object, destroys the picture and text
 * post objects, records a failed Nix post and saves when both were still present, then destroys
 * its parent and with it this object.
 */
using UnityEngine;

public class RemoveNixAndPost : MonoBehaviour
{
    [SerializeField] private GameObject _goNix;
    [SerializeField] private GameObject _goPostpic;
    [SerializeField] private GameObject _goPosttxt;
    [SerializeField] private PlotSteps _plotSteps;

    
    private Trigger t;
    private int destroyed;

    void Start()
    {
        t = GetComponent<Trigger>();
    }

    void Update()
    {
        if (t.triggerActive)
        {
            if (_goNix != null)
            {
                if (_goNix.activeSelf) _goNix.SetActive(false);
            }
            if (_goPostpic != null)
            {
                Debug.Log("Destroy ::: " + _goPostpic);
                Destroy(_goPostpic);
                destroyed++;
            }
            if (_goPosttxt != null) 
            {
                Debug.Log("Destroy ::: " + _goPosttxt);
                Destroy(_goPosttxt);
                destroyed++;
            }
            // The parent is destroyed in the same pass, so this runs once; if either object was
            // already gone, destroyed stays below 2 and nothing is recorded.
            if (destroyed == 2)
            {
                _plotSteps.faledToPostNix01 = true;
                SaveTheGame.saveGame.slo.FaledToPostNix = true;
                SaveTheGame.saveGame.SaveGame();
            }
            Debug.Log("Destroy ::: " + gameObject.transform.parent.gameObject);
            Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
