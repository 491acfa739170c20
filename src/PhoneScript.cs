/*
 * Runs a phone UI whose single ScrollRect switches between a post composer, a feed of posts and a
 * comments view. GetVariables must run before any button handler: it finds and caches the child
 * panels by name, hides the composer and comments, points the ScrollRect at the feed and sets the
 * static ready flag. Every screen switch goes through UpdatePhoneScrollCont, which repoints the
 * ScrollRect and records the shown content in nowViewCont. Update then clamps that content's
 * position each frame and toggles the back-to-top button. Posting state is held in static Player
 * fields, read and cleared here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhoneScript : MonoBehaviour
{
    /// <summary>
    /// Doubles as the initialization guard: GetVariables only does its work while this is null.
    /// </summary>
    Player _player;

    GameObject _goPhone;
    GameObject _goPhoneScroll;

    GameObject _goPostComp;
    GameObject _goPostFeed;
    GameObject _goPostComm;
    GameObject _goPostPosts;

    GameObject _goTopBar;

    GameObject _goButtonBackToFeed;

    ScrollRect _srPanelScroll;

    RectTransform _rtPostComm;
    RectTransform _rtPostFeed;
    RectTransform _rtPostPosts;

    /// <summary>
    /// The viewport and content now being tracked; while nowViewCont is null, Update does no
    /// clamping.
    /// </summary>
    public RectTransform nowViewport = null;
    public RectTransform nowViewCont = null;

    /// <summary>
    /// posY is the content's local y read each frame, before any clamping.
    /// </summary>
    [SerializeField] float posY = 0;
    [SerializeField] float ViewportH = 0;
    /// <summary>
    /// extraH is subtracted from the viewport height to give ScrollHMinus.
    /// </summary>
    [SerializeField] float extraH = 100;
    [SerializeField] float ScrollHMinus = 0;

    /// <summary>
    /// Half the viewport height, e.g. ViewportH 800 gives viewHHalf 400 and, with extraH 100,
    /// ScrollHMinus 700.
    /// </summary>
    [SerializeField] float viewHHalf = 0;
    [SerializeField] float scrollH = 0;

    GameObject _goButtonTop;

    GameObject _goCurrentCommPanel;

    [SerializeField] AudioSource buttonSound;

    /// <summary>
    /// Static, so other scripts can read it; it is set to true once and is not reset in this class.
    /// </summary>
    public static bool ready;

    public void GetVariables()
    {
        if(_player == null)
        {
            _player = GameObject.Find("Player").GetComponent<Player>();

            _goPhone = this.gameObject;
            _goPhoneScroll = _goPhone.transform.Find("Panel_Scroll").gameObject;

            _goPostComp = _goPhoneScroll.transform.Find("Panel_PostComp").gameObject;
            _goPostFeed = _goPhoneScroll.transform.Find("Panel_PostFeed").gameObject;
            _goPostPosts = _goPostFeed.transform.Find("Panel_Posts").gameObject;
            _goPostComm = _goPhoneScroll.transform.Find("Panel_PostComm").gameObject;

            _goTopBar = _goPhoneScroll.transform.Find("TopBar").gameObject;

            // The back button starts hidden and is shown only by ViewPostComments.
            _goButtonBackToFeed = _goPhoneScroll.transform.Find("BottomNavBar").gameObject.transform.Find("Button_Back").gameObject; _goButtonBackToFeed.SetActive(false);

            _srPanelScroll = _goPhoneScroll.GetComponent<ScrollRect>();
            _rtPostComm = _goPostComm.GetComponent<RectTransform>();
            _rtPostFeed = _goPostFeed.GetComponent<RectTransform>();
            _rtPostPosts = _goPostPosts.GetComponent<RectTransform>();

            GameObject scrollPanel = this.gameObject.transform.Find("Panel_Scroll").gameObject;
            GameObject GONavBar = scrollPanel.transform.Find("BottomNavBar").gameObject;
            _goButtonTop = GONavBar.transform.Find("Button_Top").gameObject;

            _goButtonTop.SetActive(false);
            // Read from sizeDelta.y, which equals the panel's height only when its anchors do not
            // stretch vertically.
            ViewportH = scrollPanel.GetComponent<RectTransform>().sizeDelta.y;
            ScrollHMinus = ViewportH - extraH; viewHHalf = ViewportH / 2;

            _goPostComp.SetActive(false);
            _goPostFeed.SetActive(true);
            _goPostPosts.SetActive(true);
            _goPostComm.SetActive(false);
            _goTopBar.SetActive(true);
            _goPhoneScroll.SetActive(true);

            // The feed becomes the scrolled content, but nowViewCont stays null until
            // PostCompositeActivePanels or UpdatePhoneScrollCont sets it.
            _srPanelScroll.content = _rtPostPosts;
            _srPanelScroll.viewport = _rtPostFeed;

            ready = true;
        }
    }

    private void OnEnable()
    {
        // Shows the dot cursor only while dialog text is not being typed out.
        if(!GameController.gameCtrl.dialogCtrl.typing)
        {
            CursorUI.cursorUi.DotCursor();
        }
    }

    private void OnDisable()
    {
        // On hiding, the cursor is hidden unless the player is looking closer, in which case the
        // dot cursor stays.
        if(!GameController.gameCtrl.lookingCloser)
        {
            CursorUI.cursorUi.Hide();
        }
        else
        {
            CursorUI.cursorUi.DotCursor();
        }
    }

    void Update()
    {
       if(nowViewCont != null)
        {
            posY = nowViewCont.transform.localPosition.y;

            // A negative y is reset to the top.
            if(posY < 0)
            {
                nowViewCont.transform.localPosition = new Vector3(0,0,0);
            }
            else if(nowViewCont.sizeDelta.y < ScrollHMinus)
            {
                // Content shorter than ScrollHMinus is pinned at the top, so it cannot scroll at
                // all.
                nowViewCont.transform.localPosition = new Vector3(0, 0, 0);
            }
            else if(nowViewCont.sizeDelta.y > ScrollHMinus)
            {
                // The lowest allowed position is content height minus half the viewport: height
                // 2000 with viewHHalf 400 gives 1600, so a posY of 1700 is pulled back to 1600.
                // Content exactly ScrollHMinus tall matches neither branch and is only clamped at
                // the top.
                scrollH = nowViewCont.sizeDelta.y - viewHHalf;
                if (posY > scrollH)
                {
                    nowViewCont.transform.localPosition = new Vector3(0, scrollH, 0);
                }
            }

            // Uses the pre-clamp posY; the scale animation plays only on the frame the button
            // turns on.
            if (posY > 300)
            {
                if(!_goButtonTop.activeSelf)
                {
                    _goButtonTop.SetActive(true);
                    DialogCtrl.scaleAnim.AnimScale(_goButtonTop);
                }                
            }
            else
            {
                if(_goButtonTop.activeSelf)
                {
                    _goButtonTop.SetActive(false);
                }
            }
        }
    }

    public void GoToTopButton()
    {
        ScrollTop();
        buttonSound.Play();
    }

    void ScrollTop()
    {
        // Passes the tracked content, which is null when nothing is being tracked.
        GameController.gameCtrl.dialogCtrl.PhoneScreenButtonTop(nowViewCont);
    }

    public void ClosePhoneButton()
    {
        // Clearing these stops Update from clamping while the phone is closed.
        nowViewCont = null;
        nowViewport = null;

        GameController.gameCtrl.ClosePhone();
    }

    public void CancelPostCompButton()
    {
        buttonSound.Play();

        CancelPost();
    }

    /// <summary>
    /// Returns from the composer to the feed; Player.currentPostComp must be non-null when this
    /// runs.
    /// </summary>
    public void CancelPost()
    {
        _goPostComp.SetActive(false);
        _goPostComm.SetActive(false);

        _goPostFeed.SetActive(true);
        _goTopBar.SetActive(true);

        // Must run before currentPostComp is cleared below.
        Player.currentPostComp.CancelPost();

        Player.Posting = false;
        Player.currentPostComp = null;

        UpdatePhoneScrollCont(_rtPostFeed, _rtPostPosts);
    }

    public void SubmitPostCompButton()
    {
        buttonSound.Play();

        Player.currentPostComp.SubmitPost();

        // The coroutine gets the composite itself, so it keeps a reference after
        // Player.currentPostComp is cleared.
        StartCoroutine(PostElementsReadyIE(Player.currentPostComp));
    }

    /// <summary>
    /// Polls once per frame until the composite reports posted, then switches back to the feed as
    /// CancelPost does, without cancelling anything.
    /// </summary>
    IEnumerator PostElementsReadyIE(PostComposite PS)
    {
        while (!PS.posted)
        {
            yield return null;
        }

        _goPostFeed.SetActive(true);
        _goTopBar.SetActive(true);

        _goPostComp.SetActive(false);
        _goPostComm.SetActive(false);

        Player.Posting = false;
        Player.currentPostComp = null;

        UpdatePhoneScrollCont(_rtPostFeed, _rtPostPosts);

        yield return null;
    }

    public void ViewPostComments(GameObject COMMENTSPANEL)
    {
        buttonSound.Play();

        COMMENTSPANEL.SetActive(true);
        // Remembered so CloseCurrentOpenCommPanel can hide it when returning to the feed.
        _goCurrentCommPanel = COMMENTSPANEL;

        _goPostComm.SetActive(true);

        _goPostComp.SetActive(false);
        _goPostFeed.SetActive(false);

        _goTopBar.SetActive(false);

        _goButtonBackToFeed.SetActive(true); DialogCtrl.scaleAnim.AnimScale(_goButtonBackToFeed);

        // The comments container becomes the viewport and the chosen panel becomes the content.
        UpdatePhoneScrollCont(_rtPostComm, COMMENTSPANEL.GetComponent<RectTransform>());
    }

    public void GoToPostFeedButton()
    {
        buttonSound.Play();

        _goPostComp.SetActive(false);
        _goPostComm.SetActive(false);

        _goPostFeed.SetActive(true);
        _goTopBar.SetActive(true);

        _goButtonBackToFeed.SetActive(false);

        // Hides the comments panel opened by ViewPostComments before scrolling switches back to
        // the feed.
        CloseCurrentOpenCommPanel();

        UpdatePhoneScrollCont(_rtPostFeed, _rtPostPosts);
    }

    public void TogglePostOptionsButton()
    {
        Player.currentPostComp.BrowsingTextOptions();
    }

    public void CloseCurrentOpenCommPanel()
    {
        // Does nothing when no panel is stored; otherwise hides it if it is active and forgets it.
        if(_goCurrentCommPanel != null)
        {
            if(_goCurrentCommPanel.activeSelf)
            {
                _goCurrentCommPanel.SetActive(false);
            }

            _goCurrentCommPanel = null;
        }
    }

    public void PostCompositeActivePanels()
    {
        // While composing, the composer replaces feed and top bar and tracking is cleared so
        // Update leaves it alone; otherwise tracking adopts whatever the ScrollRect currently
        // shows.
        if(Player.Posting)
        {
            _goPostComp.SetActive(true);
            _goPostComm.SetActive(false);

            _goPostFeed.SetActive(false);
            _goTopBar.SetActive(false);

            nowViewCont = null;
            nowViewport = null;
        }
        else
        {
            nowViewCont = _srPanelScroll.content;
            nowViewport = _srPanelScroll.viewport;
        }
    }

    void UpdatePhoneScrollCont(RectTransform VIEWPORT, RectTransform CONTENT)
    {
        // Keeps the ScrollRect and the tracked references pointing at the same pair.
        _srPanelScroll.content = CONTENT;
        _srPanelScroll.viewport = VIEWPORT;

        nowViewCont = CONTENT;
        nowViewport = VIEWPORT;
    }
}
