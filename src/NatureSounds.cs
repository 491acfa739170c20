/*
 * Plays scattered 3D nature sounds through two independent slots, p01 and p02. Update starts
 * whichever slot is free; PlaySound picks a place and an audio source, each differing from the
 * previous pick, jitters the place with LocationRandom, pins the source to it through its
 * PositionConstraint and sets a clip for the current time of day. DelayPlayIE then waits before
 * playing and frees the slot again. AudioCtrl lowers or restores all source volumes and sets the
 * time of day.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Animations;

public class NatureSounds : MonoBehaviour
{
    [SerializeField] private AudioSource[] audioS;
    [SerializeField] private GameObject[] places;
    [Header("Times of the day sounds")]
    [SerializeField] private AudioClip[] aDay;
    [SerializeField] private AudioClip[] aEvening;
    [SerializeField] private AudioClip[] aNight;

    bool p01 = true, p02 = true;

    private int time;

    private ConstraintSource cs;
    private int asNow, asWas, pNow, pWas, aNow, aWas;
    private float volume;

    private void Start()
    {
        // The base level is read from element 1, so at least two sources are needed;
        // ChangeVolume(true) returns every source to it.
        if (volume == 0f) volume = audioS[1].volume;
    }
    public void OnEnable()
    {
        asNow = 0;
        asWas = 0;
        pNow = 0;
        pWas = 0;
        aNow = 0;
        aWas = 0;
        if (p01) p01 = true;
        if (p02) p02 = true;
    }
    void Update()
    {
        if (p01)
        {
            p01 = false;
            PlaySound(1);
        }
        else if (p02)
        {
            p02 = false;
            PlaySound(2);
        }
    }

    /// <summary>
    /// After OnEnable all indices are 0, so with several places, sources or clips the first pick is
    /// never index 0; e.g. with 3 places it is 1 or 2. With one entry the re-pick loops are
    /// skipped.
    /// </summary>
    void PlaySound(int INT)
    {
        while (pNow == pWas && places.Length > 1) pNow = Random.Range(0, places.Length);
        pWas = pNow;
        places[pNow].GetComponent<LocationRandom>().ChangeLocation();

        while (asNow == asWas && audioS.Length > 1) asNow = Random.Range(0, audioS.Length);
        asWas = asNow;

        cs.sourceTransform = places[pNow].transform;
        cs.weight = 1f;
        audioS[asNow].gameObject.GetComponent<PositionConstraint>().SetSource(0, cs);

        if (time == 0) SetAudioClipAndPlay(aDay);
        else if (time == 1) SetAudioClipAndPlay(aEvening);
        else if (time == 2) SetAudioClipAndPlay(aNight);

        StartCoroutine(DelayPlayIE(INT, asNow));

    }
    void SetAudioClipAndPlay(AudioClip[] AC)
    {
        while (aNow == aWas && AC.Length > 1) aNow = Random.Range(0, AC.Length);
        aWas = aNow;
        audioS[asNow].clip = AC[aNow];
    }

    IEnumerator DelayPlayIE(int INT, int AS)
    {
        // A random 2 to 10 s gap, then it waits for the source to finish any earlier clip and 1 s
        // more before playing; only then can this slot start again.
        yield return new WaitForSeconds(Random.Range(2f, 10f));
        while (audioS[AS].isPlaying) yield return null;

        yield return new WaitForSeconds(1f);
        audioS[AS].Play();
        if (INT == 1) p01 = true;
        else p02 = true;

        yield return null;
    }

    public void ChangeVolume(bool OUT)
    {
        for (int i = 0; i < audioS.Length; i++)
        {
            if (OUT) audioS[i].volume = volume;
            else audioS[i].volume = audioS[i].volume - 0.45f;
        }
    }
    public void SetTimeOfDay(int TIME)
    {
        time = TIME;
        enabled = true;
    }
}
