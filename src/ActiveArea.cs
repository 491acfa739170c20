/*
 * Trigger zone that shows a group of icons and enables an action collider while the
 * "Player"-tagged collider is inside it. Start finds the other pieces through the parent's
 * ActionGrp and puts them all in their off state. Enter and exit then flip show and start a scale
 * tween. Both tweens share the anim flag, so a new tween waits for the running one. Each tween
 * rechecks show once it gets its turn, so a tween whose show value was reversed while it waited
 * does nothing. PassiveArea drives the same show flag and tweens from outside.
 */
using UnityEngine;

public class ActiveArea : MonoBehaviour
{
    public BoxCollider collAction;
    private GameObject _goIconGrp;
    private GameObject _goIcon;
    private ActionGrp _ag;

    public bool show;
    public bool anim;
    private float min = 0.5f;
    private float max = 1f;
    private float scaleT = 0.2f;
    private void Awake()
    {
        if (_goIconGrp == null)
        {
            if (gameObject.GetComponent<MeshRenderer>().enabled)
            {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }

    void Start()
    {
        if (_goIconGrp == null)
        {
            // Needs ActionGrp on the direct parent, with goAction carrying a BoxCollider and
            // goIcons having the scaled icon as its first child; if any of these is missing, the
            // lookups here throw.
            _ag = gameObject.transform.parent.GetComponent<ActionGrp>();

            collAction = _ag.goAction.GetComponent<BoxCollider>();
            _goIconGrp = _ag.goIcons;
            _goIcon = _goIconGrp.transform.GetChild(0).gameObject;

            if (gameObject.GetComponent<MeshRenderer>().enabled)
            {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
            }

            if (collAction.enabled)
            {
                collAction.enabled = false;
            }

            if (_goIconGrp.activeSelf)
            {
                _goIconGrp.SetActive(false);
            }

            if (show)
            {
                show = false;
            }

            // Starting at min matches the scale that IconsOnIE grows from.
            _goIcon.transform.localScale = new Vector3(min, min, min);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (collAction != null)
            {
                collAction.enabled = true;
            }
            else
            {
                // Without an action collider there is nothing to enable, so unless actionLook is
                // set, the whole group under the parent is destroyed on first contact.
                if (!_ag.actionLook)
                {
                    Destroy(gameObject.transform.parent.gameObject);
                }
            }

            if (_goIconGrp != null)
            {
                if (!show)
                {
                    show = true;
                    StartCoroutine(IconsOnIE());
                }
            }
            

        }
    } // ENTER TRIGGER ---

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            if (collAction != null)
            {
                collAction.enabled = false;
            }
            
            if (_goIconGrp != null)
            {
                if (show)
                {
                    show = false;
                    StartCoroutine(IconsOffIE());
                }
            }
        }
    } // EXIT TRIGGER ---
  
    public System.Collections.IEnumerator IconsOffIE()
    {
        // Waits for any running IconsOnIE or IconsOffIE, including ones PassiveArea starts on this
        // component's fields, before claiming anim.
        while (anim)
        {
            yield return null;
        }
        anim = true;

        // Rechecked after the wait: if the player re-entered meanwhile, show is true again and the
        // icons are left up.
        if (!show)
        {
            var n = max;
            // Shrinks over half of scaleT, so tS = 0.1 s; at t = 0.05 the scale is Lerp(1, 0.5,
            // 0.5) = 0.75, and it then snaps to min and hides the group.
            for (float t = 0f, tS = (scaleT)/2; t < tS; t += Time.deltaTime)
            {
                n = Mathf.Lerp(max, min, (t / tS));
                _goIcon.transform.localScale = new Vector3(n, n, n);
                yield return null;
            }

            _goIcon.transform.localScale = new Vector3(min, min, min);
            _goIconGrp.SetActive(false);
        }
        anim = false;
        yield return null;
    } // IENUM ICONS OFF ---

    public System.Collections.IEnumerator IconsOnIE()
    {
        while (anim)
        {
            yield return null;
        }
        anim = true;

        if (show)
        {
            var n = min;
            // The group is activated before growing so the tween is visible; scale overshoots
            // toward max + 0.1 (t = 0.1 gives Lerp(0.5, 1.1, 0.5) = 0.8) and then snaps back to
            // max.
            _goIconGrp.SetActive(true);
            for (float t = 0f; t < scaleT; t += Time.deltaTime)
            {
                n = Mathf.Lerp((min), max + 0.1f, (t / (scaleT)));
                _goIcon.transform.localScale = new Vector3(n, n, n);
                yield return null;
            }
            _goIcon.transform.localScale = new Vector3(max, max, max);
        }
        anim = false;
        yield return null;
    } // IENUM ICONS ON ---

    void OnDisable()
    {
        if (collAction != null)
        {
            if (collAction.enabled)
            {
                collAction.enabled = false;
            }
        }

        if (_goIconGrp != null)
        {
            if (_goIconGrp.activeSelf)
            {
                _goIconGrp.SetActive(false);
            }

            if (show)
            {
                show = false;
            }

            _goIcon.transform.localScale = new Vector3(min, min, min);
        }
        
        // A tween cut off by the disable never clears anim itself, and the next would wait on it.
        anim = false;
    }
    void OnEnable()
    {
        // A re-enabled zone starts hidden so the next entry runs IconsOnIE; _goIcon is still null
        // if Start has not run yet, hence the check.
        if (show)
        {
            show = false;
        }

        if (_goIcon != null)
        {
            _goIcon.transform.localScale = new Vector3(min, min, min);
        }
    }

} // CLASS END ---
