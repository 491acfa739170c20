/*
 * Hold icon for a post target that works like the other hold icons. It uses smaller size factors,
 * and on a completed hold it sets thisIsBeingPosted and calls ActionGrp.HideTheIcons.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconsPost : Icons
{
    private GameObject goPost;
    private ActionGrp actionGrp;
    private Animator _anim;
    private float animTime;
    public bool thisIsBeingPosted;

    void Awake()
    {
        if (_anim == null)
        {
            goPost = gameObject.transform.parent.gameObject.transform.GetChild(0).gameObject;
            actionGrp = goPost.transform.parent.gameObject.transform.parent.GetComponent<ActionGrp>();
            _anim = IconAnim.GetComponent<Animator>();
            srIcon = Icon.GetComponent<SpriteRenderer>();
            colIcon = srIcon.color;

            // Smaller sizes than the base defaults: at 10 units, Transf gives 0.4 normally, 0.5
            // when aimed and 0.2 when shrunk; m01 equals m, so the idle size does not jump.
            m = 0.04f;
            m02 = 0.05f;
            m01 = m;
            m00 = 0.02f;
        }
        IconAnim.SetActive(false);
    }

    void Update()
    {
        Transf();

        if (Player.pPointing == goPost)
        {
            Pointed();
            if (Input.GetMouseButton(0))
            {
                AnimateWait();
            }
            else
            {
                // The release frame lands here, since GetMouseButton is already false on it.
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
        // Player.holdKeyDownStartTime doubles as the normalized animation time.
        _anim.Play("Base Layer.PostHoldIcon", 0, animTime);

        // A hold reaching its end time finishes at once instead of waiting for release.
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
        // Only a finished hold (the player now interacting) marks it; a short tap only resets the
        // animation. thisIsBeingPosted is public and never cleared here, so hiding happens only once.
        if (!thisIsBeingPosted && !Player.canInterract)
        {
            thisIsBeingPosted = true;
            actionGrp.HideTheIcons();
        }
    }
} // CLASS END ---
