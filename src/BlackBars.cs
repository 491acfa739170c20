/*
 * Slides two bar rects in or out by moving their vertical pivots together. While the bars are
 * shown, a pointer and a phone icon are hidden. BlackBarsAppear activates the object and sweeps
 * the pivot y from 0 to 1. BlackBarsDissappear sweeps it back from 1 to 0, restores both icons and
 * deactivates the object. The public animating flag is true for the whole of either sweep.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlackBars : MonoBehaviour
{
    [SerializeField] private RectTransform _rt1, _rt2;
    [SerializeField] private GameObject goPointer, goPhoneIcon;
    public bool animating;

    public void BlackBarsAppear(float TIME)
    {
        animating = true;
        gameObject.SetActive(true);
        Debug.Log("BlackBars Appear");
        if (goPointer.activeSelf)
        {
            goPointer.SetActive(false);

        }
        if (goPhoneIcon.activeSelf)
        {
            goPhoneIcon.SetActive(false);

        }
        StartCoroutine(AppearIE(TIME));
    }

    public void BlackBarsDissappear(float TIME)
    {
        animating = true;

        StartCoroutine(WaitAndCloseIE(TIME));
    }

    IEnumerator AppearIE(float TIME)
    {
        float tAim = TIME;
        float t = 0;
        // A TIME of zero or less skips the loop, and the pivot jumps straight to its end value.
        while (t < tAim)
        {
            float p = Mathf.Lerp(0, 1, t / tAim);
            // Setting the pivot at runtime keeps the anchored position, so moving y from 0 to 1
            // shifts each rect by its own height.
            _rt1.pivot = new Vector2(_rt1.pivot.x, p);
            // _rt2 copies _rt1's whole pivot, including x.
            _rt2.pivot = _rt1.pivot;
            t += Time.deltaTime;

            yield return null;
        }
        // Snaps to the exact end value, because the loop's last frame falls short of t reaching
        // TIME.
        _rt1.pivot = new Vector2(_rt1.pivot.x, 1);
        _rt2.pivot = _rt1.pivot;
        animating = false;
        yield return null;
    }

    IEnumerator WaitAndCloseIE(float TIME)
    {
        float tAim = TIME;
        float t = 0;
        while (t < tAim)
        {
            float p = Mathf.Lerp(1, 0, t / tAim);
            _rt1.pivot = new Vector2(_rt1.pivot.x, p);
            _rt2.pivot = _rt1.pivot;
            t += Time.deltaTime;

            yield return null;
        }
        _rt1.pivot = new Vector2(_rt1.pivot.x, 0);
        _rt2.pivot = _rt1.pivot;
        if (!goPointer.activeSelf)
        {
            goPointer.SetActive(true);

        }
        if (!goPhoneIcon.activeSelf)
        {
            goPhoneIcon.SetActive(true);

        }
        animating = false;
        Debug.Log("BlackBars Dissappear");
        gameObject.SetActive(false);
        yield return null;
    }
}
