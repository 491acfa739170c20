/*
 * Shows and hides the pause menu and pauses all audio through AudioListener.pause while the menu
 * is open. Continue unpauses the game through GameController and closes the menu; the main-menu
 * button fades to black and loads scene 0 after one real-time second. OnDisable returns the menu
 * to its main buttons page so it always reopens there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private AudioSource buttonSound;
    [SerializeField] private BlackScreen blackScreen;
    [Header("pages")]
    [SerializeField] private GameObject _mainButtons;
    [SerializeField] private GameObject _ctrlPage;
    [Header("audio gameobjects to close")]
    [SerializeField] private AudioSource[] audioS;

    public float volume;
    public bool volOff;
    private float mesVol;

    private void OnDisable()
    {
        if (_ctrlPage.activeSelf)
        {
            _ctrlPage.SetActive(false);
        }
        if (!_mainButtons.activeSelf)
        {
            _mainButtons.SetActive(true);
        }
    }

    public void MusicOffOpenMenu()
    {
        AudioOnOff(true);
        this.gameObject.SetActive(true);
    }

    public void MusicOnCloseMenu()
    {
        AudioOnOff(false);
        this.gameObject.SetActive(false);
    }

    public void Continue_Button()
    {
        buttonSound.Play();
        GameController.gameCtrl.UnpauseTheGame();
        MusicOnCloseMenu();
    }
    public void GoMainMenu_Button()
    {

        buttonSound.Play();
        blackScreen.BlackFadeIn(0.2f);
        StartCoroutine(ToMainMenuIE(1f));      
    }

    public void AudioOnOff(bool ACTIVE)
    {
        // AudioListener.pause is global and persists across scene loads, so ToMainMenuIE clears it
        // before loading scene 0.
        AudioListener.pause = ACTIVE;
    }

    private IEnumerator ToMainMenuIE(float TIME)
    {
        // A real-time wait, so the delay still runs out if the game is paused with time scale 0.
        yield return new WaitForSecondsRealtime(TIME);
        AudioOnOff(false);
        SceneManager.LoadScene(0);
    }

    public void OpenCtrlPanel_Button()
    {
        buttonSound.Play();
        _mainButtons.SetActive(false);
        _ctrlPage.SetActive(true);
    }

    public void CloseCtrlPanel_Button()
    {
        buttonSound.Play();
        _mainButtons.SetActive(true);
        _ctrlPage.SetActive(false);
    }

}
