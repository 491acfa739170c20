/*
 * Hold icon for a radio. Holding the mouse button while aimed at _goRadio plays a progress
 * animation. Once the Radio reports it can no longer be pressed, the icon hands its sprite and
 * both sound sprites to ActionGrp.HideIconsRadio.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconsRadio : Icons
{
    [SerializeField]
    private GameObject _goRadio;
    [SerializeField]
    private Sprite
        SoundOff,
        SoundOn;
    [SerializeField]
    private ActionGrp actionGrp;

    private Radio _radio;
    private Animator _anim;
    private float animTime;

    void Awake()
    {
        if (_anim == null)
        {
            _anim = IconAnim.GetComponent<Animator>();
            srIcon = Icon.GetComponent<SpriteRenderer>();
            colIcon = srIcon.color;

            _radio = _goRadio.GetComponent<Radio>();
        }
        IconAnim.SetActive(false);

        // The icon is forced visible on wake, whatever state it was saved in.
        if (!Icon.activeSelf)
        {
            Icon.SetActive(true);
        }
        
    }

    void Update()
    {
        Transf();

        if (Player.pPointing == _goRadio)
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
                    // Releasing only resets the bar; unlike the other hold icons, there is no
                    // end-time check here.
                    _anim.Play("Base Layer.PostHoldIcon", 0, 0f);
                    animTime = 0f;
                    IconAnim.SetActive(false);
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
        _anim.Play("Base Layer.PostHoldIcon", 0, animTime);
        // Completion is decided by _radio.canPress, and HoldTimeFinish runs on every held frame
        // while it stays false.
        if (!_radio.canPress)
        {
            HoldTimeFinish();
        }
    }

    private void HoldTimeFinish()
    {
        _anim.Play("Base Layer.PostHoldIcon", 0, 0f);
        animTime = 0f;
        IconAnim.SetActive(false);

        actionGrp.HideIconsRadio(_radio, srIcon, SoundOn, SoundOff);
    }
} // CLASS END ---
