/*
 * Switches a radio's sound and screen on or off with an animated push button. TurnOnOff ignores
 * calls while a press is running and disables the BoxCollider until ButPressIE finishes. In
 * ButPressIE the button sinks over 0.3 seconds and the radio switches. After 0.34 seconds the
 * button rises again over 0.5 seconds. The on flag is static, so every Radio shares it.
 */
using UnityEngine;
using System.Collections;

public class Radio : MonoBehaviour
{
    public float volume = 1;
    [SerializeField] private Transform _traButton;
    [SerializeField] private GameObject _goScreen;
    public bool canPress = true;
    public static bool on = true;
    public AudioSource audisS;

    // EVENT
    public void TurnOnOff()
    {
        if (!canPress) return;

        canPress = false;
        GetComponent<BoxCollider>().enabled = false;

        StartCoroutine(ButPressIE());
    }

    // IENUMERATORS
    IEnumerator ButPressIE()
    {
        float down = -.011f,
              t = 0, tAim = .3f,
              a = 0f, pStart = _traButton.localPosition.y;

        while(t < tAim)
        {
            a = Mathf.Lerp(pStart, down, t / tAim);
            _traButton.localPosition = new Vector3(0,a,0);
            t += Time.deltaTime;
            yield return null;
        }
        a = down;
        _traButton.localPosition = new Vector3(0, a, 0);

        // Switch On/Off
        if (on) TurnOff();
        else TurnOn();

        // The return trip lasts 0.3 + 0.2 = 0.5 seconds.
        t = 0; tAim += .2f;

        yield return new WaitForSeconds(.34f);

        while (t < tAim)
        {
            a = Mathf.Lerp( down, pStart, t / tAim);
            _traButton.localPosition = new Vector3(0,a,0);
            t += Time.deltaTime;
            yield return null;
        }
        _traButton.localPosition = new Vector3(0,0,0);
        GetComponent<BoxCollider>().enabled = true;
        canPress = true;
    }

    // FUNCTIONS
    public void TurnOff()
    {
        if (on) on = false;

        audisS.Pause();

        if (_goScreen.activeSelf) _goScreen.SetActive(false);
    }
    
    public void TurnOn()
    {
        if(!on) on = true;

        // UnPause resumes the clip from the point where TurnOff paused it.
        if(!audisS.isPlaying) audisS.UnPause();

        if (!_goScreen.activeSelf) _goScreen.SetActive(true);
    }
}
