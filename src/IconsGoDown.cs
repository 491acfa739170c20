/*
 * Hold-to-act icon for a go-down trigger. While the player aims at the trigger and holds the mouse
 * button, a progress animation follows Player.holdKeyDownStartTime, and a hold that reaches
 * holdKeyDownEndTime deactivates this icon object.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconsGoDown : Icons
{
    private GameObject trigger;
    private ActionGrp actionGrp;
    private Animator _anim;
    private float animTime;

    void Awake()
    {
        if (_anim == null)
        {
            // Expects the trigger as the first child of this object's parent, and ActionGrp two
            // levels above the trigger.
            trigger = gameObject.transform.parent.gameObject.transform.GetChild(0).gameObject;
            actionGrp = trigger.transform.parent.gameObject.transform.parent.GetComponent<ActionGrp>();
            _anim = IconAnim.GetComponent<Animator>();
            srIcon = Icon.GetComponent<SpriteRenderer>();
            colIcon = srIcon.color;
        }
        IconAnim.SetActive(false);
    }

    void Update()
    {
        Transf();

        if (Player.pPointing == trigger)
        {
            Pointed();
            if (Input.GetMouseButton(0))
            {
                AnimateWait();
            }
            else
            {
                // On the release frame GetMouseButton is already false, so a release lands here,
                // but only while still aimed; looking away just hides the bar.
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
        // The hold value is used as the animation's normalized time, so the bar position tracks it
        // directly.
        _anim.Play("Base Layer.PostHoldIcon", 0, animTime);

        // Finishes once the hold reaches its end time; releasing early also lands in
        // HoldTimeFinish, which then only resets the bar.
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
        // Disabling runs OnDisable, which resets alpha to half. Only a finished hold hides the icon.
        if (Player.holdKeyDownStartTime >= Player.holdKeyDownEndTime)
        {
            gameObject.SetActive(false);
        }
    }

} // CLASS END ---
