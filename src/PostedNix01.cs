/*
 * Runs once when its object starts: unless noPicOrTxt is set, marks PlotSteps as posted with a
 * picture (pic) or text, turns the animal sounds back on through the AudioCtrl on AudioManager,
 * destroys each listed object still present and disables itself.
 */
using UnityEngine;

public class PostedNix01 : MonoBehaviour
{
    [SerializeField] private GameObject[] goToDestroy;
    public bool noPicOrTxt;
    public bool pic = true;

    void Start()
    {
        if (!noPicOrTxt)
        {
            if (pic) GameController.gameCtrl.gameObject.GetComponent<PlotSteps>().postedNix01pic = true;
            else GameController.gameCtrl.gameObject.GetComponent<PlotSteps>().postedNix01txt = true;
        }
        GameObject.Find("AudioManager").GetComponent<AudioCtrl>().StopStartAnimalSounds(true);

        foreach (GameObject item in goToDestroy)
        {
            if (item != null)
            {
                Debug.Log("Destroy ::: " + item);
                Destroy(item);
            }
        }
        this.enabled = false;
    }
}
