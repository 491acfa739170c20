/*
 * Plays the scene that opens the diary, then hands over to DiaryWritingTheEnd. Awake hides the
 * diary image, its first child and the writing component. Start runs one coroutine that fades to
 * black, shows the diary, fades the ambient sounds to silence, plays the book sound and fades the
 * black screen out. The positive flag picks the branch. The negative branch waits one second,
 * plays a splash, hides the black bars and fades the violin. The positive branch waits two seconds
 * and fades the rock music if it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OpenDiary : MonoBehaviour
{
    [SerializeField] private GameObject blackScreen;
    [SerializeField] private GameObject blackBars;
    private DiaryWritingTheEnd di;
    [HideInInspector] public bool positive;

    [Header("Audio Elements")]
    [SerializeField] private AudioSource asViolin;
    [SerializeField] private AudioSource asLake;
    [SerializeField] private AudioSource asRockMusic;
    [SerializeField] private AudioSource asWind;
    [SerializeField] private AudioSource asOpenBook;
    [SerializeField] private AudioSource asSplash;


    private void Awake()
    {
        di = gameObject.GetComponent<DiaryWritingTheEnd>();
        di.enabled = false;
        gameObject.GetComponent<Image>().enabled = false;
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
    }

    private void Start()
    {
        StartCoroutine(OpeningTheDiaryIE());
    }



    IEnumerator OpeningTheDiaryIE()
    {
        var bs = blackScreen.GetComponent<BlackScreen>();
        // positive is read as soon as the coroutine starts, so it has to be set before Start runs.
        if (!positive)
        {
            yield return new WaitForSeconds(1);
            bs.BlackFadeIn(1f);
            yield return new WaitForSeconds(.2f);
            while(bs.anim)
                yield return null;

            asSplash.Play();
            blackBars.SetActive(false);
        }
        else
        {
            yield return new WaitForSeconds(2);
            bs.BlackFadeIn(1f);
            yield return new WaitForSeconds(.2f);
            while (bs.anim)
                yield return null;
        }
        gameObject.GetComponent<Image>().enabled = true;
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        // Lake Sound
        asLake.gameObject.GetComponent<LakeAudio>().enabled = false;
        StartCoroutine(FadeAudio(2, asLake));
        StartCoroutine(FadeAudio(2, asWind));
        if (!positive)
        {
            StartCoroutine(FadeAudio(2, asViolin));
        }
        else
        {
            if (asRockMusic != null)
                StartCoroutine(FadeAudio(2, asRockMusic));
        }
        yield return new WaitForSeconds(2);
        asOpenBook.Play();
        yield return new WaitForSeconds(.5f);
        bs.BlackFadeOut(1f);
        yield return new WaitForSeconds(1.2f);
        di.enabled = true;
        this.enabled = false;
        yield return null;
    }

    /// <summary>
    /// Lowers the volume in a straight line from its current level to zero over TIME seconds; for
    /// example, 0.8 over 2 seconds is 0.4 after one second. It does not stop the source.
    /// </summary>
    IEnumerator FadeAudio(float TIME, AudioSource AS)
    {
        float t = 0;
        float tAim = TIME;
        float lNow = AS.volume;

        while (t<tAim)
        {
            AS.volume = Mathf.Lerp(lNow, 0, t / tAim);
            t += Time.deltaTime;
            yield return null;
        }
        // The loop can end with t just short of tAim, so zero is set explicitly.
        AS.volume = 0;
        yield return null;
    }
}
