/*
 * Runs a one-off digging cutscene as soon as it starts: it blocks pausing, fades to black, plays
 * the dig sound with the message audio muted, switches the time of day and sky, closes the phone
 * and places the player and camera facing the key. Once the dig sound ends, it saves, restores the
 * message volume and fades back in, then unlocks the camera, sets messedGarden on PlotSteps,
 * allows pausing again and destroys its own object. Several steps wait on Player.canInterract and
 * blackScreen.anim, so the order depends on those flags changing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Showel_CutScene : MonoBehaviour
{
    [SerializeField] private BlackScreen blackScreen;
    [SerializeField] private GameObject garden01, garden02;
    [SerializeField] private GameObject key;
    [SerializeField] private SkydomeCtrl skydomeCtrl;
    [SerializeField] private AudioCtrl _audioCtrl;
    [SerializeField] private AudioSource _asDig, _asMessages;

    void Start()
    {
        StartCoroutine(CutsceneIE());
    }

    private IEnumerator CutsceneIE()
    {
        GameController gc = GameController.gameCtrl;
        if (gc.noPause == false)
        {
            gc.noPause = true;
        }

        Debug.Log("CUTSCENE START");
        blackScreen.BlackFadeIn(1f);
        // blackScreen.anim is polled until the fade to black finishes.
        while (blackScreen.anim)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.74f);
        _asDig.Play();
        float mesVol = _asMessages.volume;
        _asMessages.volume = 0;
        yield return new WaitForSeconds(3f);
        _audioCtrl.SetTimeOfTheDay(1);
        skydomeCtrl.Sky21();
        GameController.gameCtrl.ClosePhone();


        while (Player.canInterract == false)
        {
            yield return null;
        }
        GameController.gameCtrl.LockTheCamera();
        GameObject player = GameObject.Find("Player");
        GameObject cam = player.transform.GetChild(0).gameObject;
        // The player is turned only around the vertical axis and the camera child is only pitched,
        // so the view faces the key without tilting the body.
        player.transform.position = new Vector3(17.521f, 0.32f, 26.695f);
        player.transform.LookAt(key.transform);
        player.transform.localEulerAngles = new Vector3(0, player.transform.localEulerAngles.y, 0);
        cam.transform.LookAt(key.transform);
        cam.transform.localEulerAngles = new Vector3(cam.transform.localEulerAngles.x, 0, 0);
        // The look components' stored rotations are set to match the new orientation; rotY takes
        // the negated camera pitch.
        player.GetComponent<LookX>().newRot = new Vector3(0, player.transform.localEulerAngles.y, 0);
        cam.GetComponent<LookY>().rotY = -cam.transform.localEulerAngles.x;

        while (_asDig.isPlaying!=false)
        {
            yield return null;
        }
        // Saves while the screen is still black, after the dig sound has ended.
        SaveTheGame.saveGame.SaveGame();
        CursorUI.cursorUi.Hide();
        _asMessages.volume = mesVol;

        blackScreen.BlackFadeOut(1f);

        while (Player.canInterract == false)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        if (Player.canInterract)
        {
            GameController.gameCtrl.UnlockTheCamera();
        }
        yield return new WaitForSeconds(1f);
        GameController.gameCtrl.gameObject.GetComponent<PlotSteps>().messedGarden = true;
        if (gc.noPause)
        {
            gc.noPause = false;
        }

        Debug.Log("CUTSCENE END");
        Debug.Log("Destroy :: " + this.gameObject);
        Destroy(this.gameObject);

    }
}
