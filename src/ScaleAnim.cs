/*
 * Plays a short pop on a UI element: it drops the scale to 0.15 below its current x scale, grows
 * it to 0.2 above over 0.2 s, then settles back to the starting size over 0.2 s. Scale is set on
 * all axes from the x value, so an x of 1 goes to 0.85, up to 1.2 and back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleAnim : MonoBehaviour
{
    public bool scaleAtStart;
    private void Start()
    {
        if (scaleAtStart)
        {
            AnimScale(this.gameObject);
        }
    }

    public void AnimScale(GameObject GO)
    {
        StartCoroutine(ScaleIE(GO));
    }

    private IEnumerator ScaleIE(GameObject GO)
    {
        RectTransform rt = GO.GetComponent<RectTransform>();
        float tAim = 0.2f;
        float sNorm = rt.localScale.x;
        float sMin = sNorm - 0.15f;
        float sMax = sNorm + 0.2f;
        float t = 0;
        float scale = sMin;
        rt.localScale = new Vector3(scale, scale, scale);
        while (scale < sMax)
        {
            // Lerp clamps t at 1, so scale reaches sMax exactly and the loop ends; the second loop
            // ends on sNorm in the same way.
            t += Time.deltaTime / tAim;
            scale = Mathf.Lerp(sMin, sMax, t);
            rt.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
        t = 0;
        while (scale > sNorm)
        {
            t += Time.deltaTime / tAim;
            scale = Mathf.Lerp(sMax, sNorm, t);
            rt.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
    }
}
