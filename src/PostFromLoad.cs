/*
 * Rebuilds a saved social-media post on the phone UI while loading. GetPostContent starts a
 * coroutine that waits for the post's text content, chooses the reply thread by mood and lets
 * Characters substitute user ids in the text. SubmitPost then creates a feed copy and a second
 * copy inside a new comments panel, builds the comments, restores like counts and the player's own
 * like from SaveLoadObjs, and links the two like buttons. The public posted flag is cleared at
 * each GetPostContent and set once both copies and all comments exist.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class PostFromLoad : MonoBehaviour
{
    [HideInInspector] public bool posted;
    [HideInInspector] public Post post;

    private SaveLoadObjs slo;
    private GameObject _goPanelFeed;
    private GameObject _goPanelComm;
    private DialogCtrl _dialogCtrl;
    private Characters _characters;

    private Texture2D postImage;
    [HideInInspector] public string postText = "";
    private List<Post.ComL00> postChain;

    private int postCreated;
    [HideInInspector] public bool hasPhoto = true;
    private bool commentsCreated;
    private int creatingComm;

    void Start()
    {
        // SaveLoadObjs must be on this same object; its lists supply likes, unseen comments and
        // unsent answers.
        slo = GetComponent<SaveLoadObjs>();
        // Fixed hierarchy under Canvas: Panel_Posts hosts feed posts and Panel_PostComm hosts
        // comment panels; a missing name makes these chained calls throw.
        GameObject _goScrollPhone = GameObject.Find("Canvas").transform.Find("Panel_Phone").gameObject.transform.Find("Panel_Scroll").gameObject;
        _goPanelFeed = _goScrollPhone.transform.Find("Panel_PostFeed").gameObject.transform.Find("Panel_Posts").gameObject;
        _goPanelComm = _goScrollPhone.transform.Find("Panel_PostComm").gameObject;

        _dialogCtrl = GameController.gameCtrl.dialogCtrl;
        _characters = _dialogCtrl.gameObject.GetComponent<Characters>();
    }

    public void GetPostContent(Post POST, int MOOD, Texture2D photo)
    {
        if (posted) posted = false;
        post = POST;
        // A null photo keeps the image from an earlier call.
        if (photo != null) postImage = photo;
        StartCoroutine(GetPostContentIE(MOOD));
    }

    IEnumerator GetPostContentIE(int mood)
    {
        // Continues only once post.postContentFilled is true, so the Post must set it when its
        // content is ready.
        post.GetDialContentFromTxt();
        while (!post.postContentFilled) yield return null;

        hasPhoto = true;
        if (!post.hasImage) hasPhoto = false;

        // Mood 2 uses the second thread and counts a negative post; mood 1 uses the first and
        // counts a positive one; any other mood uses the first thread uncounted. Element 0 must
        // exist, since its text is the post body.
        if (mood == 2)
        {
            postChain = post.listPost2;
            postText = post.listPost2[0].commDetiles.text;
            _dialogCtrl.negPosts++;
        }
        else
        {
            postChain = post.listPost1;
            postText = post.listPost1[0].commDetiles.text;
            if (mood == 1) _dialogCtrl.posPosts++;
        }

        // Passes this instance along with the text and waits until Characters.checking clears
        // before posting.
        _characters.ReplaceUserId(postText, this);
        while (_characters.checking) yield return null;

        SubmitPost();

        yield return null;
    }

    void SubmitPost()
    {
        _dialogCtrl.postList.Add(post);

        GameObject goCommPanel = Instantiate(_dialogCtrl.CommentsPrefab);
        GameObject newPostPanel = Instantiate(_dialogCtrl.PostPrefab);
        // Only the feed copy has its BgNewMess highlight switched off, so a loaded post shows no
        // new-message fade there.
        GameObject newBgNewMess = newPostPanel.transform.Find("BgNewMess").gameObject;
        newBgNewMess.GetComponent<Image>().enabled = false;
        newBgNewMess.GetComponent<BgFadeAway>().enabled = false;

        CreatePost(newPostPanel, _goPanelFeed, goCommPanel, true);

        // The second copy sits inside the comments panel, with inFeed false.
        GameObject newPostPanelInComm = Instantiate(_dialogCtrl.PostPrefab);
        CreatePost(newPostPanelInComm, goCommPanel, goCommPanel, false);
        goCommPanel.SetActive(false);

        CreateComments(goCommPanel, newPostPanel);

        LikeAmounts goLikes = goCommPanel.GetComponent<LikeAmounts>();
        // likeGO, likesN and likesT are parallel lists: index i gives an object name with its
        // current and total likes, and each name containing this post's id is copied.
        for (int i = 0; i < slo.likeGO.Count; i++)
        {
            if (slo.likeGO[i].Contains(post.pId))
            {
                LikeAmounts.LikeGO likeGO = new LikeAmounts.LikeGO();
                likeGO.goName = slo.likeGO[i];
                likeGO.likesNow = slo.likesN[i];
                likeGO.likesTotal = slo.likesT[i];
                goLikes.likeInfos.Add(likeGO);
            }
        }
        Likes.likes.StartLikeOperation(newPostPanel.GetComponent<PostMain>().pmLikesObj, newPostPanelInComm.GetComponent<PostMain>().pmLikesObj, goLikes, newPostPanelInComm);

        LikeButton likeBtn = newPostPanel.transform.Find("Likes").GetComponent<LikeButton>();
        LikeButton likeBtnInComm = newPostPanelInComm.transform.Find("Likes").GetComponent<LikeButton>();
        likeBtn.SetVariablesLikeElement(likeBtnInComm);
        likeBtnInComm.SetVariablesLikeElement(likeBtn);
        
        // A saved like is stored as p plus the post id; one match is applied, to the comments
        // copy's button.
        string postCode = "p" + post.pId;
        for (int i = 0; i < slo.playerLikes.Count; i++)
        {
            if (slo.playerLikes[i] == postCode)
            {
                likeBtnInComm.AddYourLike();
                break;
            }
        }

        StartCoroutine(WaitingToBePosted());
    }

    void CreatePost(GameObject POSTOBJ, GameObject PARENT, GameObject COMMENTPANEL, bool INFEED)
    {
        POSTOBJ.name = "p" + post.pId;
        POSTOBJ.transform.SetParent(PARENT.transform);

        GameObject goPostImg = POSTOBJ.transform.Find("PostImg").gameObject;
        GameObject goTextOnly = POSTOBJ.transform.Find("TextOnly").gameObject;
        GameObject goTextImg = POSTOBJ.transform.Find("TextImg").gameObject;

        PostMain postInfo = POSTOBJ.GetComponent<PostMain>();
        postInfo.relatedCommPanel = COMMENTPANEL;
        postInfo.UpdatePostMainVariables();
        postInfo.inFeed = INFEED;

        // hasPhoto picks the layout: image with caption text, or the text-only element; the unused
        // elements are deactivated.
        if (hasPhoto)
        {
            RawImage postImg = goPostImg.GetComponent<RawImage>();
            TextMeshProUGUI txt = goTextImg.GetComponent<TextMeshProUGUI>();
            postImg.texture = postImage;
            txt.text = postText;
            goPostImg.SetActive(true);
            goTextImg.SetActive(true);
            goTextOnly.SetActive(false);
        }
        else
        {
            TextMeshProUGUI txt = goTextOnly.GetComponent<TextMeshProUGUI>();
            txt.text = postText;

            goPostImg.SetActive(false);
            goTextImg.SetActive(false);
            goTextOnly.SetActive(true);
        }

        // Each new post is inserted at index 1, so later loads appear ahead of earlier ones after
        // child 0; WaitingToBePosted needs postCreated to reach 2, one per copy.
        POSTOBJ.transform.SetSiblingIndex(1);
        postCreated++;
    }

    /// <summary>
    /// Walks the thread the post's text came from (listPost2[0] for mood 2, else listPost1[0]),
    /// three reply levels deep, in display order: each comment comes before its replies.
    /// </summary>
    void CreateComments(GameObject PanelCOMMENTS, GameObject PanelMainPOST)
    {
        // Named c plus the id; CreateComment compares this name with postWithUnseenComms.
        PanelCOMMENTS.name = "c" + post.pId;
        PanelCOMMENTS.transform.SetParent(_goPanelComm.transform);

        for (int i1 = 0; i1 < postChain[0].comL01.Count; i1++)
        {
            string commentT = postChain[0].comL01[i1].commDetiles.text;
            string commentID = postChain[0].comL01[i1].commDetiles.cId;
            string commentS = postChain[0].comL01[i1].commDetiles.showCondition;
            bool commentC = postChain[0].comL01[i1].commDetiles.canCom;
            bool commentA = postChain[0].comL01[i1].commDetiles.isAnswer;
            int comLev = postChain[0].comL01[i1].comLevel;
            string uName = postChain[0].comL01[i1].commDetiles.userCode;
            string likes = postChain[0].comL01[i1].commDetiles.likes;
            CreateComment(commentID, PanelCOMMENTS, commentT, commentS, commentC, commentA, comLev, PanelMainPOST, uName, likes);

            for (int i2 = 0; i2 < postChain[0].comL01[i1].comL02.Count; i2++)
            {
                commentT = postChain[0].comL01[i1].comL02[i2].commDetiles.text;
                commentID = postChain[0].comL01[i1].comL02[i2].commDetiles.cId;
                commentS = postChain[0].comL01[i1].comL02[i2].commDetiles.showCondition;
                commentC = postChain[0].comL01[i1].comL02[i2].commDetiles.canCom;
                commentA = postChain[0].comL01[i1].comL02[i2].commDetiles.isAnswer;
                comLev = postChain[0].comL01[i1].comL02[i2].comLevel;
                uName = postChain[0].comL01[i1].comL02[i2].commDetiles.userCode;
                likes = postChain[0].comL01[i1].comL02[i2].commDetiles.likes;
                CreateComment(commentID, PanelCOMMENTS, commentT, commentS, commentC, commentA, comLev, PanelMainPOST, uName, likes);

                for (int i3 = 0; i3 < postChain[0].comL01[i1].comL02[i2].comL03.Count; i3++)
                {
                    commentT = postChain[0].comL01[i1].comL02[i2].comL03[i3].commDetiles.text;
                    commentID = postChain[0].comL01[i1].comL02[i2].comL03[i3].commDetiles.cId;
                    commentS = postChain[0].comL01[i1].comL02[i2].comL03[i3].commDetiles.showCondition;
                    commentA = postChain[0].comL01[i1].comL02[i2].comL03[i3].commDetiles.isAnswer;
                    comLev = postChain[0].comL01[i1].comL02[i2].comL03[i3].comLevel;
                    uName = postChain[0].comL01[i1].comL02[i2].comL03[i3].commDetiles.userCode;
                    likes = postChain[0].comL01[i1].comL02[i2].comL03[i3].commDetiles.likes;
                    CreateComment(commentID, PanelCOMMENTS, commentT, commentS, commentC, commentA, comLev, PanelMainPOST, uName, likes);
                }
            }
        }

        // Child 2 is the first comment, since children 0 and 1 are the post copy and the panel's
        // own first child; a post with no comments has none.
        if (PanelCOMMENTS.transform.childCount > 2)
            PanelCOMMENTS.transform.GetChild(2).gameObject.GetComponent<ShowComment>().ShowMoment();

        commentsCreated = true;
    }

    void CreateComment(string MESS_ID, GameObject PARENT, string MESSAGE, string SHOWRULE, 
        bool COMMENT, bool ANSWER, int LEVEL, GameObject MAINPOST, string UNAME, string LIKES)
    {
        // WaitingToBePosted waits for this counter to be 0; it rises and falls within this
        // synchronous call.
        creatingComm++;
        GameObject newCommentPanel = Instantiate(_dialogCtrl.CommentPrefab);
        newCommentPanel.name = MESS_ID;
        newCommentPanel.transform.SetParent(PARENT.transform);
        newCommentPanel.SetActive(false);

        RectTransform container = PARENT.GetComponent<RectTransform>();
        // Resets the comments panel itself, not the new comment, to unit scale and origin after
        // SetParent kept its world position; repeated per comment with no further change.
        container.localScale = new Vector3(1f, 1f, 1f);
        container.localPosition = new Vector3(0f, 0f, 0f);

        ShowComment goCommInfo = newCommentPanel.gameObject.GetComponent<ShowComment>();
        goCommInfo.fromLoad = true;
        goCommInfo.commentID = MESS_ID;
        if (COMMENT) goCommInfo.canComment = true;
        if (ANSWER) goCommInfo.thisIsAnswer = true;
        goCommInfo.commentLevel = LEVEL;
        goCommInfo.post = post;
        goCommInfo.dialogCtrl = _dialogCtrl;
        goCommInfo.goCommParent = PARENT;
        goCommInfo.goThis = newCommentPanel;
        goCommInfo.goRelatedMainPost = MAINPOST;
        goCommInfo.likeAmount = LIKES;

        // SEEN unless this panel is listed in postWithUnseenComms; then an id in unseenComm gives
        // NOW and an id only in notComComm gives the comment's own rule. NOW wins whichever lists
        // hold the id, since the second loop never overwrites it.
        goCommInfo.showRule = "SEEN";
        for (int i = 0; i < slo.postWithUnseenComms.Count; i++)
        {
            if (PARENT.name == slo.postWithUnseenComms[i])
            {
                for (int j = 0; j < slo.unseenComm.Count; j++)
                {
                    if (MESS_ID == slo.unseenComm[j]) goCommInfo.showRule = "NOW";
                }
                for (int k = 0; k < slo.notComComm.Count; k++)
                {
                    if (MESS_ID == slo.notComComm[k] && goCommInfo.showRule != "NOW") goCommInfo.showRule = SHOWRULE;
                }
                
            }
        }
        // An answer stays one only while its id is in notSentAnswers, and then takes its own show
        // rule over SEEN or NOW; otherwise thisIsAnswer is cleared.
        if (ANSWER)
        {
            bool notAnswered = true;
            for (int i = 0; i < slo.notSentAnswers.Count; i++)
            {
                if (MESS_ID == slo.notSentAnswers[i]) notAnswered = false;
            }
            if (notAnswered) goCommInfo.thisIsAnswer = false;
            else goCommInfo.showRule = SHOWRULE;

        }

        // Per character, the profile name minus its first 7 characters is the display name, and
        // its first 4 characters are the code replaced in the text. A profile containing UNAME
        // supplies name and photo, the last match winning. Names shorter than 7 characters make
        // Remove throw; with no characters commentText is never set.
        string commText = MESSAGE;
        for (int i = 0; i < _characters.charList.Count; i++)
        {
            string userUN = _characters.charList[i].userProfName;
            string uName = userUN.Remove(0, 7);
            if (userUN.Contains(UNAME))
            {
                goCommInfo.commUName = uName;
                goCommInfo.profPhoto = _characters.charList[i].userProfImg;
            }
            string code = userUN.Remove(4);
            if (commText.Contains(code)) commText = commText.Replace(code, uName);
            goCommInfo.commentText = commText;
        }
        creatingComm--;
    }

    /// <summary>
    /// SubmitPost meets all three conditions before starting this, so it reaches posted = true
    /// before StartCoroutine returns.
    /// </summary>
    IEnumerator WaitingToBePosted()
    {
        while (postCreated < 2) yield return null;
        while (!commentsCreated) yield return null;
        while (creatingComm > 0) yield return null;
        posted = true;
    }
}
