/*
 * Trigger zone that works opposite to its group's ActiveArea. When the "Player"-tagged collider
 * enters, the action collider is switched off and the icons are hidden; on exit both come back.
 * show is copied from the ActiveArea on every event and written back, and the ActiveArea's own
 * tweens are started here, so both zones share one show flag and one anim lock.
 */
using UnityEngine;

public class PassiveArea : MonoBehaviour
{
    public BoxCollider collAction;
    private GameObject _goIconGrp;
    private GameObject _goIcon;
    private ActiveArea _activeA;

    private bool show;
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
            // Expects ActionGrp on the parent, with the ActiveArea as its first child.
            ActionGrp _ag = gameObject.transform.parent.GetComponent<ActionGrp>();

            collAction = _ag.goAction.GetComponent<BoxCollider>();
            _goIconGrp = _ag.goIcons;
            _goIcon = _goIconGrp.transform.GetChild(0).gameObject;
            _activeA = _ag.gameObject.transform.GetChild(0).gameObject.GetComponent<ActiveArea>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Read before the tag check, so any collider refreshes the copy.
        show = _activeA.show;
        if (other.tag == "Player")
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
                        _activeA.show = show;
                        // The shared anim flag makes this tween wait behind any tween ActiveArea
                        // has already started.
                        StartCoroutine(_activeA.IconsOffIE());
                    }
                }
            }
        }
    } // ENTER TRIGGER ---

    void OnTriggerExit(Collider other)
    {
        show = _activeA.show;
        if (other.tag == "Player")
        {
            if (collAction != null)
            {
                collAction.enabled = true;
            }
            else
            {
                // Without an action collider, leaving this zone destroys the whole group under the
                // parent.
                Destroy(gameObject.transform.parent.gameObject);
            }

            if (_goIconGrp != null)
            {
                if (!show)
                {
                    show = true;
                    _activeA.show = show;
                    StartCoroutine(_activeA.IconsOnIE());
                }
            }
        }
    } // EXIT TRIGGER ---

} // CLASS END ---
