/*
 * Builds one pre-written post and places it into the phone UI. GetPostContent starts a coroutine
 * that waits for the Post to load its content. It then replaces character codes in the post text,
 * and SubmitPost makes two copies of the post prefab, one for the feed and one inside a new
 * comments panel. That panel is filled with up to three levels of nested comments, and likes are
 * linked between the two copies before the post is registered for saving. The counters
 * postCreated, commentsCreated and createComm are shared with ReadyToDestroy, which waits on them
 * before destroying this object's parent. Start must run before GetPostContent, because it caches
 * the scene objects and the Characters component that the later steps use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//This class acts if you're composing a post. Here, all pre-made, typed, text is being put into the objects
public class PostCompositeStartPosts : MonoBehaviour
{
    /// <summary>
    /// Set true only at the end of ReadyToDestroy, just before the parent object is destroyed.
    /// </summary>
    public bool posted = false;
    public Post post;
    public bool HasAPhoto = true;
    public Sprite postImage;
    /// <summary>
    /// Body text of the first entry in post.listPost1 after code replacement; both post copies
    /// display this same string.
    /// </summary>
    private string _postTextOpt01 = "";

    private GameObject _goPanelScroll;
    private GameObject _goPanelComp;
    private GameObject _goPanelContent;
    private GameObject _goPanelPostTxt;
    private GameObject _goPostImg;
    private GameObject _goPanelCompTxt1;
    private GameObject _goPanelCompTxt2;
    private GameObject _goButRewrite;

    private TextMeshProUGUI _tmpTxt1;
    private TextMeshProUGUI _tmpTxt2;

    private GameObject _goPanelFeed;
    private GameObject _goPanelComm;

    private DialogCtrl _dialogCtrl;
    private Characters _characters;

    /// <summary>
    /// Stops a second GetPostContent call from reloading the post content; HasAPhoto then keeps the
    /// value from the first load.
    /// </summary>
    public bool postContentIsFilled = false;
    /// <summary>
    /// Counts CreatePost calls; ReadyToDestroy waits until it reaches 2, one for the feed copy and
    /// one for the comment-panel copy.
    /// </summary>
    private int postCreated = 0;
    private bool commentsCreated = false;
    /// <summary>
    /// Raised on entry to CreateComment and lowered at its end, so it is non-zero only while a
    /// comment is being built.
    /// </summary>
    private int createComm = 0;

    private void Start()
    {
        // Each Find in this chain must succeed, because Find returns null for a missing child and
        // the following .gameObject access then throws.
        _goPanelScroll = GameObject.Find("Canvas").transform.Find("Panel_Phone").gameObject.transform.Find("Panel_Scroll").gameObject;
        _goPanelComp = _goPanelScroll.transform.Find("Panel_PostComp").gameObject;
        _goPanelContent = _goPanelComp.transform.Find("Content").gameObject;
        _goPanelPostTxt = _goPanelContent.transform.Find("PostTxt").gameObject;
        _goPostImg = _goPanelContent.transform.Find("PostImg").gameObject;
        _goPanelCompTxt1 = _goPanelPostTxt.transform.Find("PostText01").gameObject;
        _goPanelCompTxt2 = _goPanelPostTxt.transform.Find("PostText02").gameObject;
        _goButRewrite = _goPanelPostTxt.transform.Find("Button_Rewrite").gameObject;
        // The rewrite button is hidden here and nothing in this class shows it again.
        _goButRewrite.SetActive(false);

        _tmpTxt1 = _goPanelCompTxt1.GetComponent<TextMeshProUGUI>();
        _tmpTxt2 = _goPanelCompTxt2.GetComponent<TextMeshProUGUI>();

        _goPanelFeed = _goPanelScroll.transform.Find("Panel_PostFeed").gameObject.transform.Find("Panel_Posts").gameObject;
        _goPanelComm = _goPanelScroll.transform.Find("Panel_PostComm").gameObject;

        // GameController.gameCtrl must already be assigned when Start runs, or this line throws.
        _dialogCtrl = GameController.gameCtrl.dialogCtrl;
        _characters = _dialogCtrl.gameObject.GetComponent<Characters>();
    }

    public void GetPostContent()
    {
        StartCoroutine(GetPostContentIE());
    }
    private IEnumerator GetPostContentIE()
    {
        if (!postContentIsFilled)
        {
            // The while loop below polls once per frame until post.postContentFilled turns true,
            // and waits for as long as it stays false.
            post.GetDialContentFromTxt();
            while (!post.postContentFilled)
            {
                Debug.Log("getting the post content and info");
                yield return null;
            }

            // HasAPhoto is overwritten from post.hasImage, so the value set in the inspector only
            // matters before the first load.
            if (!post.hasImage)
            {
                HasAPhoto = false;
            }
            else
            {
                HasAPhoto = true;
            }

            postContentIsFilled = true;
        }

        // listPost1 must have at least one entry: entry 0 holds the post body, and its comL01 list
        // holds the top-level comments.
        _postTextOpt01 = post.listPost1[0].commDetiles.text;

        //replace 0000 with character's full name //Character full name should have "X_0000" at the beginning 
        for (int i = 0; i < _characters.charList.Count; i++)
        {
            // Character names are expected to hold a 4-character code, then 3 more characters,
            // then the display name. For example, "K_07 - Ann" gives shortName "Ann" and
            // detectionName "K_07", so every "K_07" in the text becomes "Ann". A name shorter than
            // 7 characters makes Remove throw.
            string fullName = _characters.charList[i].userProfName;
            string shortName = fullName.Remove(0, 7);
            string detectionName = fullName.Remove(4);
            if(_postTextOpt01.Contains(detectionName))
            {
                _postTextOpt01 = _postTextOpt01.Replace(detectionName, shortName);
            }
        }
        
        //Save the post objects to a saveable list 
        SubmitPost();

        yield return null;
    }


    private void SubmitPost()
    {
        SaveLoadObjs.totalPosts++;

        //add the related post to panel 
        _dialogCtrl.postList.Add(post);

        //new comment panel
        GameObject tmpPanelComments = Instantiate(_dialogCtrl.CommentsPrefab);

        //posts
        GameObject tmpPostObj = Instantiate(_dialogCtrl.PostPrefab);

        // Only the feed copy has its new-message background switched off here; PostMain destroys
        // that child on the comment-panel copy.
        tmpPostObj.transform.Find("BgNewMess").GetComponent<Image>().enabled = false;
        tmpPostObj.transform.Find("BgNewMess").GetComponent<BgFadeAway>().enabled = false;

        //posts//feed
        CreatePost(tmpPostObj, _goPanelFeed, tmpPanelComments, true);
        //posts//comments
        GameObject tmpCommPost = Instantiate(_dialogCtrl.PostPrefab);
        // The second copy is parented into the comments panel itself with inFeed false, which is
        // set before PostMain's Start lays it out as the enlarged version.
        CreatePost(tmpCommPost, tmpPanelComments, tmpPanelComments, false);

        // The comments panel stays hidden until PostMain.OpenComments passes it to PhoneScript.
        tmpPanelComments.SetActive(false);

        //comments
        CreateComments(tmpPanelComments, tmpPostObj);

        //Likes
        string postLikes = post.listPost1[0].commDetiles.likes;
        PostMain tmpPostMain01 = tmpPostObj.GetComponent<PostMain>();
        PostMain tmpPostMain02 = tmpCommPost.GetComponent<PostMain>();
        LikeAmounts tmpLikesInPost = tmpPanelComments.GetComponent<LikeAmounts>();
        // Registers the comment-panel copy's likes with the flags (true, false), the same pair
        // CreateComment uses for comments whose rule contains "SEEN".
        Likes.likes.CreateLikeDetails(postLikes, tmpLikesInPost, tmpCommPost, true, false);
        Likes.likes.StartLikeOperation(tmpPostMain01.pmLikesObj, tmpPostMain02.pmLikesObj, tmpLikesInPost, tmpCommPost);

        // Each like button gets a reference to the other copy's button, which links the feed and
        // comment-panel copies in both directions.
        LikeButton tmpLikeButton01 = tmpPostObj.transform.Find("Likes").GetComponent<LikeButton>();
        LikeButton tmpLikeButton02 = tmpCommPost.transform.Find("Likes").GetComponent<LikeButton>();
        tmpLikeButton01.SetVariablesLikeElement(tmpLikeButton02);
        tmpLikeButton02.SetVariablesLikeElement(tmpLikeButton01);

        // The save flag depends only on whether postImage is assigned, not on HasAPhoto.
        int photo = 0;
        if(postImage != null)
            photo = 1;
        //adding to savegame list
        SaveTheGame.saveGame.AddToPostedPostsList(this.gameObject, 0, null, photo);

        // Destruction is deferred to a coroutine so it happens only after both copies and all
        // comments are built.
        StartCoroutine(ReadyToDestroy());
    }

    //post specific
    private void CreatePost(GameObject POSTOBJ, GameObject PARENT, GameObject COMMENTPANEL, bool INFEED)
    {
        // Both copies get the same name "p" + pId; the comments panel is named "c" + pId.
        POSTOBJ.name = "p" + post.pId;
        POSTOBJ.transform.SetParent(PARENT.transform);

        // In CreatePost, "TextImg" is the photo caption and "TextOnly" the text of a post without
        // a photo. PostMain also sizes by these names, so keep the two files in step.
        GameObject goPostImg = POSTOBJ.transform.Find("PostImg").gameObject;
        GameObject goTxtOnly = POSTOBJ.transform.Find("TextOnly").gameObject;
        GameObject goTxtImg = POSTOBJ.transform.Find("TextImg").gameObject;

        // UpdatePostMainVariables is called right after instantiation, so PostMain's cached
        // references exist before any count or notification call reaches it.
        PostMain tmpPostMainComp = POSTOBJ.GetComponent<PostMain>();
        tmpPostMainComp.relatedCommPanel = COMMENTPANEL;
        tmpPostMainComp.UpdatePostMainVariables();
        tmpPostMainComp.inFeed = INFEED;

        if (HasAPhoto)
        {
            //has photo
            RawImage rImagePhoto = goPostImg.GetComponent<RawImage>();
            TextMeshProUGUI tmpTxtTxtImg = goTxtImg.GetComponent<TextMeshProUGUI>();
            
            // When HasAPhoto is true, postImage must be assigned, or reading .texture throws.
            rImagePhoto.texture = postImage.texture;

            tmpTxtTxtImg.text = _postTextOpt01;

            goPostImg.SetActive(true);
            goTxtImg.SetActive(true);
            goTxtOnly.SetActive(false);
        }
        else
        {
            //no photo
            TextMeshProUGUI tmpTxtTxtOnly = goTxtOnly.GetComponent<TextMeshProUGUI>();

            tmpTxtTxtOnly.text = _postTextOpt01;

            goPostImg.SetActive(false);
            goTxtImg.SetActive(false);
            goTxtOnly.SetActive(true);
        }

        // Index 1 puts the new post second among its parent's children. Inside the comments panel,
        // comments are appended after it, which the index-2 check in CreateComments relies on.
        POSTOBJ.transform.SetSiblingIndex(1);

        postCreated++;
    }

    //comments specific
    private void CreateComments(GameObject PanelCOMMENTS, GameObject PanelMainPOST)
    {
        // The comments panel is reparented under the comment area here, after CreatePost has
        // already placed one post copy inside it.
        PanelCOMMENTS.name = "c" + post.pId;

        PanelCOMMENTS.transform.SetParent(_goPanelComm.transform);

        //keeping a reference about the related post
        SaveTheGame.saveGame.AddToUnseenPostList(PanelCOMMENTS);

        List<Post.ComL00> commentLists = post.listPost1;
        // The loops walk three levels (comL01, then comL02, then comL03), and each comment is
        // created before its replies, so replies follow their parent in sibling order.
        for(int i = 0; i < commentLists[0].comL01.Count; i++)
        {
            string comMess1 = commentLists[0].comL01[i].commDetiles.text;
            string comCId1 = commentLists[0].comL01[i].commDetiles.cId;
            string comShowLevel1 = commentLists[0].comL01[i].commDetiles.showCondition;
            bool comCanCom1 = commentLists[0].comL01[i].commDetiles.canCom;
            bool comAnsw1 = commentLists[0].comL01[i].commDetiles.isAnswer;
            int comLvl1 = commentLists[0].comL01[i].comLevel;
            string userUNa1 = commentLists[0].comL01[i].commDetiles.userCode;
            string userLike1 = commentLists[0].comL01[i].commDetiles.likes;

            CreateComment(comCId1, PanelCOMMENTS, comMess1, comShowLevel1, comCanCom1, comAnsw1, comLvl1, PanelMainPOST, userUNa1, userLike1);
            for (int j = 0; j < commentLists[0].comL01[i].comL02.Count; j++)
            {
                string comMess2 = commentLists[0].comL01[i].comL02[j].commDetiles.text;
                string comCId2 = commentLists[0].comL01[i].comL02[j].commDetiles.cId;
                string comShowLevel2 = commentLists[0].comL01[i].comL02[j].commDetiles.showCondition;
                bool comCanCom2 = commentLists[0].comL01[i].comL02[j].commDetiles.canCom;
                bool comAnsw2 = commentLists[0].comL01[i].comL02[j].commDetiles.isAnswer;
                int comLvl2 = commentLists[0].comL01[i].comL02[j].comLevel;
                string userUNa2 = commentLists[0].comL01[i].comL02[j].commDetiles.userCode;
                string userLike2 = commentLists[0].comL01[i].comL02[j].commDetiles.likes;

                CreateComment(comCId2, PanelCOMMENTS, comMess2, comShowLevel2, comCanCom2, comAnsw2, comLvl2, PanelMainPOST, userUNa2, userLike2);
                for (int k = 0; k < commentLists[0].comL01[i].comL02[j].comL03.Count; k++)
                {
                    string comMess3 = commentLists[0].comL01[i].comL02[j].comL03[k].commDetiles.text;
                    string comCId3 = commentLists[0].comL01[i].comL02[j].comL03[k].commDetiles.cId;
                    string comShowLevel3 = commentLists[0].comL01[i].comL02[j].comL03[k].commDetiles.showCondition;
                    bool comAnsw3 = commentLists[0].comL01[i].comL02[j].comL03[k].commDetiles.isAnswer;
                    int comLvl3 = commentLists[0].comL01[i].comL02[j].comL03[k].comLevel;
                    string userUNa3 = commentLists[0].comL01[i].comL02[j].comL03[k].commDetiles.userCode;
                    string userLike3 = commentLists[0].comL01[i].comL02[j].comL03[k].commDetiles.likes;

                    // Third-level comments take their canComment value from their second-level
                    // parent (comCanCom2).
                    CreateComment(comCId3, PanelCOMMENTS, comMess3, comShowLevel3, comCanCom2, comAnsw3, comLvl3, PanelMainPOST, userUNa3, userLike3);
                }
            }
        }

        if(PanelCOMMENTS.transform.childCount > 2)
        {
            // Shows the comment at index 2, the first comment after the panel's own first child
            // and the post copy; a post with no comments has none.
            PanelCOMMENTS.transform.GetChild(2).gameObject.GetComponent<ShowComment>().ShowMoment();
        }
        // Releases the second wait in ReadyToDestroy.
        commentsCreated = true;
    }

    private void CreateComment(string MESS_ID, GameObject PARENT, string MESSAGE, string SHOWRULE, bool COMMENT, bool ANSWER, int LEVEL, GameObject MAINPOST, string UNAME, string LIKES)
    {
        createComm++;

        // Each comment starts inactive; CreateComments later shows only the first one.
        GameObject tmpCoomSl = Instantiate(_dialogCtrl.CommentPrefab);
        tmpCoomSl.name = MESS_ID;
        tmpCoomSl.transform.SetParent(PARENT.transform);
        tmpCoomSl.SetActive(false);

        RectTransform tmpObjCommPanel = PARENT.GetComponent<RectTransform>();
        // Resets the panel's scale and position for every comment, undoing any world-space offset
        // kept when the panel was reparented with SetParent.
        tmpObjCommPanel.localScale = new Vector3(1, 1, 1);
        tmpObjCommPanel.localPosition = new Vector3(0, 0, 0);

        ShowComment tmpCommChanges = tmpCoomSl.gameObject.GetComponent<ShowComment>();
        tmpCommChanges.commentID = MESS_ID;
        tmpCommChanges.showRule = SHOWRULE;
        
        if (COMMENT)
        {
            tmpCommChanges.canComment = true;
        }
        if(ANSWER)
        {
            tmpCommChanges.thisIsAnswer = true;
        }

        tmpCommChanges.commentLevel = LEVEL;
        tmpCommChanges.post = post;
        tmpCommChanges.dialogCtrl = _dialogCtrl;
        tmpCommChanges.goCommParent = PARENT;
        tmpCommChanges.goThis = tmpCoomSl;
        tmpCommChanges.goRelatedMainPost = MAINPOST;
        tmpCommChanges.likeAmount = LIKES;

        LikeAmounts tmpCLikeAmount = PARENT.GetComponent<LikeAmounts>();
        // "SEEN" is checked before "NOW", so a rule containing both gets the SEEN flags (true,
        // false); "NOW" gets (false, true), and anything else gets (false, false).
        if (SHOWRULE.Contains("SEEN"))
        {
            Likes.likes.CreateLikeDetails(LIKES, tmpCLikeAmount, tmpCoomSl, true, false);
        }
        else if (SHOWRULE.Contains("NOW"))
        {
            Likes.likes.CreateLikeDetails(LIKES, tmpCLikeAmount, tmpCoomSl, false, true);
        }
        else
        {
            Likes.likes.CreateLikeDetails(LIKES, tmpCLikeAmount, tmpCoomSl, false, false);
        }

        // Every comment is filed under its show rule, and answer comments are also placed in the
        // not-sent list below.
        SaveTheGame.saveGame.PutInCommentList(SHOWRULE, tmpCoomSl);

        if (ANSWER)
        {
            SaveTheGame.saveGame.AddToNotSentAnswList(tmpCoomSl);
        }

        string _commText = MESSAGE;

        // The author is found when the full name contains UNAME, and the last matching character
        // wins. commentText is written on every pass, so it holds all replacements, but it is
        // never set if charList is empty.
        for (int i = 0; i < _characters.charList.Count; i++)
        {
            string fullName = _characters.charList[i].userProfName;
            string shortName = fullName.Remove(0, 7);
            if (fullName.Contains(UNAME))
            {
                tmpCommChanges.commUName = shortName;
                tmpCommChanges.profPhoto = _characters.charList[i].userProfImg;
            }
            string detectionName = fullName.Remove(4);
            if (_commText.Contains(detectionName))
            {
                _commText = _commText.Replace(detectionName, shortName);
            }
            tmpCommChanges.commentText = _commText;
        }

        createComm--;
    }

    /// <summary>
    /// Waits for both post copies, the finished comment tree and no comment still in progress, then
    /// pauses 0.5 s. It then destroys this object's parent, so this component must sit under a
    /// parent that can be removed.
    /// </summary>
    private IEnumerator ReadyToDestroy()
    {
        while(postCreated < 2)
        {
            yield return null;
        }
        while (!commentsCreated)
        {
            yield return null;
        }
        while (createComm > 0)
        {
            yield return null;
        }

        yield return new WaitForSeconds(.5f);

        posted = true;

        Debug.Log($"Destroy :: {gameObject.transform.parent.gameObject}");
        Destroy(gameObject.transform.parent.gameObject);
    }
}
