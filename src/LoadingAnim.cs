/*
 * Fades an image and its first child's image together, between transparent and opaque versions of
 * the parent image's colour, using unscaled time. FadeIn starts both at transparent and leaves
 * them opaque. FadeOut runs from opaque to transparent and then deactivates the object. Each call
 * first cancels any fade still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class LoadingAnim : MonoBehaviour
{

    private Image img1, img2;
    private Color colorFull, colorNone;

    public void FadeIn(float TIME)
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        GetValues();

        img1.color = colorNone;
        img2.color = colorNone;
        gameObject.SetActive(true);

        // A fade still running would fight this one (a fade-out would then hide the overlay).
        StopAllCoroutines();
        StartCoroutine(FadingIE(TIME, true));
    }
    public void FadeOut(float TIME)
    {
        GetValues();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        StopAllCoroutines();
        StartCoroutine(FadingIE(TIME, false));
    }

    IEnumerator FadingIE(float TIME, bool IN)
    {

        float t = 0;
        // A TIME of zero or less skips the loop, so the end state applies at once.
        while (t < TIME)
        {
            if (IN)
            {
                img1.color = Color.Lerp(colorNone, colorFull, t / TIME);
                img2.color = img1.color;

            }
            else
            {
                img1.color = Color.Lerp(colorFull, colorNone, t / TIME);
                img2.color = img1.color;

            }
            // Unscaled time keeps the fade moving while Time.timeScale is 0.
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        if (IN)
        {
            img1.color = colorFull;
            img2.color = img1.color;


        }
        else
        {
            // A fade-out ends with deactivation alone. The next FadeIn resets both images to
            // transparent before fading.
            gameObject.SetActive(false);
        }
    }

    private void GetValues()
    {
        if (img1 == null)
        {
            img1 = gameObject.GetComponent<Image>();
            // The second image must sit on the first child, and it copies img1's colour at every
            // step.
            img2 = this.gameObject.transform.GetChild(0).gameObject.GetComponent<Image>();


            colorFull = img1.color;
            colorFull.a = 1;
            colorNone = img1.color;
            colorNone.a = 0;
        }
    }
}
