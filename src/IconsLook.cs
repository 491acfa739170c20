/*
 * Hold-to-act icon for a look target. Aiming at the first child of this object's parent and
 * holding the mouse button plays a progress animation driven by Player.holdKeyDownStartTime. When
 * the hold completes, ActionGrp.HideTheIcons is called once, guarded by LookingNow.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconsLook : Icons
{
    private GameObject goLook;
    private ActionGrp actionGrp;
    private Animator _anim;
    private float animTime;

    [HideInInspector]
    public bool LookingNow;

    void Awake()
    {
        if (_anim == null)
        {
            goLook = gameObject.transform.parent.gameObject.transform.GetChild(0).gameObject;
            // goLook must be the parent's first child, and ActionGrp sits on the parent of
            // goLook's parent.
            actionGrp = goLook.transform.parent.gameObject.transform.parent.GetComponent<ActionGrp>();
            _anim = IconAnim.GetComponent<Animator>();
            srIcon = Icon.GetComponent<SpriteRenderer>();
            colIcon = srIcon.color;
        }
        IconAnim.SetActive(false);
    }

    void Update()
    {
        Transf();

        if (Player.pPointing == goLook)
        {
            Pointed();
            if (Input.GetMouseButton(0))
            {
                AnimateWait();
            }
            else
            {
                // The release frame arrives here because GetMouseButton is false on it; releasing
                // while aimed elsewhere only hides the bar.
                if (Input.GetMouseButtonUp(0))
                {
                    HoldTimeFinish();
                }
            }
        }
        else
        {
            NotPointed();
            if (IconAnim.activeSelf)
            {
                IconAnim.SetActive(false);
            }
        }
    }

    private void AnimateWait()
    {
        if (!IconAnim.activeSelf)
        {
            IconAnim.SetActive(true);
        }

        animTime = Player.holdKeyDownStartTime;
        // Player.holdKeyDownStartTime is passed as normalized time, so the bar follows the hold
        // directly.
        _anim.Play("Base Layer.PostHoldIcon", 0, animTime);

        // Reaching the end time finishes from here without waiting for release.
        if (Player.holdKeyDownStartTime >= Player.holdKeyDownEndTime)
        {
            HoldTimeFinish();
        }
    }

    private void HoldTimeFinish()
    {
        _anim.Play("Base Layer.PostHoldIcon", 0, 0f);
        if (IconAnim.activeSelf)
        {
            IconAnim.SetActive(false);
        }
        animTime = 0f;
        // Only a finished hold (the player now interacting) counts; a short tap only resets the
        // animation. LookingNow is never cleared here, so HideTheIcons runs only the first time.
        if (!LookingNow && !Player.canInterract)
        {
            LookingNow = true;
            actionGrp.HideTheIcons();
        }
    }

} // CLASS END ---
