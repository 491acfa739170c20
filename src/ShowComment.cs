/*
 * Drives one row of a post's comment thread on the phone: it finds its child UI parts, reveals
 * itself through DialogCtrl according to showRule, and sizes and indents itself for nesting levels
 * 1 to 3. ShowMoment is the entry point and runs UpdateVariables on its first call.
 * GetNextComments reveals the following hidden rows and sets gotNextComm. After that, Update's
 * per-frame CommentIsSeen waits until the row is on screen, clears the unseen bookkeeping through
 * SaveTheGame, then disables the component. A reply the player writes goes through WriteAnswer,
 * then SubmitAnswer or CancelAnswer, and each of these resizes the row.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ShowComment : MonoBehaviour {
    //if you can comment in the comments it is a comment if you cant it is a answer.
    public Post post;
    public DialogCtrl dialogCtrl;
    public GameObject goThis;
    public GameObject goCommParent;
    public GameObject goRelatedMainPost;
    public string commentText;
    public int commentLevel;
    public string commentID;
    public string showRule;
    public string commUName;
    public bool canComment;
    /// <summary>
    /// Answer rows start as a collapsed reply slot that the player fills; Update only treats them
    /// as seen once answerSent is true.
    /// </summary>
    public bool thisIsAnswer;
    public string likeAmount;
    public Sprite profPhoto;
    private GameObject _goContent;
    private GameObject _goText;
    private GameObject _goLikes;
    private GameObject _goUser;
    private GameObject _goButReply;
    private GameObject _goButReplyTxt;
    private GameObject _goButShare;
    private GameObject _goButCancel;
    private GameObject _goProfPhoto;
    private GameObject _goBgL01;
    [HideInInspector]
    public GameObject goBgL02;
    [HideInInspector]
    public GameObject goBgL03;
    private GameObject _goBgNewMes;
    private PostMain _scriptPostMainFeed;
    private PostMain _scriptPostMainComm;
    private TextMeshProUGUI _tmpButReplyTxt;
    private TextMeshProUGUI _tmpButShareTxt;
    private TextMeshProUGUI _tmpButCancelTxt;
    private TextMeshProUGUI _tmpTextObj;
    private TextMeshProUGUI _tmpUserObj;
    private TextMeshProUGUI _tmpLikeObj;
    private RectTransform _rtThisObj;
    private RectTransform _rtCommParent;
    private RectTransform _rtContent;
    private RectTransform _rtTextObj;
    private RectTransform _rtLikesObj;
    private RectTransform _rtUserObj;
    private RectTransform _rtButCancel;
    private RectTransform _rtButShare;
    private RectTransform _rtButReply;
    [HideInInspector]
    public bool fromLoad;
    private PhoneScript _scriptPhoneScript;
    /// <summary>
    /// Height handed to DialogCtrl on every show; 60 is used until one of the Height methods
    /// overwrites it.
    /// </summary>
    private float heightWanted = 60;
    /// <summary>
    /// Padding unit for the nested backgrounds; the level offsets use 5, twice this (10) or half of
    /// it (2.5).
    /// </summary>
    private float addWorH = 5f;
    private Color _colorAnswer;
    private Button _butReply;
    private Button _butShare;
    private Button _butCancel;
    private string _startName;
    private string _commentLevel;
    private int _goPosition;
    private float minTime;
    private float maxTime;
    private float _waitingTime;
    private float heightCommTxt;
    /// <summary>
    /// Height kept for the empty reply slot and restored by HeightOnlyWriteButton. UpdateVariables
    /// stores the reply button's height here, and SubmitAnswer stores the row's height at submit
    /// time.
    /// </summary>
    public float heightIfNot0 = 0f;
    public bool ShowProcessStarted = false;
    public bool showRuleBool = false;
    public bool gotNextComm = false;
    public bool bgInProcess = false;
    public bool commAnimDone = false;
    private bool answerSent = false;

    /// <summary>
    /// Reads _goButReply, which only UpdateVariables assigns, so ShowMoment has to have run before
    /// this component's first Start.
    /// </summary>
    void Start() {
        _rtThisObj = goThis.GetComponent<RectTransform>();
        _colorAnswer = _goButReply.GetComponent<Image>().color;
        _scriptPhoneScript = GameObject.Find("Canvas").gameObject.transform.Find("Panel_Phone").gameObject.GetComponent<PhoneScript>();
        _butCancel = _goButCancel.GetComponent<Button>();
        _butShare = _goButShare.GetComponent<Button>();
    }

    /// <summary>
    /// Polls every frame once commAnimDone is set; a player answer only counts after it is
    /// submitted. CommentIsSeen disables the component when it finishes, which ends this polling.
    /// </summary>
    void Update() {
        if (commAnimDone) {
            if (!thisIsAnswer || answerSent) {
                CommentIsSeen();
            }
        }
    }

    /// <summary>
    /// Resolves the child parts by their fixed names under goThis and Content, fills in the text,
    /// user name, photo and likes, and then hides every part so they can be revealed one at a time
    /// later.
    /// </summary>
    void UpdateVariables() {
        //gameobjects & trans
        _goContent = goThis.transform.Find("Content").gameObject;
        _goText = _goContent.transform.Find("Text").gameObject;
        _goLikes = _goContent.transform.Find("Likes").gameObject;
        _goUser = _goContent.transform.Find("User").gameObject;
        _goButReply = _goContent.transform.Find("Button_Reply").gameObject;
        _goButReplyTxt = _goButReply.transform.Find("Text_Comment").gameObject;
        _goButShare = _goButReply.transform.Find("Button_Share").gameObject;
        _goButCancel = _goButShare.transform.Find("Button_Cancel").gameObject;
        _goProfPhoto = _goContent.transform.Find("Image").gameObject;
        _goBgL01 = goThis.transform.Find("BgL01").gameObject;
        goBgL02 = goThis.transform.Find("BgL02").gameObject;
        goBgL03 = goThis.transform.Find("BgL03").gameObject;
        _goBgNewMes = goThis.transform.Find("BgNewMess").gameObject;
        //textmeshpro
        _tmpTextObj = _goText.GetComponent<TextMeshProUGUI>();
        _tmpUserObj = _goUser.GetComponent<TextMeshProUGUI>();
        _tmpLikeObj = _goLikes.GetComponent<TextMeshProUGUI>();
        _tmpButReplyTxt = _goButReplyTxt.GetComponent<TextMeshProUGUI>();
        _tmpButShareTxt = _goButShare.transform.Find("Text").gameObject.GetComponent<TextMeshProUGUI>();
        _tmpButCancelTxt = _goButCancel.transform.Find("Text").gameObject.GetComponent<TextMeshProUGUI>();
        //rect transform
        _rtThisObj = goThis.GetComponent<RectTransform>();
        _rtCommParent = goCommParent.GetComponent<RectTransform>();
        _rtContent = _goContent.GetComponent<RectTransform>();
        _rtTextObj = _goText.GetComponent<RectTransform>();
        _rtUserObj = _goUser.GetComponent<RectTransform>();
        _rtLikesObj = _goLikes.GetComponent<RectTransform>();
        _rtButCancel = _goButCancel.GetComponent<RectTransform>();
        _rtButShare = _goButShare.GetComponent<RectTransform>();
        _rtButReply = _goButReply.GetComponent<RectTransform>();
        //scripts
        _butReply = _goButReply.GetComponent<Button>();
        // Sibling index captured at setup; GetNextComments and CommentIsSeen compare against it,
        // so the row must keep this position afterwards.
        _goPosition = goThis.transform.GetSiblingIndex();
        //changes on gameobjects
        _tmpTextObj.text = commentText;
        _tmpUserObj.text = commUName;
        _goProfPhoto.GetComponent<Image>().sprite = profPhoto;
        _goLikes.GetComponent<LikeButton>().SetVariablesLikeElement(null);
        // Restores the player's own like when the row comes from a save. Any playerLikes entry
        // that contains this object's name as a substring counts, and the break keeps it to at
        // most one added like.
        if (fromLoad) {
            SaveLoadObjs thisLoader = SaveTheGame.saveGame.slo;
            for (int i = 0; i < thisLoader.playerLikes.Count; i++) {
                if (thisLoader.playerLikes[i].Contains(goThis.name)) {
                    _goLikes.GetComponent<LikeButton>().AddYourLike();
                    break;
                }
            }
        }
        // Measures the comment's wrapped height by placing it briefly in the reply text field,
        // then clears the field so it starts empty for typing; HeightWrittenAnswer uses the
        // measured value.
        _tmpButReplyTxt.text = commentText;
        heightCommTxt = _tmpButReplyTxt.preferredHeight;
        _tmpButReplyTxt.text = "";
        // commentID needs at least 8 characters: _startName keeps everything but the last 8 and
        // _commentLevel keeps the last 8. For example, a 12-character ID splits into 4 + 8.
        _startName = commentID.Remove(commentID.Length - 8);
        _commentLevel = commentID.Remove(0, _startName.Length);
        _goButShare.SetActive(false);
        _goContent.SetActive(true);
        _goUser.SetActive(false);
        _goText.SetActive(false);
        _goLikes.SetActive(false);
        _goProfPhoto.SetActive(false);
        _goButReply.SetActive(false);
        _goButReplyTxt.SetActive(false);
        _goButShare.SetActive(false);
        _goButCancel.SetActive(true);
        _goBgNewMes.SetActive(true);
        // Moves the new-message highlight under the deepest visible background for this level; the
        // next lines zero its left and right offsets so it stretches across that new parent.
        if (commentLevel == 1) {
            goBgL02.SetActive(false);
            goBgL03.SetActive(false);
            _goBgNewMes.transform.SetParent(_goBgL01.transform);
        } else if (commentLevel == 2) {
            goBgL02.SetActive(true);
            goBgL03.SetActive(false);
            _goBgNewMes.transform.SetParent(goBgL02.transform);
        } else if (commentLevel == 3) {
            goBgL02.SetActive(true);
            goBgL03.SetActive(true);
            _goBgNewMes.transform.SetParent(goBgL03.transform);
        }
        RectTransform _rtBgNewMes = _goBgNewMes.GetComponent<RectTransform>();
        _rtBgNewMes.offsetMax = new Vector2(0, _rtBgNewMes.offsetMax.y);
        _rtBgNewMes.offsetMin = new Vector2(0, _rtBgNewMes.offsetMin.y);
        _rtThisObj.localScale = new Vector3(1, 1, 1);
        WidthOfTheElement();
        //height if comment is answers or not
        if (thisIsAnswer) {
            Destroy(_goBgNewMes);
            heightIfNot0 = _rtButReply.sizeDelta.y; //save for when the player writes its own answer
            if (commentLevel == 2) {
                goBgL02.SetActive(false);
            } else if (commentLevel == 3) {
                goBgL03.SetActive(false);
            }
            _rtThisObj.sizeDelta = new Vector2(_rtThisObj.sizeDelta.x, 0);
            HeightAnswerNotSend();
        }
        // Rows that are already seen get no highlight; GetNextComments also raises no notification
        // for them.
        if (showRule.Contains("SEEN")) {
            Destroy(_goBgNewMes);
        }
    }

    /// <summary>
    /// The branches are checked in order. WAIT shows the row after a random delay, even when
    /// showRuleBool is set. A BOOL-flagged row activates a trigger object instead of showing. An
    /// unsent answer reveals its reply button after 1.2 s. SEEN or NOW shows the row at once. A
    /// rule of exactly END shows it instantly without DialogCtrl and sizes it. Any other rule goes
    /// to DialogCtrl with no delay.
    /// </summary>
    public void ShowMoment() {
        ShowProcessStarted = true;
        // _goContent stays null until the first UpdateVariables, so the setup runs only once per
        // row.
        if (_goContent == null) {
            UpdateVariables();
        }
        if (showRule.Contains("WAIT")) {
            GetWaitingTime();
            dialogCtrl.ShowCommentAnswerOrPost(true, _waitingTime, goThis, this, _rtThisObj, heightWanted, _goUser, _goText, _goLikes, _goProfPhoto);
        } else if (showRuleBool) {
            ActivateTriggerObject();
        } else {
            if (thisIsAnswer) {
                _waitingTime = 1.2f;
                dialogCtrl.ShowCommentAnswerOrPost(false, _waitingTime, goThis, this, _rtThisObj, heightWanted, _goButReply, null, null, null);
            } else if (showRule.Contains("SEEN") || showRule.Contains("NOW")) {
                dialogCtrl.ShowCommentAnswerOrPost(true, 0f, goThis, this, _rtThisObj, heightWanted, _goUser, _goText, _goLikes, _goProfPhoto);
            } else if (showRule == "END") {
                _goUser.SetActive(true);
                _goText.SetActive(true);
                _goLikes.SetActive(true);
                _goProfPhoto.SetActive(true);
                SetTheRightHeight();
                if (!goThis.activeSelf) {
                    goThis.SetActive(true);
                }
            } else {
                dialogCtrl.ShowCommentAnswerOrPost(false, 0, goThis, this, _rtThisObj, heightWanted, _goUser, _goText, _goLikes, _goProfPhoto);
            }
        }
    }

    /// <summary>
    /// Bumps the comment counts on the feed post and on the comment parent's child 1, then reveals
    /// hidden siblings. The row directly after this one is shown if it has not started, and the
    /// search stops there if it has the same level. Otherwise the search goes on to the first later
    /// hidden row of the same level. For example, at index 3 level 1: index 4 (level 2) is shown,
    /// index 5 (level 2) is skipped, index 6 (level 1) is shown, and the search stops.
    /// </summary>
    public void GetNextComments() {
        Debug.Log(goThis.name + " :: Getting Next Comments");
        _scriptPostMainFeed = goRelatedMainPost.GetComponent<PostMain>();
        _scriptPostMainFeed.AddToCommentAmount();
        _scriptPostMainComm = goCommParent.transform.GetChild(1).gameObject.GetComponent<PostMain>();
        _scriptPostMainComm.AddToCommentAmount();
        Likes.likes.StartLikeOperation(_goLikes, null, goCommParent.GetComponent<LikeAmounts>(), goThis);
        // Each notification raised here is matched by a false call in CommentIsSeen, which checks
        // the same answer and SEEN conditions.
        if (!thisIsAnswer && !showRule.Contains("SEEN")) {
            Debug.Log(goThis.name + " :: is making a notification!!");
            dialogCtrl.PhoneCommNotification(true);
            _scriptPostMainFeed.PostCommNotification(true); //substract to the message after the question is seen
            _scriptPostMainComm.PostCommNotification(true);
        }
        for (int i = 0; i < goCommParent.transform.childCount; i++) {
            GameObject thisChild = goCommParent.transform.GetChild(i).gameObject;
            // Active children are skipped entirely, so only hidden rows can be revealed or end the
            // search.
            if (!thisChild.activeSelf) {
                ShowComment thisShowComm = thisChild.GetComponent<ShowComment>();
                if (i == (_goPosition + 1)) {
                    if (!thisShowComm.ShowProcessStarted) {
                        if (thisShowComm.showRule.Contains("BOOL")) {
                            thisShowComm.showRuleBool = true;
                        }
                        thisShowComm.ShowMoment();
                        if (commentLevel == thisShowComm.commentLevel) {
                            break;
                        }
                    }
                }
                // If the next same-level row has already started, nothing more is shown; otherwise
                // it is shown. Either way the search ends here.
                if (commentLevel == thisShowComm.commentLevel && i > (_goPosition + 1)) {
                    if (thisShowComm.ShowProcessStarted) {
                        break;
                    } else {
                        if (thisShowComm.showRule.Contains("BOOL")) {
                            thisShowComm.showRuleBool = true;
                        }
                        thisShowComm.ShowMoment();
                        break;
                    }
                }
            }
        }
        // Set last; CommentIsSeen relies on this flag to know that _scriptPostMainFeed and
        // _scriptPostMainComm are assigned.
        gotNextComm = true;
    }

    /// <summary>
    /// Works in two phases over successive frames. First, while bgInProcess is false, it waits
    /// until this row is inside the visible part of the open container. Then, once gotNextComm is
    /// set, it clears the unseen or unsent entry, fades the highlight and disables the component.
    /// </summary>
    void CommentIsSeen() {
        if (bgInProcess) {
            if (gotNextComm) {
                if (!thisIsAnswer) {//if its an comment or no isAnwer
                    SaveTheGame.saveGame.RemoveFromUnseenList(goThis);
                    if (_goBgNewMes != null) {
                        _goBgNewMes.GetComponent<BgFadeAway>().enabled = true;
                    }
                    if (!showRule.Contains("SEEN")) {
                        dialogCtrl.PhoneCommNotification(false);
                        _scriptPostMainFeed.PostCommNotification(false);
                        _scriptPostMainComm.PostCommNotification(false);
                    }
                    enabled = false;
                }
                if (answerSent) {//if its an answer submitted by the player
                    SaveTheGame.saveGame.RemoveFromNotSentAnswList(goThis);
                    enabled = false;
                }
                // When this row is the last child of its parent, the whole post is removed from
                // the unseen-post list.
                if ((goCommParent.transform.childCount - 1) == _goPosition) {
                    SaveTheGame.saveGame.RemoveFromUnseenPostList(goCommParent);
                }
            }
        } else {
            //this checks if the comments are the last ones and if the players can see them in the screen
            if (goCommParent == _scriptPhoneScript.nowViewCont.gameObject) {
                if (_scriptPhoneScript.nowViewCont.sizeDelta.y > _scriptPhoneScript.nowViewport.sizeDelta.y) {
                    float position = _rtThisObj.localPosition.y;
                    position = Mathf.Abs(position);
                    float aboveLimit = _scriptPhoneScript.nowViewCont.localPosition.y - 100f;
                    float belowLimit = _scriptPhoneScript.nowViewport.sizeDelta.y + aboveLimit;
                    if (position < belowLimit && position > aboveLimit) {
                        bgInProcess = true;
                    }
                } else {
                    bgInProcess = true;
                }
            }
        }
    }

    /// <summary>
    /// Makes the reply button non-interactive and ignores raycasts on it while DialogCtrl reveals
    /// the typing text and the share button.
    /// </summary>
    public void WriteAnswer() {
        _butReply.interactable = false;
        _goButReply.GetComponent<Image>().raycastTarget = false;
        dialogCtrl.ShowCommentAnswerOrPost(false, 0f, goThis, this, _rtThisObj, heightWanted, _goButReplyTxt, _goButShare, null, null);
    }

    /// <summary>
    /// Finalizes a player reply. It stores the current row height in heightIfNot0, reveals the row
    /// as a normal comment, turns back on the level backgrounds hidden in UpdateVariables and
    /// re-applies the indent. Setting answerSent lets Update mark the row as seen.
    /// </summary>
    public void SubmitAnswer() {
        dialogCtrl.TypingReplyScript = null;
        _goButShare.SetActive(false);
        _goButReply.SetActive(false);
        heightIfNot0 = _rtThisObj.sizeDelta.y;
        dialogCtrl.ShowCommentAnswerOrPost(true, 0f, goThis, this, _rtThisObj, heightWanted, _goUser, _goLikes, _goProfPhoto, _goText);
        if (commentLevel == 2) {
            goBgL02.SetActive(true);
            goBgL03.SetActive(false);
        } else if (commentLevel == 3) {
            goBgL02.SetActive(true);
            goBgL03.SetActive(true);
        }
        WidthOfTheElement();
        answerSent = true;
    }

    /// <summary>
    /// Undoes WriteAnswer. With the share button hidden and the reply button still active,
    /// SetTheRightHeight falls through to HeightOnlyWriteButton, which re-enables the reply button
    /// at its saved height.
    /// </summary>
    public void CancelAnswer() {
        dialogCtrl.TypingReplyScript = null;
        _butCancel.interactable = false;
        _butShare.interactable = false;
        _tmpButReplyTxt.text = "";
        _goButReplyTxt.SetActive(false);
        _goText.SetActive(false);
        _goButShare.SetActive(false);
        SetTheRightHeight();
    }

    /// <summary>
    /// Picks a layout from whichever part is visible, checked in this order. Visible likes mean a
    /// shown comment. A visible share button means the player is composing, so the text is typed
    /// through DialogCtrl first. A reply button on its own means an empty slot. The forced rebuild
    /// lets the parent place the sibling rows using the new height within the same frame.
    /// </summary>
    public void SetTheRightHeight() {
        if (_goLikes.activeSelf) {
            HeightCommentAndAnswer();
        } else if (_goButShare.activeSelf) {
            dialogCtrl.Typewrite(null, this, commentText, _tmpButReplyTxt, _butShare, _butCancel, null);
            HeightWrittenAnswer();
        } else if (_goButReply.activeSelf) {
            _butReply.interactable = true;
            _goButReply.GetComponent<Image>().raycastTarget = true;
            HeightOnlyWriteButton();
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(_rtCommParent);
    }

    /// <summary>
    /// The delay bounds come from the first of max, med or min found in showRule. Unity's float
    /// Random.Range can return either bound, so med gives 6 to 10 s. If none is found, the previous
    /// bounds stay, which are 0 and 0 at first.
    /// </summary>
    void GetWaitingTime() {
        //get the waiting time for the incoming comment
        if (showRule.Contains("max")) {
            minTime = 10;
            maxTime = 15;
        } else if (showRule.Contains("med")) {
            minTime = 6;
            maxTime = 10;
        } else if (showRule.Contains("min")) {
            minTime = 2;
            maxTime = 5;
        }
        _waitingTime = Random.Range(minTime, maxTime);
        Debug.Log("wait time for incoming message is now " + _waitingTime);
    }

    void ActivateTriggerObject() {
        //this triggers will trigger after the comments have been writen in the screen.
        string postNumb = post.name.Remove(0, 4).Remove(2);
        string sentence = null;
        // The last listBools entry that contains showRule wins. Its first 11 characters are
        // dropped, leaving the name searched for among the trigger children. sentence stays null
        // if no entry contains showRule.
        for (int i = 0; i < post.listBools.Count; i++) {
            if (post.listBools[i].Contains(showRule)) {
                sentence = post.listBools[i].Remove(0, 11);
            }
        }
        if (postNumb == "00") {
            FindRightTriggerGO(dialogCtrl.P00_Bools, sentence);
        } else if (postNumb == "01") {
            FindRightTriggerGO(dialogCtrl.P01_Bools, sentence);
        } else if (postNumb == "02") {
            FindRightTriggerGO(dialogCtrl.P02_Bools, sentence);
        } else if (postNumb == "03") {
            FindRightTriggerGO(dialogCtrl.P03_Bools, sentence);
        }
    }

    /// <summary>
    /// Activates every child whose name contains TRIGGNAME, not just the first match, and points
    /// each one's RelatedCommentObject at this row.
    /// </summary>
    void FindRightTriggerGO(GameObject PARENT, string TRIGGNAME) {
        for (int i = 0; i < PARENT.transform.childCount; i++) {
            GameObject thisChild = PARENT.transform.GetChild(i).gameObject;
            if (thisChild.name.Contains(TRIGGNAME)) {
                RelatedCommentObject scriptRelatedComm = thisChild.GetComponent<RelatedCommentObject>();
                scriptRelatedComm.RelatedCommentObj = goThis;
                thisChild.SetActive(true);

            }
        }
    }

    /// <summary>
    /// Content height is the user line plus the text's preferred height, raised to the photo
    /// column's height when that is taller. The photo column is the photo height minus its top
    /// offset plus the likes height. For example, user 20 + text 40 = 60 against photo 50 - (-5) +
    /// likes 15 = 70 gives 70; the level padding and 30 are added afterwards.
    /// </summary>
    void HeightCommentAndAnswer() {
        //heigth for all comments
        heightWanted = _rtUserObj.sizeDelta.y + _tmpTextObj.preferredHeight;
        RectTransform _rtProfPhoto = _goProfPhoto.GetComponent<RectTransform>();
        float otherAxidHeight = _rtProfPhoto.sizeDelta.y - _rtProfPhoto.offsetMax.y + _tmpLikeObj.preferredHeight;
        _rtTextObj.localPosition = new Vector3(0, -_rtUserObj.sizeDelta.y, 0);
        if (heightWanted < otherAxidHeight) {
            heightWanted = otherAxidHeight;
        }
        // Takes the last 8 characters of commentID. The character at index 5 (level 2) or index 7
        // (level 3) minus 48 is that digit's numeric value. A value above 1 makes this row adjust
        // the row above it through RemoveBgPaddingCommGameObgAbove.
        string nextLevel = commentID.Remove(0, commentID.Length - 8);
        if (commentLevel == 1) {
            _goBgL01.GetComponent<RectTransform>().offsetMax = new Vector2(0, -(addWorH * 2));
            _rtContent.offsetMax = new Vector2(_rtContent.offsetMax.x, -(addWorH * 2));
        } else if (commentLevel == 2) {
            RectTransform _rtBgL02 = goBgL02.GetComponent<RectTransform>();
            _rtBgL02.offsetMax = new Vector2(-addWorH, -addWorH);
            _rtBgL02.offsetMin = new Vector2(_rtBgL02.offsetMin.x, addWorH);
            heightWanted += addWorH;
            _rtContent.offsetMax = new Vector2(_rtContent.offsetMax.x, -addWorH);
            if (nextLevel[5] - 48 > 1) {
                RemoveBgPaddingCommGameObgAbove(0, addWorH, 2);
                int siblingOfAbove = goThis.transform.GetSiblingIndex() - 1;
                GameObject aboveComm = goCommParent.transform.GetChild(siblingOfAbove).gameObject;
                if (aboveComm.GetComponent<ShowComment>().commentLevel > 2) {
                    // The negative size grows the level-3 row above by addWorH, while its L03
                    // bottom offset is set to addWorH.
                    RemoveBgPaddingCommGameObgAbove(addWorH, -addWorH, 3);
                }
            } else {
                _rtContent.offsetMax = new Vector2(_rtContent.offsetMax.x, 0);
                _rtBgL02.offsetMax = new Vector2(_rtBgL02.offsetMax.x, 0);
            }
        } else if (commentLevel == 3) {
            RectTransform _rtBgL02 = goBgL02.GetComponent<RectTransform>();
            _rtBgL02.offsetMax = new Vector2(-addWorH, _rtBgL02.offsetMax.y);
            _rtBgL02.offsetMin = new Vector2(_rtBgL02.offsetMin.x, addWorH);
            RectTransform _rtBgL03 = goBgL03.GetComponent<RectTransform>();
            _rtBgL03.offsetMax = new Vector2(-(addWorH + addWorH), 0);
            _rtBgL03.offsetMin = new Vector2(_rtBgL03.offsetMin.x, addWorH + addWorH);
            heightWanted += addWorH;
            _rtContent.offsetMax = new Vector2(_rtContent.offsetMax.x, 0);
            if (nextLevel[7] - 48 > 1) {
                RemoveBgPaddingCommGameObgAbove(0, addWorH, 2);
                RemoveBgPaddingCommGameObgAbove(addWorH / 2, addWorH / 2, 3);
            } else {
                RemoveBgPaddingCommGameObgAbove(0, addWorH, 2);
            }
        }
        _rtThisObj.sizeDelta = new Vector2(_rtThisObj.sizeDelta.x, heightWanted + 30); //the second 30 is the CommParent padding
    }

    /// <summary>
    /// Adjusts the previous sibling row. It sets the bottom offset of that row's level-2 background
    /// (BGLEVEL 2) or level-3 background (any other value) to bgOFFSET, and shrinks the row's
    /// height by goSize. This row must not be the first child, and the row above must have a
    /// ShowComment.
    /// </summary>
    void RemoveBgPaddingCommGameObgAbove(float bgOFFSET, float goSize, int BGLEVEL) {
        int siblingOfAbove = goThis.transform.GetSiblingIndex() - 1;
        GameObject aboveComm = goCommParent.transform.GetChild(siblingOfAbove).gameObject;
        RectTransform _rtAboveThis = aboveComm.GetComponent<RectTransform>();
        RectTransform _rtCAboveBg;
        if (BGLEVEL == 2) {
            _rtCAboveBg = aboveComm.GetComponent<ShowComment>().goBgL02.GetComponent<RectTransform>();
        } else {
            _rtCAboveBg = aboveComm.GetComponent<ShowComment>().goBgL03.GetComponent<RectTransform>();
        }
        _rtCAboveBg.offsetMin = new Vector2(_rtCAboveBg.offsetMin.x, bgOFFSET);
        _rtAboveThis.sizeDelta = new Vector2(_rtAboveThis.sizeDelta.x, _rtAboveThis.sizeDelta.y - goSize);
    }

    /// <summary>
    /// The slot height is the saved heightIfNot0 plus the button's bottom offset, for example 40 +
    /// 10 = 50.
    /// </summary>
    void HeightOnlyWriteButton() {
        //height for the "write reply" button
        heightWanted = heightIfNot0;
        _rtButReply.sizeDelta = new Vector2(_rtButReply.sizeDelta.x, heightWanted);
        heightWanted = _rtButReply.offsetMin.y + heightIfNot0;
        _rtThisObj.sizeDelta = new Vector2(_rtThisObj.sizeDelta.x, heightWanted);
    }

    /// <summary>
    /// The button grows to the share row's height plus the measured comment height, and the row
    /// adds the button's bottom offset. For example, share 30 + text 45 = 75 for the button, and 85
    /// for the row with an offset of 10.
    /// </summary>
    void HeightWrittenAnswer() {
        //height for the "write reply" box
        heightWanted = _rtButShare.sizeDelta.y + heightCommTxt;
        _rtButReply.sizeDelta = new Vector2(_rtButReply.sizeDelta.x, heightWanted);
        heightWanted = _rtButShare.sizeDelta.y + _rtButReply.offsetMin.y + heightCommTxt;
        _rtThisObj.sizeDelta = new Vector2(_rtThisObj.sizeDelta.x, heightWanted);
    }

    /// <summary>
    /// Indents the content to the left edge of the deepest level background. At level 3 the reply
    /// button is indented as well; level 1 keeps its full width.
    /// </summary>
    void WidthOfTheElement() {
        if (commentLevel > 1) {
            if (commentLevel == 2) {
                float posX = goBgL02.GetComponent<RectTransform>().offsetMin.x;
                _rtContent.offsetMin = new Vector2(posX, 0);

            } else if (commentLevel == 3) {
                float posX = goBgL03.GetComponent<RectTransform>().offsetMin.x;
                _rtContent.offsetMin = new Vector2(posX, 0);
                _rtButReply.offsetMin = new Vector2(posX, _rtButReply.offsetMin.y);
            }
        }
    }

    /// <summary>
    /// Sizing for an unsent answer slot. It follows HeightCommentAndAnswer's adjustment of the row
    /// above, but at level 3, when the digit is above 1, it sets the L03 background above to offset
    /// 0 and shrinks that row by addWorH, instead of using half the padding.
    /// </summary>
    void HeightAnswerNotSend() {
        string nextLevel = commentID.Remove(0, commentID.Length - 8);
        if (commentLevel == 2) {
            if (nextLevel[5] - 48 > 1) {
                RemoveBgPaddingCommGameObgAbove(0, addWorH, 2);
                int siblingOfAbove = goThis.transform.GetSiblingIndex() - 1;
                GameObject aboveComm = goCommParent.transform.GetChild(siblingOfAbove).gameObject;
                if (aboveComm.GetComponent<ShowComment>().commentLevel > 2) {
                    RemoveBgPaddingCommGameObgAbove(addWorH, -addWorH, 3);
                }
            }
        } else if (commentLevel == 3) {
            RectTransform _rtBgL02 = goBgL02.GetComponent<RectTransform>();
            _rtBgL02.offsetMax = new Vector2(-addWorH, _rtBgL02.offsetMax.y);
            _rtBgL02.offsetMin = new Vector2(_rtBgL02.offsetMin.x, addWorH);
            if (nextLevel[7] - 48 > 1) {
                RemoveBgPaddingCommGameObgAbove(0, addWorH, 2);
                RemoveBgPaddingCommGameObgAbove(0, addWorH, 3);
            } else {
                RemoveBgPaddingCommGameObgAbove(0, addWorH, 2);
            }
            _rtContent.offsetMin = new Vector2(_rtContent.offsetMax.x, _rtContent.offsetMin.y);
        }

    }

}
