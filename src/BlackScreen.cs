/*
 * Fades a full-screen image between fully transparent and fully opaque versions of its own colour
 * over a given time. It uses unscaled time, so fades keep running while Time.timeScale is 0. anim
 * is true while a fade runs, and fading is cleared only when a fade-in completes. A fade-out ends
 * by deactivating the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlackScreen : MonoBehaviour
{
    public bool fading = true, anim;
    private Image img;
    private Color colorFull, colorNone;

    public void BlackFadeIn(float TIME)
    {
        anim = true;
        GetValues();
        Debug.Log("fading in!");

        fading = true;



        img.color = colorNone;
        gameObject.SetActive(true);

        StartCoroutine(FadingIE(TIME, true));
    }
    public void BlackFadeOut(float TIME)
    {
        GetValues();
        Debug.Log("fading out!");
        fading = true;
        anim = true;
        StartCoroutine(FadingIE(TIME, false));
    }

    IEnumerator FadingIE(float TIME, bool IN)
    {

        float t = 0;
        while (t < TIME)
        {
            if (IN)
            {
                img.color = Color.Lerp(colorNone, colorFull, t / TIME);

            }
            else
            {
                img.color = Color.Lerp(colorFull, colorNone, t / TIME);

            }
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        if (IN)
        {
            fading = false;
            img.color = colorFull;
        }
        else
        {
            img.color = colorNone;
            gameObject.SetActive(false);
        }

        anim = false;
    }

    private void GetValues()
    {
        // Colours are read once, on first use, from the image's colour at that moment with alpha
        // forced to 1 and 0. Later calls reuse them.
        if (img == null)
        {
            img = gameObject.GetComponent<Image>();

            colorFull = img.color;
            colorFull.a = 1;
            colorNone = img.color;
            colorNone.a = 0;
        }
    }
}
