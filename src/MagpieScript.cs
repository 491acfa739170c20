/*
 * Runs the magpie's chain of stops: one trigger volume is armed at a time, and when the player
 * enters it the magpie flies the matching FlyPath and the next trigger is armed. The order is
 * floor, wooden bar, front yard, middle yard and back yard, after which the magpie flies away and
 * this object is deactivated. FlyingIE drives each flight and counts stops in stopNumber, which
 * SetActivePosts reads to show, hide or destroy the post objects before and after flights. Update
 * also runs a repeating chatter timer and plays one call when an indoor trigger first fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MagpieScript : MonoBehaviour
{
    [SerializeField] GameObject _goMagpie;

    [SerializeField] GameObject _goKey;

    [Header("Triggers")]
    [SerializeField] GameObject _goTrigFloor;
    [SerializeField] GameObject _goTrigWoodenBar;
    [SerializeField] GameObject _goTrigBackYard;
    [SerializeField] GameObject _goTrigFrontYard;
    [SerializeField] GameObject _goTrigMiddleYard;

    [Header("FlyPaths")]
    [SerializeField] GameObject _p01_OnWoodBar;
    [SerializeField] GameObject _p02_OutOfHouse;
    [SerializeField] GameObject _p03_FrontToMiddleYard;
    [SerializeField] GameObject _p04_MiddleToBackYard;
    [SerializeField] GameObject _p05_FlyAway;

    [Header("Posts")]
    [SerializeField] GameObject _goPost01;
    [SerializeField] GameObject _goPost02After01;
    [SerializeField] GameObject _goPost02No01;
    [SerializeField] GameObject _goPost02After01txt;
    [SerializeField] GameObject _goPost02No01txt;

    private Trigger _trig;
    private string _trigName;

    private bool triggered;

    private Animator _anim;

    private CheckIfLooking _checkIfLooking;

    [SerializeField] MagpieSound MagpieSound;

    [SerializeField] Trigger trig1stIndoorSound;

    bool FirstSoundDone;

    public bool indoorPost;

    /// <summary>
    /// Init
    /// </summary>
    void Start()
    {
        _checkIfLooking = GetComponent<CheckIfLooking>();

        _goMagpie.SetActive(true);

        _goTrigFloor.SetActive(true);
        _goTrigFloor.GetComponent<MeshRenderer>().enabled = false;

        _goTrigWoodenBar.SetActive(false);
        _goTrigWoodenBar.GetComponent<MeshRenderer>().enabled = false;

        _goTrigFrontYard.SetActive(false);
        _goTrigFrontYard.GetComponent<MeshRenderer>().enabled = false;

        _goTrigMiddleYard.SetActive(false);
        _goTrigMiddleYard.GetComponent<MeshRenderer>().enabled = false;

        _goTrigBackYard.SetActive(false);
        _goTrigBackYard.GetComponent<MeshRenderer>().enabled = false;

        // Fly paths start inactive so their FlyPath does not run until FlyingIE enables one.
        if (_p01_OnWoodBar.activeSelf)
        {
            _p01_OnWoodBar.SetActive(false);
        }
        if (_p02_OutOfHouse.activeSelf)
        {
            _p02_OutOfHouse.SetActive(false);
        }
        if (_p03_FrontToMiddleYard.activeSelf)
        {
            _p03_FrontToMiddleYard.SetActive(false);
        }
        if (_p04_MiddleToBackYard.activeSelf)
        {
            _p04_MiddleToBackYard.SetActive(false);
        }
        if (_p05_FlyAway.activeSelf)
        {
            _p05_FlyAway.SetActive(false);
        }

        if(!_goPost01.activeSelf)
        {
            _goPost01.SetActive(true);
        }
        if (_goPost02After01.activeSelf)
        {
            _goPost02After01.SetActive(false);
        }

        if (_goPost02No01.activeSelf)
        {
            _goPost02No01.SetActive(false);
        }

        _anim = _goMagpie.GetComponent<Animator>();

        OnFloor();
    }



    /// <summary>
    /// screen
    /// </summary>
    void Update()
    {
        // triggered stays true from a trigger firing until SetTrigger arms the next one after
        // landing, so no trigger reacts during a flight. Branches compare names, so trigger
        // objects need distinct names; on a clash the earlier branch wins.
        if(!triggered && _trig.triggerActive)
        {
            if (_trigName == _goTrigBackYard.name)
            {
                // Set before SetNextState because FlyingIE reads it synchronously, both in
                // SetActivePosts and in the pre-flight wait.
                flyAwayNoPic = true;
                SetNextState(_goTrigBackYard, null, _p05_FlyAway);
                GetComponent<FollowMagpie>().LookMagpie(5.6f);
            }
            else if (_trigName == _goTrigMiddleYard.name)
            {
                SetNextState(_goTrigMiddleYard, _goTrigBackYard, _p04_MiddleToBackYard);
            }
            else if (_trigName == _goTrigFrontYard.name)
            {
                SetNextState(_goTrigFrontYard, _goTrigMiddleYard, _p03_FrontToMiddleYard);
            }
            else if (_trigName == _goTrigWoodenBar.name)
            {
                // At the wooden bar _checkIfLooking.angle must also be under 15; otherwise the
                // trigger stays armed and is checked again next frame.
                if (_checkIfLooking.angle < 15)
                {
                    // Setting triggered here makes SetNextState skip its own guard, since this
                    // branch already disables the trigger.
                    triggered = true;
                    _goTrigWoodenBar.SetActive(false);
                    GetComponent<FollowMagpie>().LookMagpie(3.7f);

                    if (_goPost01 != null)
                    {
                        Destroy(_goPost01);
                        Debug.Log("Destroy :: " + _goPost01);
                    }

                    StartCoroutine(MagpieTalkIE(2.0f, true));
                    SetNextState(_goTrigWoodenBar, _goTrigFrontYard, _p02_OutOfHouse);
                }
            }
            else if (_trigName == _goTrigFloor.name)
            {
                SetNextState(_goTrigFloor, _goTrigWoodenBar, _p01_OnWoodBar);
            }
        }
        if (makeNoise)
        {
            makeNoise = false;
            // The int overload of Random.Range excludes its maximum, so the delay is a whole 7 to
            // 14 seconds.
            StartCoroutine(MagpieTalkIE(Random.Range(7, 15), false));
        }
        // Plays one call the first time the indoor sound trigger is active, unless a call is
        // already playing.
        if (!FirstSoundDone)
        {
            if (trig1stIndoorSound.triggerActive)
            {
                FirstSoundDone = true;
                if (!MagpieSound.asTalk.isPlaying)
                    MagpieSound.TalkSound();
            }
        }
    }



    #region Pathins

    /// <summary>
    /// On floor...
    /// </summary>
    private void OnFloor()
    {
        SetTrigger(_goTrigFloor);
        _goKey.SetActive(true);

        _anim.SetBool("isIdle", true);
        _anim.SetBool("isFlying", true);
    }

    /// <summary>
    /// Flying...
    /// </summary>
    /// <param name="goTrigNow"></param>
    /// <param name="goTrigNext"></param>
    /// <param name="goFlyPath"></param>
    private void SetNextState(GameObject goTrigNow, GameObject goTrigNext, GameObject goFlyPath)
    {
        // The guard only covers disabling the trigger; the flight coroutine starts on every call,
        // including from MagpieFlyAway.
        if(!triggered)
        {
            triggered = true;
            goTrigNow.SetActive(false);
        }

        StartCoroutine(FlyingIE(goFlyPath, goTrigNext));
    }

    /// <summary>
    /// Set triggers...
    /// </summary>
    /// <param name="GO"></param>
    private void SetTrigger(GameObject GO)
    {
        if(!GO.activeSelf)
            GO.SetActive(true);
        // Update reads only this cached trigger and name, so arming a new trigger replaces the
        // previous one; clearing triggered lets Update react again.
        _trig = GO.GetComponent<Trigger>();
        _trigName = _trig.gameObject.name;
        triggered = false;
    }

    private void StartFlying()
    {
        _anim.SetTrigger("TakeOff");
    }

    public void StartLanding(FlyPath fp)
    {
        // landed is set at once, so FlyPath then only waits for the magpie to come within 0.05
        // units of the end.
        _anim.SetTrigger("Land");
        fp.landed = true;
    }

    /// <summary>
    /// Magpie fly path
    /// </summary>
    /// <returns></returns>
    IEnumerator FlyingIE(GameObject goFlyPath, GameObject goTrig)
    {
        // Runs before any wait, with stopNumber still counting the stop being left.
        SetActivePosts(true);

        // The wooden-bar flight, whose next trigger is the front yard, waits one second before
        // take-off; the fly-away waits too, but only when the back yard trigger started it at stop
        // 5.
        if(_goTrigFrontYard != null && goTrig != null)
        {
            if (goTrig.name == _goTrigFrontYard.name)
            {
                yield return new WaitForSeconds(1.0f);
            }
        }
        else
        {
            if(stopNumber == 5 && flyAwayNoPic)
                yield return new WaitForSeconds(1.0f);
        }

        StartFlying();
        yield return new WaitForSeconds(0.3f);

        FlyPath fp = goFlyPath.GetComponent<FlyPath>();
        goFlyPath.SetActive(true);

        while (!fp.endFlying)
        {
            yield return null;
        }

        // Clearing both triggers keeps a leftover TakeOff or Land from firing at the start of the
        // next flight.
        _anim.ResetTrigger("TakeOff");
        _anim.ResetTrigger("Land");

        goFlyPath.SetActive(false);
        fp.endFlying = false;
        fp.landing = false;
        fp.landed = false;

        if(goTrig != null)
            SetTrigger(goTrig);

        // Across the five flights stopNumber goes 2, 3, 4, 5, 6.
        stopNumber++;

        // this if is for last time for setting new post up
        if (stopNumber < 6)
        {
            // Post changes after landing wait while Player.Posting is true; the final stop skips
            // this wait.
            while(Player.Posting)
            {
                yield return null;
            }
        }

        SetActivePosts(false);
    }

    /// <summary>
    /// STARTFLY true runs before take-off and false after landing. Before flight one, post one's
    /// first child is hidden and resized; after it, that child returns unless indoorPost. Before
    /// flight two, post one and the post-two pair not chosen by indoorPost are destroyed. After
    /// flight four the kept pair's post is shown; before flight five it becomes a text post or its
    /// text is destroyed; after flight five this object is deactivated.
    /// </summary>
    private void SetActivePosts(bool STARTFLY)
    {
        if (STARTFLY)
            switch (stopNumber)
            {
                case 1:
                    if (_goPost01 != null)
                    {
                        _goPost01.transform.GetChild(0).gameObject.SetActive(false);
                     
                        var t = _goPost01.transform.GetChild(0).gameObject.transform;
                        t.localPosition = new Vector3(2.23f, 1f, 2.85f);
                        t.localScale = new Vector3(3.2f, 4.23f, 4.57f);
                    }
                    return;
                case 2:
                    if (_goPost01 != null)
                    {
                        Destroy(_goPost01);
                        Debug.Log("Destroy :: " + _goPost01);
                    }
                    if(indoorPost)
                    {
                        Destroy(_goPost02No01);
                        Debug.Log("Destroy :: " + _goPost02No01);
                        Destroy(_goPost02No01txt);
                        Debug.Log("Destroy :: " + _goPost02No01txt);
                    }
                    else
                    {
                        Debug.Log("Destroy :: " + _goPost02After01);
                        Destroy(_goPost02After01);
                        Debug.Log("Destroy :: " + _goPost02After01txt);
                        Destroy(_goPost02After01txt);
                    }
                    return;

                case 5:
                    // flyAwayNoPic is set only by the back yard trigger, so a fly-away started by
                    // MagpieFlyAway takes the other branch and only destroys the text object.
                    if(flyAwayNoPic)
                    {
                        if (indoorPost)
                        {
                            StartCoroutine(DoTextPostIE(_goPost02After01, _goPost02After01txt));
                        }
                        else
                        {
                            StartCoroutine(DoTextPostIE(_goPost02No01, _goPost02No01txt));
                        }
                    }
                    else
                    {
                        if (indoorPost)
                        {
                            Debug.Log("Destroy :: " + _goPost02After01txt);
                            Destroy(_goPost02After01txt);
                        }
                        else
                        {
                            Debug.Log("Destroy :: " + _goPost02No01txt);
                            Destroy(_goPost02No01txt);
                        }
                    }
                    return;
            }
        else
            switch (stopNumber)
            {
                case 2:
                    if(!indoorPost)
                    {
                        if (_goPost01 != null)
                        {
                            _goPost01.transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }
                    return;

                case 5:
                    if(indoorPost)
                    {
                        _goPost02After01.SetActive(true);
                    }
                    else
                    {
                        _goPost02No01.SetActive(true);
                    }
                    return;
                case 6:
                    gameObject.SetActive(false);
                    return;
            }
    }

    IEnumerator DoTextPostIE(GameObject goClose, GameObject goPostTxt)
    {
        Debug.Log("Destroy :: " + goClose);
        Destroy(goClose);

        // looking is set here because this coroutine starts inside SetNextState, before the back
        // yard branch calls LookMagpie; without it the loop would end at once and the post would
        // be composed immediately.
        GetComponent<FollowMagpie>().looking = true;
        while(GetComponent<FollowMagpie>().looking)
        {
            yield return null;
        }

        // Composes from the PostComposite on the text object's first child once the look sequence
        // has cleared looking.
        GameController.gameCtrl.CompositePostViaScript(goPostTxt.transform.GetChild(0).GetComponent<PostComposite>());
    }

    bool flyAwayNoPic;

    public void MagpieFlyAway()
    {
        SetNextState(_goTrigBackYard, null, _p05_FlyAway);
    }

    #endregion


    #region Talking

    public bool inHouse = true;

    int stopNumber = 1;
    bool makeNoise = true;

    /// <summary>
    /// TALK
    /// </summary>
    /// <returns></returns>
    IEnumerator MagpieTalkIE(float DELAY, bool WhenFlyingOut)
    {
        yield return new WaitForSeconds(DELAY);
        if(WhenFlyingOut)
        {
            // inHouse false switches TalkSound to its outdoor volume rules.
            inHouse = false;
            if(!MagpieSound.asTalk.isPlaying)
                MagpieSound.TalkSound();
        }
        else
        {
            // Chatter plays only when _checkIfLooking.angle is above 75 and no call is already
            // playing.
            if(_checkIfLooking.angle > 75)
            {
                if(!MagpieSound.asTalk.isPlaying)
                    MagpieSound.TalkSound();
            }
            // Only the chatter re-arms the chatter, so one chain runs at a time.
            makeNoise = true;
        }
    }
    #endregion
}
