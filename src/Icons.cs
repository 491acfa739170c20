/*
 * Base for billboard icons that face the main camera, scale with their distance from it and fade
 * between half and full alpha as the player aims at them. Subclasses call Transf every frame and
 * call Pointed or NotPointed from their own aim checks. m holds the current size factor, which the
 * tweens and ScaleDownAndhide move between m01, m02 and m00.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Icons : MonoBehaviour
{
    public GameObject Icon, IconAnim;

    [HideInInspector]
    public SpriteRenderer srIcon;

    [HideInInspector]
    public Color colIcon;

    private float state;
    private float full = 1f, half = .4f, tAim = .1f;
    private float s;

    [HideInInspector]
    public bool goF, goH, aFull;

    [HideInInspector]
    public 
        float m = 0.06f,
        m02 = 0.07f,
        m01 = 0.06f,
        m00 = 0.03f;

    // Start is called before the first frame update
    void Start()
    {
        Transf();
    } // START ---

    void OnEnable()
    {
        Transf();
    }

    void OnDisable()
    {
        SetInstantOpasity();
    }

    // TRANSFORM ---
    public void Transf()
    {
        // Scale is distance times m, which keeps the on-screen size steady: 10 units away with m =
        // 0.06 gives 0.6.
        transform.LookAt(Camera.main.transform);
        s = (Camera.main.transform.position - transform.position).magnitude;
        transform.localScale = new Vector3(s, s, s) * m;
    }
    
    /// <summary>
    /// Coroutines stop on disable, so flags a cut-off tween had set would stay true and block later
    /// Pointed and NotPointed calls.
    /// </summary>
    public void SetInstantOpasity()
    {
        goF = false;
        goH = false;
        aFull = false;
        colIcon.a = half;
        srIcon.color = colIcon;
    }

    // TWEEN ---
    public void Pointed()
    {
        // aFull records the aimed state so a tween starts once per change; it is skipped while the
        // fade-down is still running.
        if (!aFull && !goH)
        {
            aFull = true;
            StartCoroutine(PointedIE());
        }
    }
    public void NotPointed()
    {
        if (aFull && !goF)
        {
            aFull = false;
            StartCoroutine(NotPointedIE());
        }
    }

    private IEnumerator PointedIE()
    {
        if (!goF)
        {
            goF = true;
        }
        for (float t = 0f; t < tAim; t += Time.deltaTime)
        {
            state = Mathf.Lerp(half, full, (t/ tAim));
            colIcon.a = state;
            srIcon.color = colIcon;

            // m lerps from its own current value, so it eases toward m02 and is set exactly to m02
            // at the end.
            m = Mathf.Lerp(m, m02, (t / tAim));
            yield return null;
        }
        colIcon.a = full;
        srIcon.color = colIcon;
        m = m02;
        goF = false;
        yield return null;
    }

    private IEnumerator NotPointedIE()
    {
        if (!goH)
        {
            goH = true;
        }
        for (float t = 0f; t < tAim; t += Time.deltaTime)
        {
            state = Mathf.Lerp(full, half, (t / tAim));
            colIcon.a = state;
            srIcon.color = colIcon;

            m = Mathf.Lerp(m, m01, (t / tAim));
            yield return null;
        }
        colIcon.a = half;
        srIcon.color = colIcon;
        m = m01;
        goH = false;
        yield return null;
    }
    // ---

    public IEnumerator ScaleDownAndhide(float TIME, GameObject goToHide)
    {
        // TIME is the duration in seconds: TIME = 0.5 brings timer to 1 after about 0.5 s, and a
        // TIME of 0 makes the step infinite, so the clamped lerp lands on m00 after one frame.
        float timer = 0f;
        float sNow = m;
        while (timer < 1f)
        {
            timer += Time.deltaTime / TIME;
            m = Mathf.Lerp(sNow, m00, timer);
            yield return null;
        }
        goToHide.SetActive(false);
    }

}// CLASS END ---
