/*
 * Hold icon for a pickable key. Aiming at the first child of this object's parent and holding the
 * mouse button plays a progress animation driven by Player.holdKeyDownStartTime. Finishing or
 * releasing only rewinds and hides the animation; nothing else is triggered from here.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconsPick : Icons
{
    private GameObject goKey;
    private ActionGrp actionGrp;
    private Animator _anim;
    private float animTime;

    void Awake()
    {
        if (_anim == null)
        {
            goKey = gameObject.transform.parent.gameObject.transform.GetChild(0).gameObject;
            actionGrp = goKey.transform.parent.gameObject.transform.parent.GetComponent<ActionGrp>();
            _anim = IconAnim.GetComponent<Animator>();
            srIcon = Icon.GetComponent<SpriteRenderer>();
            colIcon = srIcon.color;
        }

        IconAnim.SetActive(false);
    }

    void Update()
    {
        Transf();

        // Fades the icon up while aimed and down otherwise, and the bar is hidden as soon as the
        // aim leaves.
        if (Player.pPointing == goKey)
        {
            Pointed();

            if (Input.GetMouseButton(0))
            {
                AnimateWait();
            }
            else
            {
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
        // The hold value is the normalized time, so the bar jumps to match it on each held frame.
        _anim.Play("Base Layer.PostHoldIcon", 0, animTime);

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
    }

} // CLASS END ---
