/*
 * Turns the player toward the magpie for a set time as a short cutscene: black bars appear,
 * pausing and camera control are locked, and the player's navigation agent is turned off. For TIME
 * seconds the player's yaw and its first child's pitch are eased toward the magpie each frame. The
 * end pose is then handed to the LookX and LookY components, so normal look control resumes from
 * it. The looking flag stays true until everything is restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowMagpie : MonoBehaviour
{
    [SerializeField] BlackBars _blackBars;
    [SerializeField] Transform _traMagpie;
    [SerializeField] GameObject _goToActivate;

    public bool looking;

    /// <summary>
    /// turns the player to look at the magpie for a while
    /// </summary>
    /// <param name="TIME"></param>
    public void LookMagpie(float TIME)
    {
        StartCoroutine(LookMagpieIE(TIME));
    }

    IEnumerator LookMagpieIE(float TIME)
    {
        looking = true;

        if(_goToActivate != null)
            _goToActivate.SetActive(true);
        _blackBars.BlackBarsAppear(0.2f);

        var gc = GameController.gameCtrl;
        gc.noPause = true;
        gc.LockTheCamera();

        // The player is looked up by the name "Player", and its first child is taken as the pitch
        // transform.
        Transform traPlayer = GameObject.Find("Player").transform;
        traPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        Transform traLookX = traPlayer.GetChild(0).gameObject.transform;

        Quaternion pToMag;
        Quaternion rPlayer = traPlayer.rotation;
        Quaternion rLookX = traLookX.localRotation;
        var rSpeed = 0.05f;
        float t = 0;
        while(t < TIME)
        {
            // player
            pToMag = Quaternion.LookRotation(-(traPlayer.position - _traMagpie.position));
            rPlayer = Quaternion.Euler(traPlayer.eulerAngles.x, pToMag.eulerAngles.y, traPlayer.eulerAngles.z);

            // lookX
            pToMag = Quaternion.LookRotation(-(traLookX.position - _traMagpie.position));
            rLookX = Quaternion.Euler(pToMag.eulerAngles.x, traLookX.localEulerAngles.y, traLookX.localEulerAngles.z);

            if (rPlayer.eulerAngles != Vector3.zero)
                traPlayer.rotation = Quaternion.Slerp(traPlayer.rotation, rPlayer, rSpeed);
            if (rLookX.eulerAngles != Vector3.zero)
                traLookX.localRotation = Quaternion.Slerp(traLookX.localRotation, rLookX, rSpeed);

            t += Time.deltaTime;
            yield return null;
        }
        traPlayer.gameObject.GetComponent<LookX>().newRot = new Vector3(0, traPlayer.localEulerAngles.y, 0);

        Debug.Log("-traLookX.localEulerAngles.x :: " + -traLookX.localEulerAngles.x);
        // An Euler x of, say, 350 becomes -10 here and rotY receives 10; an x of 20 gives rotY
        // -20.
        float a = traLookX.localEulerAngles.x;
        if (a > 75)
        {
            a -= 360;
        }
        else if (a < -75)
        {
            a += 360;
        }
        traLookX.gameObject.GetComponent<LookY>().rotY = -a;

        _blackBars.BlackBarsDissappear(0.2f);
        // The agent and camera stay locked until the 0.2 second bar fade has finished.
        yield return new WaitForSeconds(0.2f);
        traPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

        gc.UnlockTheCamera();
        gc.noPause = false;
        looking = false;
    }
}
