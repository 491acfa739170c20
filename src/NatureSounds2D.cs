using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a random non-positional clip every timeMin to timeMax seconds, with slight pitch and
/// volume variation.
/// </summary>
public class NatureSounds2D : MonoBehaviour
{
    [SerializeField] private AudioClip[] aDay;
    [SerializeField] private AudioClip[] aEvening;
    [SerializeField] private AudioClip[] aNight;
    public float timeMin = 40f;
    public float timeMax = 180f;

    private AudioSource audioS;

    private int aNow, aWas;
    private float volume;

    private int time;

    bool play;
    private void Start()
    {
        if (audioS == null)
        {
            audioS = GetComponent<AudioSource>();
            volume = audioS.volume;
        }
        StartCoroutine(DelayIE());
    }
    private void OnEnable()
    {
        // Clearing the flag drops a pending play, so enabling never fires a sound at once; a new
        // delay is queued in its place.
        if (play)
        {
            play = false;
            StartCoroutine(DelayIE());
        }
        aNow = 0;
        aWas = 0;
    }
    void Update()
    {
        if (play) 
        {
            play = false;
            if (time == 0) SetAudioClipAndPlay(aDay);
            else if (time == 1) SetAudioClipAndPlay(aEvening);
            else if (time == 2) SetAudioClipAndPlay(aNight); 
            
            StartCoroutine(DelayIE());
        }
    }

    void SetAudioClipAndPlay(AudioClip[] AC)
    {
        while (aNow == aWas && AC.Length > 1) aNow = Random.Range(0, AC.Length);
        aWas = aNow;
        audioS.clip = AC[aNow];

        audioS.pitch = Random.Range(0.90f, 1.05f);
        audioS.volume = Random.Range(volume - 0.15f, volume);
        if (!audioS.isPlaying) audioS.Play();
    }

    IEnumerator DelayIE()
    {
        // Start, each play and an enable that drops a pending play queue the next delay. A disable
        // while waiting still sets play, and the next enable waits anew.
        yield return new WaitForSeconds(Random.Range(timeMin, timeMax));

        play = true;

        yield return null;
    }

    public void SetTimeOfDay(int TIME)
    {
        time = TIME;
        
        // Evening and night add to the current values rather than to the day values, so repeated
        // calls keep raising them. Only day resets to 40 to 180 s.
        if (time == 0)
        {
            timeMin = 40f;
            timeMax = 180f;
        }
        if (time == 1)
        {
            timeMin = timeMin + 10f;
        }
        if (time == 2)
        {
            timeMin = timeMin + 20f;
            timeMax = timeMax + 40f;
        }
        enabled = true;
    }
}
