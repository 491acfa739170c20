/*
 * Plays the ending cutscene: the player is walked to one of two ending objects while the camera
 * turns towards a focus point, then that ending's script takes over. Awake hides every ending
 * piece and this object itself. Start picks the ending from the dialog controller's post counts.
 * TakeControlOfPlayer disables the player's own movement, moves it over 500 frames, then parents
 * it under the chosen ending and hands over the camera, focus, violin and footsteps before
 * enabling that ending's script. A second coroutine brings in outside sounds and fades the violin
 * up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndScene : MonoBehaviour
{
    [SerializeField]
    GameObject goPositiveEnd;
    [SerializeField]
    GameObject goNegativeEnd;
    [SerializeField]
    GameObject goLookFocus;
    [SerializeField]
    GameObject goNakki;
    [SerializeField]
    GameObject goPunch;
    [SerializeField]
    BlackBars blackBars;
    [SerializeField]
    PlotSteps plotSteps;
    [SerializeField]
    AudioSource asViolin;
    [SerializeField]
    FootstepsCutscenes footSteps;

    GameObject goGoal;
    bool positiveEnd;

    void Awake()
    {
        if(goPositiveEnd.activeSelf)
        {
            goPositiveEnd.SetActive(false);
        }
        if (goNegativeEnd.activeSelf)
        {
            goNegativeEnd.SetActive(false);
        }
        if (goPunch.activeSelf)
        {
            goPunch.SetActive(false);
        }
        // Deactivating itself here defers Start, and with it the whole ending, until another
        // script activates this object; Awake does not run again at that point.
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }

        // The ending scripts stay off until TakeControlOfPlayer enables one of them, so activating
        // an ending object in Start runs nothing yet; the renderers are not turned back on in this
        // class.
        goPositiveEnd.GetComponent<MeshRenderer>().enabled = false;
        goNegativeEnd.GetComponent<MeshRenderer>().enabled = false;

        goPositiveEnd.GetComponent<PositiveEnd>().enabled = false;
        goNegativeEnd.GetComponent<NegativeEnd>().enabled = false;

        if (goNakki.activeSelf)
        {
            goNakki.SetActive(false);
        }
    }
    void Start()
    {
        GameController.gameCtrl.noPause = true;
        DialogCtrl.playSound = false;

        plotSteps.endScene = true;
        DialogCtrl dialCtrl = GameController.gameCtrl.dialogCtrl;
        // The positive ending needs strictly more positive than negative posts; a tie, for example
        // 3 and 3, gives the negative ending.
        if (dialCtrl.posPosts > dialCtrl.negPosts)
        {
            positiveEnd = true;
            goPositiveEnd.SetActive(true);
            goGoal = goPositiveEnd;
        }
        else
        {
            goNegativeEnd.SetActive(true);
            goGoal = goNegativeEnd;
        }

        StartCoroutine(TakeControlOfPlayer());

        // footsteps in the end
        footSteps.gameObject.SetActive(true);
        footSteps.enabled = true;
        footSteps.speed = 1;
    }
    IEnumerator TakeControlOfPlayer()
    {
        GameObject player = GameObject.Find("Player");
        Transform tP = player.transform;
        Transform tCam = player.gameObject.transform.GetChild(0).gameObject.transform.Find("MainCamera");
        Transform tGoal = goGoal.transform;
        GameObject.Find("Canvas").transform.Find("pointer").gameObject.SetActive(false);
        blackBars.BlackBarsAppear(1.5f);
        GameController.gameCtrl.LockTheCamera();
        // Player, CharacterController and NavMeshAgent are all disabled, so only this coroutine
        // moves the transform during the walk.
        player.GetComponent<Player>().enabled = false;
        player.GetComponent<CharacterController>().enabled = false;
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;

        if(!goNakki.activeSelf)
        {
            goNakki.SetActive(true);
        }
        StartCoroutine(ViolinAndOutsideSoundsIE());

        // The starting height is kept for the whole walk; only x and z move towards the goal.
        float pPosY = tP.position.y;
        Vector3 fromPos = tP.position;

        Transform tGoLook = goLookFocus.transform;
        Quaternion toRot = Quaternion.LookRotation(tGoLook.position - tCam.position);
        Quaternion fromRot = tCam.rotation;
        float t = 0;
        bool anim = true;
        while (anim)
        {
            tP.position = Vector3.Lerp(fromPos, tGoal.position, t);
            tP.position = new Vector3(tP.position.x, pPosY, tP.position.z);

            // The look rotation is recomputed every frame because the camera moves with the
            // player, so the direction to the focus changes during the walk.
            toRot = Quaternion.LookRotation(tGoLook.position - tCam.position);
            tCam.rotation = Quaternion.Lerp(fromRot, toRot, t);

            // The step is per frame, not per second, so it takes 500 frames no matter the frame
            // rate. The loop ends once t passes 1, with the player at the goal's x and z to float
            // precision (Lerp need not land on them exactly, so they are not compared).
            t += 0.002f;
            if (t > 1)
            {
                anim = false;
            }
            yield return null;
        }
        Debug.Log("Player and Camera in their place next starting the custom end : " + goGoal.name);
        // make footsteps sounds stop
        footSteps.enabled = false;
        GameObject.Find("AudioManager").GetComponent<AudioCtrl>().StepsGrass();

        // After a 2-second pause, the player is parented under the chosen ending, and that
        // ending's script gets its references before being enabled; only the positive ending
        // receives the punch object.
        yield return new WaitForSeconds(2);
        if (positiveEnd)
        {
            tP.SetParent(goPositiveEnd.transform);
            PositiveEnd endPositiveScript = goPositiveEnd.GetComponent<PositiveEnd>();
            endPositiveScript.goPunch = goPunch;
            endPositiveScript.tCam = tCam;
            endPositiveScript.asViolin = asViolin;
            endPositiveScript.tLook = goLookFocus.transform;
            endPositiveScript.footsteps = footSteps;
            endPositiveScript.enabled = true;
        }
        else
        {
            tP.SetParent(goNegativeEnd.transform);
            NegativeEnd endNegativeScript = goNegativeEnd.GetComponent<NegativeEnd>();
            endNegativeScript.tCam = tCam;
            endNegativeScript.tLook = goLookFocus.transform;
            endNegativeScript.asViolin = asViolin;
            endNegativeScript.footsteps = footSteps;
            endNegativeScript.enabled = true;
        }
        
    }
    IEnumerator ViolinAndOutsideSoundsIE()
    {
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("AudioManager").GetComponent<AudioCtrl>().OutSounds();
        yield return new WaitForSeconds(0.5f);
        
        // The inspector volume is kept as the target: the violin starts at 0.4 and rises linearly
        // towards it over 2 seconds. With a target of 1, for example, it is at 0.7 after one
        // second.
        float violinVol = asViolin.volume;
        asViolin.volume = 0.4f;
        asViolin.Play();

        float t = 0f;
        float tAim = 2f;
        while(t < tAim)
        {
            asViolin.volume = Mathf.Lerp(0.4f, violinVol, t/tAim);
            t += Time.deltaTime;
            yield return null;
        }
        yield return null;
    }
}
