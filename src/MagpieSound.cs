using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagpieSound : MonoBehaviour
{
    private AudioCtrl _aCtrl;

    [SerializeField] AudioSource asFly;
    public AudioSource asTalk;

    [SerializeField] AudioClip[] fly;

    [SerializeField] MagpieScript magpieScript;


    /// <summary>
    /// The sound volumes start...
    /// </summary>
    void Start()
    {
        flyVol = asFly.volume;
        talkVol = asTalk.volume;
        _aCtrl = (GameObject.Find("AudioManager")).GetComponent<AudioCtrl>();
    }

    /// <summary>
    /// Talk :: volume change depending on location
    /// </summary>
    public void TalkSound()
    {
        // Calls are 0.6 quieter when the player and magpie are on opposite sides of the house
        // wall.
        if(magpieScript.inHouse && SaveLoadObjs.location != 1)
        {
            asTalk.volume = talkVol - 0.6f;
        }
        else if(!magpieScript.inHouse && SaveLoadObjs.location == 1)
        {
            asTalk.volume = talkVol - 0.6f;
        }
        else
        {
            asTalk.volume = Random.Range(talkVol - 0.15f, talkVol);
        }
        asTalk.pitch = Random.Range(0.9f, 1.05f);
        asTalk.Play();
    }

    public void WingSound(float DELAY)
    {
        if (flap)
        {
            flap = false;
            // Never repeats the previous clip, unless there is only one.
            while (sNow == sWas && fly.Length > 1)
            {
                sNow = Random.Range(0, fly.Length);
            }
            sWas = sNow;

            asFly.clip = fly[sNow];
            asFly.pitch = Random.Range(0.9f, 1.05f);
            asFly.volume = Random.Range(flyVol - 0.15f, flyVol);
            asFly.Play();
            // DELAY is the gap before the next flap may play.
            StartCoroutine(DelayIE(DELAY));
        }
    }

    IEnumerator DelayIE(float DELAY)
    {
        yield return new WaitForSeconds(DELAY);
        flap = true;
    }

    bool flap = true;

    int startFlaps;
    int sNow;
    int sWas;

    float flyVol;
    float talkVol;
}
