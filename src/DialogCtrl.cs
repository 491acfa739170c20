/*
 * Runs a phone screen's feedback: a badge that counts unseen comments and pops or shrinks with a
 * sound, the timed reveal of comments and answers, a typewriter effect for posts and replies, and
 * a stepped scroll to the top. PhoneCommNotification keeps UnseenComm, and the two badge
 * coroutines use it together with nAnimating so that only one pop runs at a time. CommWaitIE grows
 * a panel, then activates its extra objects, and can chain on to the next comments. Typewrite sets
 * typing and locks the buttons before TypewriteIE starts, because that coroutine loops only while
 * typing is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class DialogCtrl : MonoBehaviour
{
    
    public GameObject PostPrefab;
    public GameObject CommentsPrefab;
    public GameObject CommentPrefab;
    public GameObject cameraMain;

    public List<Post> postList = new List<Post>();

    public int posPosts;
    public int negPosts;

    /// <summary>
    /// Number of unseen comments shown on the badge; decrements are clamped so it never drops below
    /// zero.
    /// </summary>
    [SerializeField]
    private int UnseenComm;
    [SerializeField]
    private GameObject NoticeImg;
    [SerializeField]
    private TextMeshProUGUI _tmpNoticeNro;

    // glue between compos
    private string _previousTxt = "";
    /// <summary>
    /// _previousTxt holds the last composite text that was typed out, and this holds the
    /// CompositeTry last seen for that same text; together they decide whether a composite is
    /// retyped or just set.
    /// </summary>
    private int _postCompTry = 1;

    public ShowComment TypingReplyScript;

    // typewriting
    public bool typing = false;
    public float delay = 0.01f;
    public Button _buttonClosePhone;

    /// <summary>
    /// Static, so one switch mutes the notification sound for every instance.
    /// </summary>
    public static bool playSound = true;
    public static ScaleAnim scaleAnim;

    [Header("Dialog Bools")]
    public GameObject P00_Bools;
    public GameObject P01_Bools;
    public GameObject P02_Bools;
    public GameObject P03_Bools;

    /// <summary>
    /// Badge scales are derived from its starting x scale; for a start of 1 they give min 0.7 and
    /// max 1.15. nAnimating is true while either badge coroutine runs.
    /// </summary>
    private RectTransform _rtNoticeImg;
    private float scaleNorm;
    private float scaleMin;
    private float scaleMax;
    private bool nAnimating = false;

    [Header("Audio")]
    [SerializeField]
    private AudioSource asNotification;

    void Awake()
    {
        // Set in Awake so the static reference exists before any Start runs.
        scaleAnim = GetComponent<ScaleAnim>();
    }

    void Start()
    {
        
        // begin all hidden, and close bool group
        SetChildrenUnActive(P01_Bools);
        NoticeImg.SetActive(false);

        
        // The bounds must be read from the badge's resting scale, before any badge animation
        // changes it.
        _rtNoticeImg = NoticeImg.GetComponent<RectTransform>();
        scaleNorm = _rtNoticeImg.localScale.x;
        scaleMin = scaleNorm - .3f;
        scaleMax = scaleNorm + .15f;
        
    }

    /// <summary>
    /// Pass true for a new comment, which plays the sound if it is enabled and not already playing,
    /// then adds one; pass false for a seen one. At zero the badge shrinks and hides. Otherwise it
    /// is shown and popped, unless a pop is already running, in which case that pop writes the
    /// latest count at its peak.
    /// </summary>
    public void PhoneCommNotification(bool NEWCOMM)
    {
        // update notification
        if (NEWCOMM)
        {
            if (playSound)
            {
                if (!asNotification.isPlaying)
                {
                    asNotification.Play();
                }
            }
            UnseenComm += 1;
        } else
        {
            UnseenComm -= 1;
            if (UnseenComm < 0)
            {
                UnseenComm = 0; 
            }
        }


        if (UnseenComm == 0)
        {
            StartCoroutine(NotificationOutIE());
        } else
        {
            if (!NoticeImg.activeSelf)
            {
                NoticeImg.SetActive(true);
            }
            if (!nAnimating)
            {
                StartCoroutine(NotificationInIE());
            }
        }

    }

    /// <summary>
    /// t rises by deltaTime/0.2, so each Lerp reaches its end after about 0.2 s; Lerp clamps t, so
    /// scale lands exactly on the target and ends the loop. The number changes at the peak, hidden
    /// inside the pop: for a resting scale of 1 it goes 0.7, up to 1.15, back to 1.
    /// </summary>
    IEnumerator NotificationInIE()
    {
        nAnimating = true;
        float t = 0;
        float tAim = 0.2f;
        float scale = scaleMin;
        _rtNoticeImg.localScale = new Vector3(scale, scale, scale);

        while (scale < scaleMax)
        {
            t += Time.deltaTime / tAim;
            scale = Mathf.Lerp(scaleMin, scaleMax, t);
            _rtNoticeImg.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
        _tmpNoticeNro.text = UnseenComm.ToString();

        t = 0;
        while (scale > scaleNorm)
        {
            t += Time.deltaTime / tAim;
            scale = Mathf.Lerp(scaleMax, scaleNorm, t);
            _rtNoticeImg.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }

        nAnimating = false;
    }

    IEnumerator NotificationOutIE()
    {
        nAnimating = true;
        // The count is written first, so the badge shows the current number while it shrinks.
        _tmpNoticeNro.text = UnseenComm.ToString();

        float t = 0;
        float tAim = 0.15f;
        float scale = scaleNorm;

        // Shrinks from normal to min over about 0.15 s, then hides the badge; a comment that came
        // meanwhile pops it again instead.
        while (scale > scaleMin)
        {
            t += Time.deltaTime / tAim;
            scale = Mathf.Lerp(scaleNorm, scaleMin, t);
            _rtNoticeImg.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
        // It hides only if no comment arrived during the shrink.
        if (UnseenComm == 0)
        {
            NoticeImg.SetActive(false);
        }

        nAnimating = false;
        if (UnseenComm > 0)
        {
            StartCoroutine(NotificationInIE());
        }
        yield return null;
    }

    // dialog bools

    private void SetChildrenUnActive(GameObject PARENT)
    {
        // Only direct children are deactivated; deeper descendants keep their own state.
        for (int a = 0; a < PARENT.transform.childCount; a++)
        {
            PARENT.transform.GetChild(a).gameObject.SetActive(false);
        }
    }

    //comments and answers

    public void ShowCommentAnswerOrPost(bool GETNEXTCOMM, float WAITTIME, GameObject SHOWOBJ, ShowComment SHOWSCRIPT, RectTransform RTRANS, 
        float HEIGHT			
        , GameObject GOSHOW01
        , GameObject GOSHOW02
        , GameObject GOSHOW03
        , GameObject GOSHOW04)
    {
        // GOSHOW01 to GOSHOW04 are activated in that order after the panel grows, stopping at the
        // first null.
        StartCoroutine(CommWaitIE(GETNEXTCOMM, WAITTIME, SHOWOBJ, SHOWSCRIPT, RTRANS, HEIGHT
            , GOSHOW01
            , GOSHOW02
            , GOSHOW03
            , GOSHOW04
            ));
    }


    /// <summary>
    /// A comment waits WAITTIME. Unless its showRule contains "SEEN" or "NOW", it is handed to
    /// CommentQueue, and the coroutine waits until something else activates the object; otherwise
    /// it is activated here. An answer instead waits for the sibling above it.
    /// </summary>
    IEnumerator CommWaitIE(bool GETNEXT, float WAITTIME, GameObject GOtoSHOW, ShowComment SCscript, RectTransform RT, float HEIGHT
    ,GameObject GO1
    ,GameObject GO2
    ,GameObject GO3
    ,GameObject GO4)
    {

        if (!SCscript.thisIsAnswer)
        {
            yield return new WaitForSeconds(WAITTIME); // seconds delay

            if (!SCscript.showRule.Contains("SEEN") && !SCscript.showRule.Contains("NOW"))
            {
                GetComponent<CommentQueue>().SetInQue(SCscript);
                while (!GOtoSHOW.activeSelf)
                {
                    yield return null;
                }
            } else
            {
                if (!GOtoSHOW.activeSelf)
                {
                    GOtoSHOW.SetActive(true);
                }
            }

            // Comments not marked SEEN are added to the unseen list; every comment leaves the
            // NotComComm list.
            if (!SCscript.showRule.Contains("SEEN"))
            {
                SaveTheGame.saveGame.AddToUnseenCommList(GOtoSHOW);
            }
            SaveTheGame.saveGame.RemoveFromNotComCommList(GOtoSHOW);
        }
        else
        {

            // This needs the answer to have a sibling above it in goCommParent, which it waits on
            // so that it appears after what it answers.
            int posInParent = GOtoSHOW.transform.GetSiblingIndex();

            GameObject goAbove = SCscript.goCommParent.transform.GetChild(posInParent - 1).gameObject;


            // if go is not active, need to be sure the thing above is animated
            while (!goAbove.activeSelf)
            {                
                yield return null;
            }
            
            yield return new WaitForSeconds(WAITTIME); // seconds delay

            if (!GOtoSHOW.activeSelf)
            {
                GOtoSHOW.SetActive(true);
            }

        }

        // The height grows 5 units every 0.01 s. For a HEIGHT of 12 starting from 0, the steps are
        // 5, 10 and 15 clamped to 12, then one more pass stops the loop. An answer counts from
        // heightIfNot0, but the panel is first set to 0.
        bool anim = true;

        float _growH = 5;
        float _nowH = 0;

        if (SCscript.thisIsAnswer)
        {
            _nowH = SCscript.heightIfNot0;
        }

        RT.sizeDelta = new Vector2(RT.sizeDelta.x, 0);
        while (anim)
        {
            yield return new WaitForSeconds(.01f);
            if (_nowH < HEIGHT)
            {
                _nowH += _growH;
            } else
            {
                anim = false;
            }
            // The last step of 5 may pass HEIGHT; the panel stops at HEIGHT.
            RT.sizeDelta = new Vector2(RT.sizeDelta.x, Mathf.Clamp(_nowH, 0, HEIGHT));
        }
        if (GO1 != null)
        {
            GO1.SetActive(true);
            if (GO2 != null)
            {
                GO2.SetActive(true);
                if (GO3 != null)
                {
                    GO3.SetActive(true);
                    if (GO4 != null)
                    {
                        GO4.SetActive(true);
                    }
                }
            }
        }				

        // The height is fixed after the children are shown. commAnimDone and GetNextComments let
        // the next comments follow only once this one has finished.
        SCscript.SetTheRightHeight();
        SCscript.commAnimDone = true;
        if (GETNEXT)
        {
        SCscript.GetNextComments();
        }				
    }

    // Typewrite

    public void Typewrite(PostComposite PC_POSTING, 
        ShowComment SC_REPLY, 
        string CONTENT, 
        TextMeshProUGUI CONTAINER,
        Button BUTT1, Button BUTT2, Button BUTT3)
    {

        // typing must be true before the coroutine starts, or its loop never runs. The close-phone
        // button is locked along with the others.
        typing = true;

        GameController.gameCtrl.HideTheCursor();
        SetButtonInteractive(BUTT1, BUTT2, BUTT3, false);

        StartCoroutine(TypewriteIE(PC_POSTING, SC_REPLY, CONTENT, CONTAINER, BUTT1, BUTT2, BUTT3));
    }

    IEnumerator TypewriteIE(PostComposite PC, ShowComment SC, string TXT, TextMeshProUGUI CONT,
        Button B1, Button B2, Button B3)
    {
        int posNow = 0;
        bool retake = false;

        // The same text with a higher CompositeTry counts as a retake and is typed again; for
        // example, stored 1 and PC 2 gives a retake and stores 2. New text resets the count to 1.
        if (PC != null)
        {
            if (_previousTxt == TXT)
            {                
                if (_postCompTry < PC.CompositeTry)
                {
                    retake = true;
                }
                _postCompTry = PC.CompositeTry;
            } else
            {
                _postCompTry = 1;                
            }
        }
     
        while (typing)
        {
            // A new reply cancels the reply typing before it and claims TypingReplyScript; later
            // checks against that field let it be cut off in turn.
            if (SC != null) // writing the selected reply
            {
                
                if (TypingReplyScript != null)
                {
                    TypingReplyScript.CancelAnswer(); // reset the last button				
                }
                TypingReplyScript = SC; // inform who is writing now								

                CONT.text = "";
                yield return new WaitForSeconds(0.2f); // pause before comp                  

                // A later reply cancels this one (TypingReplyScript changes) and types instead.
                while (CONT.text.Length < TXT.Length && typing && TypingReplyScript == SC)
                {
                    GetComponent<TypingAudio>().enabled = true;
                    CONT.text = CONT.text + TXT[posNow++];
                    // The audio is disabled once the text is within 3 characters of complete; each
                    // pass enables it again before appending.
                    if (CONT.text.Length > TXT.Length - 3)
                    {
                        if (GetComponent<TypingAudio>().enabled)
                        {
                            GetComponent<TypingAudio>().enabled = false;
                        }
                    }
                    yield return new WaitForSeconds(delay);
                }

            }
            else // not SC
                if ((_previousTxt != TXT) | retake)
                {

                    CONT.text = "";
                    yield return new WaitForSeconds(0.2f); // pause before comp      

                    // Composites are typed out character by character only for the first 3
                    // messages with multiple options, or the first 2 otherwise. After that the
                    // loop is skipped and the full text is set at once.
                    bool typeOut = (PC.messagesTyped < 3 && PC.multiOptions)
                        || (!PC.multiOptions && PC.messagesTyped < 2);

                    while (typeOut && CONT.text.Length < TXT.Length && typing)
                    {
                        GetComponent<TypingAudio>().enabled = true;
                        CONT.text = CONT.text + TXT[posNow++];
                        if (CONT.text.Length > TXT.Length - 3)
                        {
                            if (GetComponent<TypingAudio>().enabled)
                            {
                                GetComponent<TypingAudio>().enabled = false;
                            }
                        }
                        yield return new WaitForSeconds(delay);
                    }
                    CONT.text = TXT;                   
                    _previousTxt = TXT;
                }
                else // same, update - dont erase
                {
                    // Unchanged text that is not a retake is reassigned without being erased or
                    // retyped.
                    CONT.text = TXT;
                }


            yield return new WaitForSeconds(0.2f); // pause after comp

            // A cancelled reply leaves the buttons and the typing flag to the reply typing now.
            if (SC != null && TypingReplyScript != SC)
            {
                yield break;
            }

            // The buttons are unlocked and typing is cleared, so the loop normally runs once per
            // call.
            SetButtonInteractive(B1, B2, B3, true);

            // stop
            typing = false;
        }

        // A cancelled reply exits earlier and skips this; the reply that replaced it shows the
        // cursor.
        GameController.gameCtrl.ShowTheCursor();
    }

    /// <summary>
    /// The close-phone button is always set. B01 to B03 are nested, so a null skips the buttons
    /// after it; a button whose object name contains "Rewrite" is also hidden or shown.
    /// </summary>
    public void SetButtonInteractive(Button B01, Button B02, Button B03, bool ACTIVE)
    {
        _buttonClosePhone.interactable = ACTIVE;
        if (B01 != null)
        {
            B01.interactable = ACTIVE;
            if (B01.gameObject.name.Contains("Rewrite"))
            {
                B01.gameObject.SetActive(ACTIVE);
            }
            
            if (B02 != null)
            {
                B02.interactable = ACTIVE;
                if (B02.gameObject.name.Contains("Rewrite"))
                {
                    B02.gameObject.SetActive(ACTIVE);
                }
                
                if (B03 != null)
                {
                    B03.interactable = ACTIVE;
                    if (B03.gameObject.name.Contains("Rewrite"))
                    {
                        B03.gameObject.SetActive(ACTIVE);
                    }
                }
            }
        }

    }

    // Scroll to top

    public void PhoneScreenButtonTop(RectTransform rectTransform)
    {
        StartCoroutine(ScrollingToTopIE(rectTransform));
    }

    /// <summary>
    /// The content moves down 20 units every 0.01 s until y is 0, and x and z are reset to 0; from
    /// y 50 it goes 30, 10, 0. Nothing moves if y is already 0 or below.
    /// </summary>
    IEnumerator ScrollingToTopIE(RectTransform RT)
    {
        float _delay = 0.01f;
        float _take = 20;
        float _posY = RT.localPosition.y;

        while (_posY > 0)
        {
            _posY -= _take;
            if (_posY < 0)
            {
                _posY = 0;
            }
            RT.localPosition = new Vector3(0, _posY, 0);
            yield return new WaitForSeconds(_delay);
        }
    }
}
