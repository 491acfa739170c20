using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class RoadBlock : MonoBehaviour
{
    [SerializeField] private Transform goGoTo;
    [SerializeField] private Transform goAppearHere;
    [SerializeField] private Transform goLookAtEnd;

    [SerializeField] private BlackScreen blackScreen;
    private Trigger trig;
    /// <summary>
    /// Guards against starting the crossing again while it is still running. It is cleared at the
    /// end, so a trigger that is still active starts it again.
    /// </summary>
    bool go;
    // Start is called before the first frame update
    void Start()
    {
        trig = GetComponent<Trigger>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!go) 
        { 
            if (trig.triggerActive)
            {
                go = true;
                // Pausing stays blocked for the whole crossing and is released at its end.
                GameController.gameCtrl.noPause = true;
                StartCoroutine(GoToOtherside());
            }
        
        }
    }

    private IEnumerator GoToOtherside()
    {
        GameController.gameCtrl.LockTheCamera();
        blackScreen.BlackFadeIn(0.2f);
        // Waits well past the 0.2 s fade so the screen is fully black before the player is moved.
        yield return new WaitForSeconds(1f);

        GameObject goP = GameObject.Find("Player");
        //move player
        goP.GetComponent<NavMeshAgent>().enabled = false;
        // Height is always set to 2, whatever the target's own y.
        goP.transform.position = new Vector3(goAppearHere.position.x, 2f, goAppearHere.position.z);
        // The agent is off while the position is set and comes back on at the new spot, so it
        // does not hold the player at the old one.
        goP.GetComponent<NavMeshAgent>().enabled = true;

        GameObject goC = goP.transform.GetChild(0).gameObject;
       
        //player rotation
        goP.transform.LookAt(goLookAtEnd);
        // Keeps only the yaw from LookAt, so the body never tilts.
        goP.transform.localEulerAngles = new Vector3(0f, goP.transform.localEulerAngles.y, 0f);
        // LookX and LookY rewrite the rotation every frame from their own stored values. These
        // must be set too, or the new facing is lost on the next frame.
        goP.GetComponent<LookX>().newRot = new Vector3(0f, goP.transform.localEulerAngles.y, 0f);
        goC.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        goC.GetComponent<LookY>().rotY = 0f;
      
        yield return new WaitForSeconds(0.5f);
        blackScreen.BlackFadeOut(0.5f);
        yield return new WaitForSeconds(0.5f);
        // An open phone leaves the camera locked.
        if (Player.canInterract)
        {
            GameController.gameCtrl.UnlockTheCamera();
        }
        // The parent object must carry a TryingToLeave.
        gameObject.transform.parent.GetComponent<TryingToLeave>().TryingToExit();

        GameController.gameCtrl.noPause = false;
        go = false;
    }
}
