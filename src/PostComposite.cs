/*
 * Drives the in-phone post composer: it caches the composer UI, fills it with one or two candidate
 * texts and an optional screenshot, and on submit builds the published post. FillPostCompPanel
 * starts the flow by pulling content from the Post component and typing the chosen option through
 * DialogCtrl. BrowsingTextOptions swaps between the two texts, and CancelPost clears the panel.
 * SubmitPost creates a feed copy and a comment-panel copy of the post, builds the nested comment
 * bubbles, and wires likes and saving. ReadyToDestroy then waits on shared counters before
 * destroying this object's parent. Start must run before any of these, because they all use the
 * references it caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;



public class PostComposite : MonoBehaviour
{
    /// <summary>
    /// Source of the texts, image flag and comment tree. Its listPost1 and listPost2 hold the two
    /// candidate chains, and only element 0 of each is read.
    /// </summary>
    public Post post;

    /// <summary>
    /// Set to true only by ReadyToDestroy, after every post copy and comment has been built.
    /// </summary>
    public bool posted;

    /// <summary>
    /// When true, the composer hides both Cancel and Close, so the player can only share.
    /// ReadyToDestroy shows them again.
    /// </summary>
    public bool HaveToPost;


    // TAKING COMPOSITION WINDOW VARIABLES
        private GameObject _goPanelScroll;
        /// <summary>
        /// Only the hierarchy of the fields matching the UI tree below; Start resolves each one
        /// from its parent by child name.
        /// </summary>
        private GameObject _goPanelComp;
            private GameObject _goPanelContent;
                private GameObject _goPanelPostTxt; // contains postText01 and postText02
                private GameObject _goPostImg;
                    private GameObject _goPanelCompTxt1;
                    private GameObject _goPanelCompTxt2;
                        /// <summary>
                        /// Hidden in Start. It is only reachable again through Typewrite, which
                        /// receives its Button in the multi-option case.
                        /// </summary>
                        private GameObject _goButRewrite;

        private RawImage _rawimgPostImg;
        private TextMeshProUGUI _tmpTxt1;
        private TextMeshProUGUI _tmpTxt2;
        private Button _butShare;
        private Button _butCancel;
        private Button _butRewrite;
        private GameObject _goButClose;
    /// <summary>
    /// Not the feed panel itself but its Panel_Posts child, where feed copies of submitted posts
    /// are parented.
    /// </summary>
    private GameObject _goPanelFeed;

    [SerializeField]
    private string _postTextOpt01 = "";
    [SerializeField]
    private string _postTextOpt02 = "";
    [HideInInspector]
    public bool multiOptions = true;


    /// <summary>
    /// Starts true and is only ever switched to false, when the first chain's head is negative and
    /// a second option exists.
    /// </summary>
    public bool postOpt1Positive = true;
    /// <summary>
    /// True when option 1 is on screen. SubmitPost uses it to pick the comment chain, the likes
    /// string and the tally to bump.
    /// </summary>
    public bool postChain1 = true;

    /// <summary>
    /// Text copied into both post copies by CreatePost.
    /// </summary>
    public string selectedText;



    // REFERENCE VARIABLES
        private GameObject _goPanelComm;


        private DialogCtrl _dialogCtrl;
        private Characters _characters;




    /// <summary>
    /// Guards step 01 so the Post's content is requested only once per component.
    /// </summary>
    public bool postContentIsFilled;
    public bool HasAPhoto = true;
    /// <summary>
    /// Reset to false on every fill and cancel, so each FillPostCompPanel call with a photo takes a
    /// new screenshot.
    /// </summary>
    public bool PostPhotoTaken;
    /// <summary>
    /// Only checked on submit, to record image type 1 instead of saving the captured texture.
    /// </summary>
    public Sprite PreSetPhoto;
    public int CompositeTry;

    /// <summary>
    /// Incremented once for every Typewrite call this component makes.
    /// </summary>
    public int messagesTyped = 0;
    private bool nameCheckDone = false;
    /// <summary>
    /// Counts CreatePost calls, and ReadyToDestroy waits for two. createComm rises and falls around
    /// each CreateComment call, so zero means no bubble is half-built.
    /// </summary>
    private int postCreated = 0;
    private bool commentsCreated = false;
    private int createComm = 0;
    private bool allSaved = false;


    [Header ("go to activate when posting")]
    public GameObject ActivateWhenPosting;
    void Awake()
    {
        // Hides the renderer at load, so any visible mesh on this object does not show in the
        // scene.
        if(this.gameObject.GetComponent<MeshRenderer>() != null && this.gameObject.GetComponent<MeshRenderer>().enabled)
        {
            this.gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    void Start()
    {
        // Fails with a NullReferenceException unless a root object named Canvas exists with a
        // Panel_Phone child. Every lookup below depends on exact child names.
        GameObject goCanvasPhone = GameObject.Find("Canvas").transform.Find("Panel_Phone").gameObject;

        _goPanelScroll = goCanvasPhone.transform.Find("Panel_Scroll").gameObject;
        _goPanelComp = _goPanelScroll.transform.Find("Panel_PostComp").gameObject;
            _goPanelContent = _goPanelComp.transform.Find("Content").gameObject;
                _goPanelPostTxt = _goPanelContent.transform.Find("PostTxt").gameObject; // contains postText01 and postText02
                _goPostImg = _goPanelContent.transform.Find("PostImg").gameObject;
                    _goPanelCompTxt1 = _goPanelPostTxt.transform.Find("PostText01").gameObject;
                    _goPanelCompTxt2 = _goPanelPostTxt.transform.Find("PostText02").gameObject;
                        _goButRewrite = _goPanelPostTxt.transform.Find("Button_Rewrite").gameObject;
                        _goButRewrite.SetActive(false);

            _rawimgPostImg = _goPostImg.GetComponent<RawImage>();
            _tmpTxt1 = _goPanelCompTxt1.GetComponent<TextMeshProUGUI>();
            _tmpTxt2 = _goPanelCompTxt2.GetComponent<TextMeshProUGUI>();
            _butRewrite = _goButRewrite.GetComponent<Button>();
            _butShare = _goPanelComp.transform.Find("Button_Share").gameObject.GetComponent<Button>();
            _butCancel = _goPanelComp.transform.Find("Button_Cancel").gameObject.GetComponent<Button>();

            _goButClose = goCanvasPhone.transform.Find("Button_Close").gameObject;

        _goPanelFeed = _goPanelScroll.transform.Find("Panel_PostFeed").gameObject.transform.Find("Panel_Posts").gameObject;
        _goPanelComm = _goPanelScroll.transform.Find("Panel_PostComm").gameObject;

        // GameController.gameCtrl must already be assigned when Start runs. The Characters list is
        // read from the same GameObject as DialogCtrl.
        _dialogCtrl = GameController.gameCtrl.dialogCtrl;
        _characters = _dialogCtrl.gameObject.GetComponent<Characters>();
    }



    public void FillPostCompPanel() // START OF THE POST PROCESS
    {
        // Counts how many times composition was opened, including reopenings after a cancel.
        CompositeTry++;

        PostPhotoTaken = false;
        // A coroutine is used because step 01 and the name checks may need to wait across frames.
        StartCoroutine(FillPostCompPanelIE());
    }

    IEnumerator FillPostCompPanelIE()
    {
        // 00 - ACTIVATE THE POSTCOMP GAMEOBJECT
            if(!this.gameObject.activeSelf)
            {
                // Activating first matters: StartCoroutine was already called on this object, and
                // the panel's later state assumes it is visible.
                this.gameObject.SetActive(true);
            }
        // 01 - UPDATE POST TEXT OPTIONS AND PHOTO INFORMATION
            if(!postContentIsFilled)
            {
                // Asks the Post to load its content, then polls postContentFilled once per frame
                // until the load reports completion.
                post.GetDialContentFromTxt();
                while(!post.postContentFilled)
                {
                    Debug.Log("getting the post content and info");
                    yield return null;
                }

                if(!post.hasImage)
                {
                    HasAPhoto = false;
                }
                else
                {
                    HasAPhoto = true;
                }

                postContentIsFilled = true;
            }
        // 02 - UPDATE NAVIGATION BUTTONS BEHAVIOUR
            if(!HaveToPost)
            {
                // HaveToPost false shows Cancel and Close; true hides both, forcing a share. The
                // activeSelf checks only avoid redundant SetActive calls.
                if(!_butCancel.gameObject.activeSelf)
                {
                    _butCancel.gameObject.SetActive(true);
                }

                if(!_goButClose.activeSelf)
                {
                    _goButClose.SetActive(true);
                }
            }
            else
            {
                if(_butCancel.gameObject.activeSelf)
                {
                    _butCancel.gameObject.SetActive(false);
                }

                if(_goButClose.activeSelf)
                {
                    _goButClose.SetActive(false);
                }
            }

        // 03 - CHECK FOR POST IMAGE
        if(HasAPhoto)
        {
            if(!PostPhotoTaken)
            {
                // The screenshot is taken from DialogCtrl's main camera. It is saved as the post's
                // GameObject name plus "_img", for example "p12_img" for an object named p12.
                // RelatedPostCompS lets the Screenshot component reach back to this composer.
                Screenshot camScreenshot = _dialogCtrl.cameraMain.GetComponent<Screenshot>();

                // screenshot file name = post name + image suffix
                camScreenshot.iFileName = post.name +"_img";
                camScreenshot.RelatedPostCompS = this;

                camScreenshot.TakePhoto(); // Screenshot CLASS
            }

                if(!_goPostImg.activeSelf)
                {
                    _goPostImg.SetActive(true);
                }
        }
        else
        {
            if(_goPostImg.activeSelf)
            {
                _goPostImg.SetActive(false);
            }
        }

        // 04 - CHECK FOR MULTIPLE OPTIONS
        if(_postTextOpt01 == "") // first compotion process, both are empty
        {
            // Runs only on the first fill. Each option is the text of the head comment of its
            // chain, with character names replaced by NamecodeCheck.
            if(post.listPost1.Count > 0)
            {
                _postTextOpt01 = post.listPost1[0].commDetiles.text; // ONLY GET THE TEXT

                nameCheckDone = false;
                NamecodeCheck(_postTextOpt01, 1);

                // NamecodeCheck sets nameCheckDone before it returns, so this loop only yields if
                // the flag is still false.
                while(!nameCheckDone)
                {
                    yield return null;
                }
            }

            // A second option exists only when listPost2 has entries. Reading listPost1[0] below
            // then also assumes chain 1 is not empty.
            if(post.listPost2.Count > 0)
            {
                nameCheckDone = false;
                _postTextOpt02 = post.listPost2[0].commDetiles.text; // ONLY GET THE TEXT

                NamecodeCheck(_postTextOpt02, 2);
                multiOptions = true;

                if(post.listPost1[0].commDetiles.isPositive)
                {

                }
                else
                {
                    postOpt1Positive = false;
                }

                while(!nameCheckDone)
                {
                    yield return null;
                }
            }
            else
            {
                // With no second chain the composer works in single-text mode: no Rewrite button,
                // and no tally update on submit.
                multiOptions = false;
            }
        }




        // 05 - SHOW MAIN TEXT

        if(multiOptions)
        {
            // evaluates wether to show positive comment first or negative comment first

            if(_dialogCtrl.negPosts > _dialogCtrl.posPosts)
            {
                // Shows the option that counters the current balance. For example, with negPosts 3
                // and posPosts 2 this branch types option 2. On a tie, such as 2 and 2, the else
                // branch types option 1.
                messagesTyped++;
                _dialogCtrl.Typewrite(this, null, _postTextOpt02, _tmpTxt2, _butRewrite, _butShare, _butCancel);
                _goPanelCompTxt2.SetActive(true);

                selectedText = _postTextOpt02;
                postChain1 = false;

                _goPanelCompTxt1.SetActive(false);

            }
            else
            {
                messagesTyped++;
                _dialogCtrl.Typewrite(this, null, _postTextOpt01, _tmpTxt1, _butRewrite, _butShare, _butCancel);
                _goPanelCompTxt1.SetActive(true);

                selectedText = _postTextOpt01;
                postChain1 = true;

                _goPanelCompTxt2.SetActive(false);

            }
        }
        else
        {
            messagesTyped++;
            // In single-option mode the Rewrite button is not passed to Typewrite; Share and
            // Cancel are passed, with null in the last slot.
            _dialogCtrl.Typewrite(this, null, _postTextOpt01, _tmpTxt1, _butShare, _butCancel, null);
            _goButRewrite.SetActive(false);
            _goPanelCompTxt1.SetActive(true);

            selectedText = _postTextOpt01;
            postChain1 = true;

            _goPanelCompTxt2.SetActive(false);
        }


        yield return null;
    }




    /// <summary>
    /// Rewrites one option's text by replacing each character's detection prefix with that
    /// character's short name. OPTION 1 writes _postTextOpt01, OPTION 2 writes _postTextOpt02, and
    /// any other value changes nothing. It always sets nameCheckDone at the end.
    /// </summary>
    void NamecodeCheck(string STRING, int OPTION)
    {
        // Replacements build on one another: each character's substitution runs on the text
        // already changed by earlier characters.
        string messText = STRING;

        for(int i = 0; i < _characters.charList.Count; i++)
        {

            string pName = _characters.charList[i].userProfName;

            // shortName is the profile name without its first seven characters and detectionName is
            // only its first four, so every profile name must be at least seven characters long or
            // Remove throws ArgumentOutOfRangeException.
            string shortName = pName.Remove(0, 7);

            // The detection prefix is the first four characters. For a ten-character profile name,
            // the prefix is four characters and the short name is the last three.
            string detectionName = pName.Remove(4);

            if(messText.Contains(detectionName))
            {
                // Replace changes every occurrence, not only the first. Options are only written
                // when at least one prefix matched.
                messText = messText.Replace(detectionName, shortName);

                if(OPTION == 1)
                {
                    _postTextOpt01 = messText;
                }
                else if(OPTION == 2)
                {
                    _postTextOpt02 = messText;
                }
            }
        }


        nameCheckDone = true;

    }


    /// <summary>
    /// Bound to the Rewrite button. It toggles between the two options based on which text panel is
    /// currently active, retypes the other one, and flips selectedText and postChain1 to match.
    /// </summary>
    public void BrowsingTextOptions()
    {
        if(_goPanelCompTxt1.activeSelf)
        {
            Debug.Log("rewriting!!! text opt 02");

            messagesTyped++;
            _dialogCtrl.Typewrite(this, null, _postTextOpt02, _tmpTxt2, _butRewrite, _butShare, _butCancel);
            _goPanelCompTxt2.SetActive(true);

            selectedText = _postTextOpt02;

            postChain1 = false;

            _goPanelCompTxt1.SetActive(false);
        }
        else
        {
            Debug.Log("rewriting!!! text opt 01");

            messagesTyped++;
            _dialogCtrl.Typewrite(this, null, _postTextOpt01, _tmpTxt1, _butRewrite, _butShare, _butCancel);
            _goPanelCompTxt1.SetActive(true);

            selectedText = _postTextOpt01;

            postChain1 = true;

            _goPanelCompTxt2.SetActive(false);
        }
    }

    public void CancelPost()
    {
        // Clears only what is on screen. The stored option texts stay, so reopening reuses them,
        // and the texture is null until the next screenshot.
        _rawimgPostImg.texture = null;
        _goButRewrite.SetActive(false);
        _tmpTxt1.text = "";
        _tmpTxt2.text = "";

        PostPhotoTaken = false;
    }

    public void SubmitPost()
    {
        // The post is recorded as submitted before any objects are built.
        SaveLoadObjs.totalPosts++;
        _dialogCtrl.postList.Add(post);

        // The comments panel is created first so it can serve as the parent of the second post
        // copy. Order matters here: CreatePost puts that copy at sibling index 1 before
        // CreateComments appends bubbles after it.
        GameObject goRelatedComm = Instantiate(_dialogCtrl.CommentsPrefab); // INSTANTIATE COMMENTS GAMEOBJECT

        GameObject goNewPostFeed = Instantiate(_dialogCtrl.PostPrefab);
        CreatePost(goNewPostFeed, _goPanelFeed, goRelatedComm, true);

        GameObject goNewMainPost = Instantiate(_dialogCtrl.PostPrefab);
        CreatePost(goNewMainPost, goRelatedComm, goRelatedComm, false);

        // The comment bubbles are linked to the feed copy, not to the copy inside the comments
        // panel.
        CreateComments(goRelatedComm, goNewPostFeed);


        // Updates the tallies that step 05 of the next composition compares. Only multi-option
        // posts count.
        if(multiOptions)
        {
            if(postChain1)
            {
                if(post.listPost1[0].commDetiles.isPositive)
                {
                    _dialogCtrl.posPosts = _dialogCtrl.posPosts + 1;
                }
                else
                {
                    _dialogCtrl.negPosts = _dialogCtrl.negPosts + 1;
                }
            }
            else
            {
                if(post.listPost2[0].commDetiles.isPositive)
                {
                    _dialogCtrl.posPosts = _dialogCtrl.posPosts + 1;
                }
                else
                {
                    _dialogCtrl.negPosts = _dialogCtrl.negPosts + 1;
                }
            }
        }

        // The whole comments panel starts hidden, including the bubble that CreateComments just
        // showed.
        goRelatedComm.SetActive(false); // CONCLUDE WITH DEACTIVATION

        // Determine likes amount based on postChain (which message)
        string LikesStr;
        if(postChain1)
        {
            // Likes come from the head of whichever chain is selected. In single-option mode
            // postChain1 is true, so chain 1 is read.
            LikesStr = post.listPost1[0].commDetiles.likes;
        }
        else
        {
            LikesStr = post.listPost2[0].commDetiles.likes;
        }

        PostMain pm1 = goNewPostFeed.GetComponent<PostMain>();
        PostMain pm2 = goNewMainPost.GetComponent<PostMain>();
        LikeAmounts LA = goRelatedComm.GetComponent<LikeAmounts>();

        // CreateLikeDetails runs on the panel's LikeAmounts with the main copy before
        // StartLikeOperation links both copies' like objects.
        Likes.likes.CreateLikeDetails(LikesStr, LA, goNewMainPost, false, false);

        Likes.likes.StartLikeOperation(pm1.pmLikesObj, pm2.pmLikesObj, LA, goNewMainPost);


        LikeButton LB1 = goNewPostFeed.transform.Find("Likes").GetComponent<LikeButton>();
        LikeButton LB2 = goNewMainPost.transform.Find("Likes").GetComponent<LikeButton>();
        // Each like button is given the other one, so the feed copy and the main copy stay paired.
        LB1.SetVariablesLikeElement(LB2);
        LB2.SetVariablesLikeElement(LB1);



        if(ActivateWhenPosting != null)
            ActivateWhenPosting.SetActive(true);

        // CHECK WICH MESSAGE IS IN THIS INSTANCE
            int postChainNum = 0;
            if(multiOptions)
            {
                if(postChain1)
                {
                    postChainNum = 1;
                }
                else
                {
                    postChainNum = 2;
                }
            }

        // check if post has image
            Texture2D texTemp = null;
            // Image type 0 means no photo. Type 1 means a preset photo, with no texture saved.
            // Type 2 means the captured screenshot, taken from the composer RawImage and cast to
            // Texture2D.
            int postImageType = 0;

            if(HasAPhoto)
            {
                if(PreSetPhoto != null)
                {
                    // the image is pre-set
                    postImageType = 1;
                }
                else
                {
                    postImageType = 2;
                    texTemp = (Texture2D) _rawimgPostImg.texture;
                }
            }


        SaveTheGame.saveGame.AddToPostedPostsList(this.gameObject, postChainNum, texTemp, postImageType); // SAVE SUBMITTED POST INFO (FOR RELOAD USE)


        // StartCoroutine below needs an active object. If a "grpA0" grouping is two levels up,
        // that grandparent is activated; otherwise the direct parent is.
        if(!this.gameObject.activeInHierarchy)
        {
            GameObject goTemp = this.gameObject.transform.parent.transform.parent.gameObject;
            if(goTemp.name.Contains("grpA0")) // came from msg grouping
            {
                if(!goTemp.activeSelf)
                {
                    goTemp.SetActive(true);
                }
            }
            else
            {
                goTemp = this.gameObject.transform.parent.gameObject;
                if(!goTemp.activeSelf)
                {
                    goTemp.SetActive(true);
                }
            }
        }





        // Buttons stay non-interactive until ReadyToDestroy re-enables them.
        _dialogCtrl.SetButtonInteractive(_butRewrite, _butShare, _butCancel, false);

        StartCoroutine(ReadyToDestroy());
    }

    /// <summary>
    /// Builds one copy of the published post under PARENT. Copies that share the same post get the
    /// same "p"+pId name. Each call increments postCreated.
    /// </summary>
    void CreatePost(GameObject POSTOBJ, GameObject PARENT, GameObject COMMENTPANEL, bool INFEED)
    {
        POSTOBJ.name = "p"+post.pId;

        POSTOBJ.transform.SetParent(PARENT.transform);

        GameObject goPostImg = POSTOBJ.transform.Find("PostImg").gameObject;
        GameObject goPostTxt = POSTOBJ.transform.Find("TextOnly").gameObject;
        GameObject goPostTxtImg = POSTOBJ.transform.Find("TextImg").gameObject;

        PostMain PM = POSTOBJ.GetComponent<PostMain>();
        // relatedCommPanel is assigned before UpdatePostMainVariables runs; inFeed is set after
        // that call.
        PM.relatedCommPanel = COMMENTPANEL;
        PM.UpdatePostMainVariables();
        PM.inFeed = INFEED;

        if(post.hasImage)
        {
            RawImage riPostIMGtemp = goPostImg.GetComponent<RawImage>();
            TextMeshProUGUI tmpPostTxtIMG = goPostTxtImg.GetComponent<TextMeshProUGUI>();

            Debug.Log("assigning the image texture // inFeed = "+INFEED.ToString() + " :: " + riPostIMGtemp + _rawimgPostImg);

            // The copy shares the composer's texture reference, so it shows the current
            // screenshot.
            riPostIMGtemp.texture = _rawimgPostImg.texture;
            tmpPostTxtIMG.text = selectedText;

            goPostImg.SetActive(true);
            goPostTxtImg.SetActive(true);

            goPostTxt.SetActive(false);
        }
        else if(!post.hasImage)
        {
            TextMeshProUGUI tmpPostTxt = goPostTxt.GetComponent<TextMeshProUGUI>();
            tmpPostTxt.text = selectedText;

            goPostImg.SetActive(false);
            goPostTxtImg.SetActive(false);

            goPostTxt.SetActive(true);
        }

        // Index 1 keeps the newest post second in its parent, ahead of older siblings. In the
        // comments panel this is the slot that CreateComments relies on.
        POSTOBJ.transform.SetSiblingIndex(1);

        postCreated++;
    }

    /// <summary>
    /// Builds bubbles for the three-level comment tree under the selected chain's head, in
    /// depth-first order: each level-1 comment is followed by its replies and their replies. Panel
    /// child order after the post copy mirrors that traversal.
    /// </summary>
    void CreateComments(GameObject PanelCOMMENTS, GameObject PanelMainPOST)
    {
        PanelCOMMENTS.name = "c"+post.pId;
        PanelCOMMENTS.transform.SetParent(_goPanelComm.transform);

        // The new panel is registered as unseen before any comments are added.
        SaveTheGame.saveGame.AddToUnseenPostList(PanelCOMMENTS); // ADDS COMMENTS TO THE LIST OF UNSEEN COMMENTS

        // Reads postChain[0], so the selected chain must not be empty.
        List<Post.ComL00> postChain;
        if(postChain1)
        {
            postChain = post.listPost1;
        }
        else
        {
            postChain = post.listPost2;
        }

        // 1st level message

        for(int i00 = 0; i00 < postChain[0].comL01.Count; i00++)
        {
            string mL1Text = postChain[0].comL01[i00].commDetiles.text;
            string mL1ID = postChain[0].comL01[i00].commDetiles.cId;
            string mL1Show = postChain[0].comL01[i00].commDetiles.showCondition;
            bool mL1CanCom = postChain[0].comL01[i00].commDetiles.canCom;
            bool mL1IsAns = postChain[0].comL01[i00].commDetiles.isAnswer;
            int mL1Level = postChain[0].comL01[i00].comLevel;

            string mL1CharCode = postChain[0].comL01[i00].commDetiles.userCode;
            string mL1Likes = postChain[0].comL01[i00].commDetiles.likes;

            CreateComment(mL1ID, PanelCOMMENTS, mL1Text, mL1Show, mL1CanCom, mL1IsAns, mL1Level, PanelMainPOST, mL1CharCode, mL1Likes);


            for(int i01 = 0; i01 < postChain[0].comL01[i00].comL02.Count; i01++)
            {
                string mL2Text = postChain[0].comL01[i00].comL02[i01].commDetiles.text;
                string mL2ID = postChain[0].comL01[i00].comL02[i01].commDetiles.cId;
                string mL2Show = postChain[0].comL01[i00].comL02[i01].commDetiles.showCondition;
                bool mL2CanCom = postChain[0].comL01[i00].comL02[i01].commDetiles.canCom;
                bool mL2IsAns = postChain[0].comL01[i00].comL02[i01].commDetiles.isAnswer;
                int mL2Level = postChain[0].comL01[i00].comL02[i01].comLevel;

                string mL2CharCode = postChain[0].comL01[i00].comL02[i01].commDetiles.userCode;
                string mL2Likes = postChain[0].comL01[i00].comL02[i01].commDetiles.likes;

                CreateComment(mL2ID, PanelCOMMENTS, mL2Text, mL2Show, mL2CanCom, mL2IsAns, mL2Level, PanelMainPOST, mL2CharCode, mL2Likes);



                for(int i02 = 0; i02 < postChain[0].comL01[i00].comL02[i01].comL03.Count; i02++)
                {
                    string mL3Text = postChain[0].comL01[i00].comL02[i01].comL03[i02].commDetiles.text;
                    string mL3ID = postChain[0].comL01[i00].comL02[i01].comL03[i02].commDetiles.cId;
                    string mL3Show = postChain[0].comL01[i00].comL02[i01].comL03[i02].commDetiles.showCondition;
                    bool mL3IsAns = postChain[0].comL01[i00].comL02[i01].comL03[i02].commDetiles.isAnswer;
                    int mL3Level = postChain[0].comL01[i00].comL02[i01].comL03[i02].comLevel;

                    string mL3CharCode = postChain[0].comL01[i00].comL02[i01].comL03[i02].commDetiles.userCode;
                    string mL3Likes = postChain[0].comL01[i00].comL02[i01].comL03[i02].commDetiles.likes;

                    // Level-3 bubbles receive the enclosing level-2 comment's canCom value; no
                    // level-3 flag is read.
                    CreateComment(mL3ID, PanelCOMMENTS, mL3Text, mL3Show, mL2CanCom, mL3IsAns, mL3Level, PanelMainPOST, mL3CharCode, mL3Likes);



                }
            }
        }



            // Children 0 and 1 are the panel's own first child and the post copy; a post with no
            // comments has no child 2 to show.
            if(PanelCOMMENTS.transform.childCount > 2)
            {
                // part of the algorithm that shows the 1st comment
                PanelCOMMENTS.transform.GetChild(2).gameObject.GetComponent<ShowComment>().ShowMoment();
            }

    // Together with postCreated and createComm, this lets ReadyToDestroy know the build is
    // finished.
    commentsCreated = true;

    }



    /// <summary>
    /// Creates one hidden comment bubble under PARENT, configures its ShowComment, registers likes
    /// and save lists, then resolves the author and substitutes names in the text. It runs
    /// synchronously, so createComm is back to its previous value on return.
    /// </summary>
    void CreateComment(string MESS_ID, GameObject PARENT, string MESSAGE, string SHOWRULE, bool COMMENT, bool ANSWER, int LEVEL, GameObject MAINPOST, string UNAME, string LIKES)
    {
        createComm++;

        GameObject goPSM01 = Instantiate(_dialogCtrl.CommentPrefab); // NEW POST COMMENT SUBMISSION OBJECT (BOCADILLO)
        goPSM01.name = MESS_ID;
        goPSM01.transform.SetParent(PARENT.transform);
        goPSM01.SetActive(false);


        RectTransform objComRT = PARENT.GetComponent<RectTransform>();
        // This resets the parent panel's scale and position, not the new bubble's, and does so
        // again on every call.
        objComRT.localScale = new Vector3(1f,1f,1f);
        objComRT.localPosition = new Vector3(0f,0f,0f);


        ShowComment SC01 = goPSM01.gameObject.GetComponent<ShowComment>();
            SC01.commentID = MESS_ID;
            SC01.showRule = SHOWRULE;
            if(COMMENT)
            {
                // These flags are only ever set to true here, so false inputs leave whatever value
                // the prefab carries.
                SC01.canComment = true; // to activate the comment button to allow blank space
            }

            if(ANSWER)
            {
                SC01.thisIsAnswer = true;
            }

            SC01.commentLevel = LEVEL;
            SC01.post = post;
            SC01.dialogCtrl = _dialogCtrl;
            SC01.goCommParent = PARENT;
            SC01.goThis = goPSM01;
            SC01.goRelatedMainPost = MAINPOST;
            SC01.likeAmount = LIKES;

            LikeAmounts LA01 = PARENT.GetComponent<LikeAmounts>();

            // "SEEN" is tested before "NOW", so a rule containing both takes the SEEN branch, and
            // a rule with neither passes false for both flags.
            if(SHOWRULE.Contains("SEEN")) // comLike is this object and comLikeSeen is to be turned 'true'
            {
                Likes.likes.CreateLikeDetails(LIKES, LA01, goPSM01, true, false);
            }
            else if(SHOWRULE.Contains("NOW"))
            {
                Likes.likes.CreateLikeDetails(LIKES, LA01, goPSM01, false, true);
            }
            else
            {
                Likes.likes.CreateLikeDetails(LIKES, LA01, goPSM01, false, false);
            }

        SaveTheGame.saveGame.PutInCommentList(SHOWRULE, goPSM01); // SAVES COMMENT IN COMMENT LIST

        if(ANSWER)
        {
            // IF IS ANSWER, SHOULD BE INCLUDED IN NOTSENT LIST
            SaveTheGame.saveGame.AddToNotSentAnswList(goPSM01);
        }


        // CHECK FOR A NAME

        string messText = MESSAGE;

        for(int i = 0; i < _characters.charList.Count; i++)
        {

            string pName = _characters.charList[i].userProfName;

            string shortName = pName.Remove(0, 7);

            // An author match is any profile name containing the user code, and a later match
            // overwrites an earlier one. An empty code matches every profile, so the last
            // character wins.
            if(pName.Contains(UNAME))
            {
                SC01.commUName = shortName;
                SC01.profPhoto = _characters.charList[i].userProfImg;
            }

            string detectionName = pName.Remove(4);

            if(messText.Contains(detectionName))
            {
                messText = messText.Replace(detectionName, shortName);
            }

            // Assigned on every pass, so the final value has every character's substitutions. If
            // charList is empty, commentText is never set.
            SC01.commentText = messText;
        }


        createComm--;
    }

    /// <summary>
    /// Waits until both post copies, the comment panel and every bubble are finished, then restores
    /// the buttons and destroys the parent object after half a second. Destroying the parent also
    /// removes this composer and ends the coroutine.
    /// </summary>
    IEnumerator ReadyToDestroy()
    {
        // All of these are built synchronously inside SubmitPost, so the conditions normally hold
        // on the first check.
        while(postCreated < 2)
        {
            yield return null;
        }

        while(!commentsCreated)
        {
            yield return null;
        }

        while(createComm > 0)
        {
            yield return null;
        }

        posted = true;

        if(!_butCancel.gameObject.activeSelf)
        {
            _butCancel.gameObject.SetActive(true);
        }

        if(!_goButClose.activeSelf)
        {
            _goButClose.SetActive(true);
        }

        _dialogCtrl.SetButtonInteractive(_butRewrite, _butShare, _butCancel, true);

        yield return new WaitForSeconds(.5f);

        Debug.Log("Destroy :: " + this.gameObject.transform.parent.gameObject);
        // Removes the parent, not just this object, so any sibling objects under that parent are
        // destroyed too.
        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
