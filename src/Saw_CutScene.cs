/*
 * Runs the tree-sawing cutscene as one coroutine started in Start. Behind a black fade it moves
 * the player to a fixed spot, plays the sawing sound with the messages source muted, switches sky
 * and audio to time of day 2, and turns the player to a fixed view. Once the sawing sound ends, it
 * sets sawedTree, saves, fades back in, restores the camera and pausing, and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Saw_CutScene : MonoBehaviour
{
    [SerializeField] private BlackScreen blackScreen = null;
    [SerializeField] private GameObject tree01;
    [SerializeField] private GameObject sawToHide;
    [SerializeField] private GameObject tree02;
    [SerializeField] private SkydomeCtrl skydomeCtrl = null;
    [SerializeField] private AudioCtrl _audioCtrl;
    [SerializeField] AudioSource _asSawing = null;
    [SerializeField] AudioSource _asMessages = null;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CutsceneIE());
    }

    private IEnumerator CutsceneIE()
    {
        GameController gc = GameController.gameCtrl;
        if(gc.noPause == false)
        {
            gc.noPause = true;
        }
        Debug.Log("CUTSCENE STARTS");
        blackScreen.BlackFadeIn(1f);
        while(blackScreen.anim == true)
        {
            yield return null;
        }
        GameObject goPlayer = GameObject.Find("Player");
        // The NavMeshAgent is off while x and z are set, and is turned back on before y is set to
        // 2.
        goPlayer.GetComponent<NavMeshAgent>().enabled = false;
        goPlayer.transform.position = new Vector3(-19.5f, goPlayer.transform.position.y, 25f);
        goPlayer.GetComponent<NavMeshAgent>().enabled = true;
        goPlayer.transform.position = new Vector3(goPlayer.transform.position.x, 2f, 25f);
        yield return new WaitForSeconds(0.74f);
        _asSawing.Play();
        // The messages volume is stored here so it can be restored after the sawing.
        float mesVol = _asMessages.volume;
        _asMessages.volume = 0f;

        yield return new WaitForSeconds(3f);
        _audioCtrl.SetTimeOfTheDay(2);
        _audioCtrl.StepsGrass();
        skydomeCtrl.Sky23();
        GameController.gameCtrl.ClosePhone();

        // The camera is locked and the view set only once the player can interact.
        while (Player.canInterract == false)
        {
            yield return null;
        }
        GameController.gameCtrl.LockTheCamera();
        GameObject goLookY = goPlayer.transform.GetChild(0).gameObject;
        goPlayer.transform.localEulerAngles = new Vector3(0f, -80f, 0f);
        goLookY.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        // The same angles go into LookX.newRot and LookY.rotY so they match the transforms just
        // set.
        goPlayer.GetComponent<LookX>().newRot = new Vector3(0f, -80f, 0f);
        goLookY.GetComponent<LookY>().rotY = 0;


        while (_asSawing.isPlaying == true)
        {
            yield return null;
        }
        GameController.gameCtrl.gameObject.GetComponent<PlotSteps>().sawedTree = true;
        SaveTheGame.saveGame.SaveGame();
        CursorUI.cursorUi.Hide();
        _asMessages.volume = mesVol;
        blackScreen.BlackFadeOut(1);
        while (blackScreen.anim == true)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        if (Player.canInterract == true)
        {
            GameController.gameCtrl.UnlockTheCamera();
        }
        Debug.Log("CUTSCENE ENDS");
        // Pausing stays blocked until the save begun above has finished.
        while (SaveTheGame.saveGame.saving)
        {
            yield return null;
        }
        // Pausing is re-enabled at the end, whatever its state was when the cutscene began.
        if (gc.noPause == true)
        {
            gc.noPause = false;
        }
        Debug.Log("Destroy :: " + gameObject);
        Destroy(gameObject);
    }
}
