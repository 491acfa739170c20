/*
 * Runs the main menu: on start it fades from black, fades the music in and enables the load
 * buttons only if a player save file exists. Starting a new game deletes the whole saves folder,
 * fades audio and screen out and loads the scene TheGame. Loading sets LoadOrNewGame.LoadGame and
 * takes the same path without deleting, and quitting uses shorter fades before Application.Quit.
 * StartOrQuitIE waits on the deleting flag, which StartG sets and DeleteAllSaveData clears, while
 * the other button handlers switch between the menu page and the controls, confirmation and
 * credits pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private AudioSource buttonSound, lakeSound, nixPlaying;
    [SerializeField] private BlackScreen blackScreen;
    [SerializeField] private LoadingAnim loadingAnim;

    [Header("pages")]
    [SerializeField] private GameObject _mainMenu;
    [SerializeField] private GameObject _ctrlPage, _areYouSure, _credits;

    [Header("other")]
    [SerializeField] private Button[] _LoadButton;
    float v, v2;
    private bool deleting;


    void Start()
    {
        // Time scale is forced to 1 because FadeAudio and the 2 s wait in StartOrQuitIE run on
        // scaled time.
        Time.timeScale = 1f;
        Cursor.visible = false;

        blackScreen.gameObject.SetActive(true);
        blackScreen.BlackFadeOut(1f);

        // The inspector volumes are kept as fade targets; fade-outs lerp from these stored values,
        // not from the current volume.
        v = lakeSound.volume;
        v2 = nixPlaying.volume;
        StartCoroutine(FadeAudio(2f, true));

        // Child 0 of each load button is shown or hidden together with the button's interactable
        // state.
        if (System.IO.File.Exists(Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.playerFile))
        {
            foreach (Button btn in _LoadButton)
            {
                btn.interactable = true;
                btn.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        else
        {
            foreach (Button btn in _LoadButton)
            {
                btn.interactable = false;
                btn.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    //button Start
    public void StartGame_Button()
    {
        buttonSound.Play();

        //if saved game is found open new screen which explains start new comfirmation OR start new game.
        if (_LoadButton[0].interactable)
        {
            _mainMenu.SetActive(false);
            _areYouSure.SetActive(true);
        }
        else
        {
            StartG(); //start new game
        }
    }

    public void StartGame02_Button()
    {
        buttonSound.Play();
        StartG(); //start new game
    }

    void StartG()
    {
        // Set before the delete and cleared when it ends; StartOrQuitIE waits on it before
        // loading.
        deleting = true;

        Debug.Log("Game Starting");
        LoadOrNewGame.LoadGame = false;
        
        //DELETE ALL CURRENT SAVE DATA BEFORE STARTING A NEW GAME
        DeleteAllSaveData();

        StartCoroutine(FadeAudio(1.5f, false));
        blackScreen.BlackFadeIn(1.2f);
        StartCoroutine(StartOrQuitIE(2f, true));
    }


    private void DeleteAllSaveData()
    {
        string path = Application.persistentDataPath + SaveLoadObjs.savesFolder;
        if (System.IO.Directory.Exists(path))
        {
            // A recursive delete removes the folder with every file and subfolder in it.
            System.IO.Directory.Delete(path, true);
            Debug.Log("old game save deleted");
        }
        deleting = false;
    }

    public void LoadGame()
    {
        LoadOrNewGame.LoadGame = true;
        buttonSound.Play();
        StartCoroutine(FadeAudio(1.5f, false));
        blackScreen.BlackFadeIn(1.2f);
        StartCoroutine(StartOrQuitIE(2f, true));
    }

    //button Quit
    public void QuitGame()
    {
        Debug.Log("Quitting");
        buttonSound.Play();
        StartCoroutine(FadeAudio(0.5f, false));
        blackScreen.BlackFadeIn(0.2f);
        StartCoroutine(StartOrQuitIE(0.6f, false));
    }

    /// <summary>
    /// A fade-out lowers both sources from their stored volumes to 0 over TIME. A fade-in waits 1
    /// s, restarts nixPlaying at volume 0 and raises it to its stored volume, leaving lakeSound as
    /// it is. The final assignments set exact end values because the loop stops before t/tAim
    /// reaches 1.
    /// </summary>
    private IEnumerator FadeAudio(float TIME, bool SOUNDON)
    {
        float t = 0;
        float tAim = TIME;

        if (!SOUNDON)
        {
            while (t < tAim)
            {
                lakeSound.volume = Mathf.Lerp(v, 0, t / tAim);
                nixPlaying.volume = Mathf.Lerp(v2, 0, t / tAim);
                t += Time.deltaTime;
                yield return null;
            }
            lakeSound.volume = 0;
            nixPlaying.volume = 0;
        }
        else
        {
            yield return new WaitForSeconds(1f);
            nixPlaying.volume = 0;
            nixPlaying.Play();
            while (t < tAim)
            {
                nixPlaying.volume = Mathf.Lerp(0, v2, t / tAim);
                t += Time.deltaTime;
                yield return null;
            }
            nixPlaying.volume = v2;
        }
    }

    private IEnumerator StartOrQuitIE(float TIME, bool START)
    {
        // A real-time wait, so it still runs out when time scale is 0.
        yield return new WaitForSecondsRealtime(TIME);

        while (deleting == true)
        {
            yield return null;
        }

        if (START)
        {
            loadingAnim.FadeIn(0.2f);
            // Gives the loading animation two seconds before the async load; for a new game,
            // loading begins about 4 s after the click (2 s real time plus 2 s).
            yield return new WaitForSeconds(2f);
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("TheGame");
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }
        else
        {
            // Application.Quit has no effect when running in the editor.
            Application.Quit();
        }
    }

    public void OpenCtrlPanel_Button()
    {
        buttonSound.Play();
        _mainMenu.SetActive(false);
        _ctrlPage.SetActive(true);
    }

    public void CloseAYSPanel_Button()
    {
        buttonSound.Play();
        _mainMenu.SetActive(true);
        _areYouSure.SetActive(false);
    }

    public void CloseCtrlPanel_Button()
    {
        buttonSound.Play();
        _mainMenu.SetActive(true);
        _ctrlPage.SetActive(false);
    }

    public void OpenCredits_Button()
    {
        buttonSound.Play();
        _mainMenu.SetActive(false);
        _credits.SetActive(true);
    }

    public void CloseCredits_Button()
    {
        buttonSound.Play();
        _mainMenu.SetActive(true);
        _credits.SetActive(false);
    }

}
