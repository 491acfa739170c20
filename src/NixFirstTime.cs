/*
 * Runs a two-stage scene with the objects _tNix[0] and _tNix[1], chosen by moment. In stage 0,
 * once the kitchen Trigger is active and the player looks or comes near, the first object
 * side-steps and is hidden. After the player looks away, the second appears with a post picture.
 * In stage 1, nearness or a timeout sinks it and swaps the picture for a text post. Each
 * LateUpdate turns the current head toward the player. After the kitchen is entered, looking
 * closer or posting another composite ends the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NixFirstTime : MonoBehaviour
{
    [SerializeField]
    private Transform[] _tNix;
    [SerializeField]
    private Transform[] _headjoint;
    [SerializeField]
    private Animator _animSide;
    [SerializeField]
    private Trigger _tKitchen;
    [SerializeField]
    private GameObject _goTriggerToRemovePost;
    [SerializeField]
    private Transform _tPlayer;
    [SerializeField]
    private GameObject _goPostPic;
    [SerializeField]
    private GameObject _goPostTxt; 
    [SerializeField]
    private PostComposite[] _psNix01;
    [SerializeField]
    private GameObject _goSaveIfNoPosts;

    /// <summary>
    /// Unused.
    /// </summary>
    private float distance = 8f;

    private GameController gc;
    private CheckIfLooking ifLooking;
    private AudioCtrl _audioCtrl;

    private bool look;

    private Vector3 targetLookRot;
    private float disPlaNix;
    private bool goAway, sideStep, timesUp, lookTimeStart, beenInKitchen;
    private int moment;

    /// <summary>
    /// Resets the starting state: the side-step animator is off, the first object shown and the
    /// second hidden. Both arrays indexed by moment need at least two entries.
    /// </summary>
    private void Awake()
    {
        if (_animSide.enabled)
        {
            _animSide.enabled = false;
        }
        if (!_tNix[0].gameObject.activeSelf)
        {
            _tNix[0].gameObject.SetActive(true);
        }
        if (_tNix[1].gameObject.activeSelf)
        {
            _tNix[1].gameObject.SetActive(false);
        }
        _audioCtrl = GameObject.Find("AudioManager").GetComponent<AudioCtrl>();
        gc = GameController.gameCtrl;
    }

    // Use this for initialization
    void Start()
    {
        ifLooking = GetComponent<CheckIfLooking>();
        ifLooking.goToLook = _headjoint[0].gameObject;

        // Called with false here and with true on both paths in Update that end the scene.
        _audioCtrl.StopStartAnimalSounds(false);
    }

    // Update is called once per frame
    void Update()
    {
        disPlaNix = Vector3.Distance(_tPlayer.position, _tNix[moment].position);

        if (moment == 0)
        {
            if (_tKitchen.triggerActive)
            {
                if (!beenInKitchen)
                {
                    beenInKitchen = true;
                }
                // Either condition starts the side step: looking within 35 degrees, or being
                // closer than 5 units even without looking.
                if (ifLooking.angle < 35f || disPlaNix < 5)
                {
                    if (!sideStep)
                    {
                        sideStep = true;
                        StartCoroutine(SideStepAndGoneIE());
                        StartCoroutine(StartMoment2IE());
                    }
                }
            }
        }
        else
        {
            if (!goAway)
            {
                // Triggered within 10 units, or once timesUp is set by the 5 s look timer or the
                // 300 s timer in StartMoment2IE.
                if (disPlaNix < 10 || timesUp)
                {
                    goAway = true;
                    StartCoroutine(NixDownIE());

                    if (!Player.Posting)
                    {
                        if (_goPostPic != null)
                        {
                            if (_goPostPic.activeSelf)
                            {
                                _goPostPic.SetActive(false);
                            }
                        }
                    }

                    if (_goPostTxt != null)
                    {
                        StartCoroutine(WaitAndShowPostTxt());
                        _audioCtrl.StopStartAnimalSounds(true);
                    }
                }

                if (!lookTimeStart)
                {
                    if (ifLooking.angle < 10f)
                    {
                        lookTimeStart = true;
                        StartCoroutine(LookingTimerIE());
                    }
                }
            }
        }

        if (beenInKitchen)
        {
            if (gc.lookingCloser || Player.Posting)
            {
                // A null currentPostComp also counts as a different post, so looking closer with
                // no post set ends the scene here.
                if (Player.currentPostComp != _psNix01[0] && Player.currentPostComp != _psNix01[1])
                {
                    if (_goPostPic != null) { _goPostPic.SetActive(false); }
                    if (_goPostTxt != null) { _goPostTxt.SetActive(false); }
                    _audioCtrl.StopStartAnimalSounds(true);
                    _goSaveIfNoPosts.SetActive(true);

                    this.enabled = false;
                }
            }
        }
    }

    private void LateUpdate()
    {
        if (!look)
        {
            Vector3 DirectionToLookAt = _headjoint[moment].position - _tPlayer.position;
            // A Slerp factor of 1 sets the rotation outright each frame, overriding the animated
            // head pose.
            _headjoint[moment].rotation = Quaternion.Slerp(_headjoint[moment].rotation, Quaternion.LookRotation(-DirectionToLookAt), 1f);
        }
    }


    
    IEnumerator SideStepAndGoneIE()
    {
        _tKitchen.enabled = false;

        yield return new WaitForSeconds(1f);
        _animSide.enabled = true;

        yield return new WaitForSeconds(1f);
        _tNix[0].gameObject.SetActive(false);
    }

    IEnumerator StartMoment2IE()
    {
        while (_tNix[0].gameObject.activeSelf)
            yield return null;

        ifLooking.goToLook = _headjoint[1].gameObject;
        // Waits until the player is turned at least 90 degrees away from the second head before
        // showing it.
        while (ifLooking.angle < 90f)
            yield return null;

        moment = 1;
        _tNix[1].gameObject.SetActive(true);
        _goPostPic.SetActive(true);

        // After 300 s timesUp is set, so the second object leaves even if the player never
        // approaches or looks at it.
        while (!timesUp)
        {
            yield return new WaitForSeconds(300f);
            timesUp = true; break;
        }
    }

    IEnumerator LookingTimerIE()
    {
        while (!goAway)
        {
            // Started by looking within 10 degrees. Five seconds later timesUp sends the object
            // away on the next Update.
            yield return new WaitForSeconds(5f);
            timesUp = true;
        }
    }

    IEnumerator NixDownIE()
    {
        float t = 0f;
        float tA = 1;

        while (t < tA)
        {
            // The object sinks 0.05 units per frame for one second, so the depth depends on frame
            // rate: about 3 units at 60 fps.
            _tNix[1].position = new Vector3(_tNix[1].position.x, _tNix[1].position.y - 0.05f, _tNix[1].position.z);
            t += Time.deltaTime;
            yield return null;
        }
        
        if (_tNix[1].gameObject.activeSelf)
        {
            _tNix[moment].gameObject.SetActive(false);
        }
    }

    IEnumerator WaitAndShowPostTxt()
    {
        // The text post waits until phoneOpen is false, then one more second, before replacing the
        // picture.
        while (GameController.phoneOpen)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        if (_goPostPic != null)
        {
            if (_goPostPic.activeSelf)
            {
                _goPostPic.SetActive(false);
            }
        }
        if (_goPostTxt != null)
        {
            if (!_goPostTxt.activeSelf)
            {
                _goPostTxt.SetActive(true);
            }
        }
    }
}
