/*
 * Handles end-screen buttons. One closes the end screen; the other plays a click, fades to black
 * and loads scene index 0 one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToMainMenu : MonoBehaviour
{
    [SerializeField] private AudioSource buttonSound;
    [SerializeField] private BlackScreen blackScreen;
    [SerializeField] private GameObject theEndScreen;

    // Called from button
    public void GoMainMenu_Button ()
    {
        buttonSound.Play();
        blackScreen.BlackFadeIn (0.2f);
        
        StartCoroutine (ToMainMenuIE(1));
    }

    public void CloseThis_Button()
    {
        theEndScreen.SetActive(false);
    }

    IEnumerator ToMainMenuIE(float TIME)
    {
        // The wait uses real time, so the scene still loads when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(TIME);
        SceneManager.LoadScene(0);
    }
}
