/*
 * Runs the scene's opening sequence. Awake mutes audio, activates the black screen and loading
 * overlay, and creates the save folder if it is missing. Start locks the camera, resets shared
 * static state and starts the loading-info fade plus either the new-game or the load-game
 * coroutine. Both paths wait for PhoneScript.ready and CheckIfDemo.done, then release the info
 * fade, restore audio, fade out the overlays and finally allow pausing and disable this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
public class StartFade : MonoBehaviour
{
    [SerializeField] private BlackScreen _blackScreen;

    [SerializeField] private LoadingAnim _loadingAnim;
    [SerializeField] private StartPosts _startPosts;
    [SerializeField] private GameObject _pointer;
    [SerializeField] private LoadTheGame loadGame;

    /// <summary>
    /// Seconds a new game keeps the loading info up after its readiness checks pass.
    /// </summary>
    float infotime = 4;
    /// <summary>
    /// Lets FadeInOutLoadInfo move from holding its image transparent to fading it back to opaque
    /// black and hiding the panel.
    /// </summary>
    bool fadeInfo;
    void Awake()
    {
        // Audio stays at zero until a start path has finished waiting.
        AudioListener.volume = 0;
        if (!_blackScreen.gameObject.activeSelf)
        {
            _blackScreen.gameObject.SetActive(true);
        }
        if (!_loadingAnim.gameObject.activeSelf)
        {
            _loadingAnim.gameObject.SetActive(true);
        }

        //create save folder if isn't made
        string path = Application.persistentDataPath + SaveLoadObjs.savesFolder;
        // The path is built by plain concatenation, so savesFolder must supply its own separator.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);

        }

    }
    void Start()
    {
        // Look and movement stay locked here, and noPause keeps Escape and Tab inactive until a
        // start path ends.
        GameController.gameCtrl.LockTheCamera();
        GameController.gameCtrl.noPause = true;
        _pointer.SetActive(false);
        // An ending silences notifications; every game begun, new or loaded, has them again, and
        // begins outside on grass (a load then applies its save's place).
        DialogCtrl.playSound = true;
        SaveLoadObjs.location = 0;
        Player.ground = 0;
        StartCoroutine(FadeInOutLoadInfo());
        if (!LoadOrNewGame.LoadGame)
        {
            // A new game has nothing to load, so it is marked loaded at once, counts its posts from
            // none and begins at day with the radio on (a load sets these from its save).
            LoadTheGame.loaded = true;
            SaveLoadObjs.totalPosts = 0;
            SaveLoadObjs.time = 0;
            Radio.on = true;
            StartCoroutine(NewGameStartIE());
        }
        else
        {
            StartCoroutine(LoadGameStartIE());

        }
    }
    IEnumerator NewGameStartIE()
    {

        while (!PhoneScript.ready)
        {
            yield return null;
        }
        // CheckIfDemo is read from this same object.
        CheckIfDemo cid = GetComponent<CheckIfDemo>();
        while (!cid.done)
        {
            yield return null;
        }
        // After infotime (4 s) the info fade is released. 0.5 s later the cursor UI is hidden,
        // sound returns and the overlays fade, with the black screen taking 1 s.
        yield return new WaitForSeconds(infotime);
        fadeInfo = true;
        yield return new WaitForSeconds(0.5f);
        CursorUI.cursorUi.Hide();

        AudioListener.volume = 1;
        _loadingAnim.FadeOut(0.2f);
        _blackScreen.BlackFadeOut(1);

        // Pausing becomes possible halfway through the 1 s black fade.
        yield return new WaitForSeconds(0.5f);

        _startPosts.enabled = true;
        GameController.gameCtrl.noPause = false;

        this.enabled = false;


    }
    IEnumerator LoadGameStartIE()
    {


        while (!PhoneScript.ready)
        {
            yield return null;
        }
        CheckIfDemo cid = GetComponent<CheckIfDemo>();
        while (!cid.done)
        {
            yield return null;
        }

        // loaded is cleared before LoadGame is called, so the wait below ends only once the load
        // sets it again.
        LoadTheGame.loaded = false;
        loadGame.LoadGame();
        while (!LoadTheGame.loaded)
        {
            yield return null;
        }
        fadeInfo = true;
        CursorUI.cursorUi.Hide();
        AudioListener.volume = 1;
        // Only the load path shows the pointer here; a new game leaves it hidden.
        _pointer.SetActive(true);
        yield return new WaitForSeconds(1f);
        _loadingAnim.FadeOut(0.2f);
        _blackScreen.BlackFadeOut(1);

        yield return new WaitForSeconds(0.5f);
        GameController.gameCtrl.noPause = false;

        this.enabled = false;


    }

    IEnumerator FadeInOutLoadInfo()
    {
        // The panel's second child carries the faded image. Its alpha goes from 1 to 0 over 0.3 s,
        // holds until fadeInfo is set, then returns to 1 before the panel is hidden.
        GameObject goLoadInfo = GameObject.Find("Canvas").transform.Find("LoadingScreenInfo").gameObject;
        Image img = goLoadInfo.transform.GetChild(1).GetComponent<Image>();

        goLoadInfo.SetActive(true);
        float t = 0, tA = 0.3f;
        float a = 1;
        while (t < tA)
        {
            a = Mathf.Lerp(1, 0, t / tA);
            img.color = new Color(0, 0, 0, a);


            // This fade advances on scaled time, unlike the overlay fades.
            t += Time.deltaTime;
            yield return null;
        };
        while (!fadeInfo)
        {
            yield return null;
        };

        t = 0;
        a = 0;
        while (t < tA)
        {
            a = Mathf.Lerp(0, 1, t / tA);
            img.color = new Color(0, 0, 0, a);


            t += Time.deltaTime;
            yield return null;
        };
        goLoadInfo.SetActive(false);

    }


}
