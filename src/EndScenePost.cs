/*
 * Runs the final post of the ending. After a delay it opens a post composite and, while dialog
 * typing lasts, swaps the normal buttons for an end share button. When the last post is sent, it
 * fills a prepared main post, counts it as a positive post, and plays its likes and comments one
 * after another. Each comment is filled from the post data and matched to a character profile for
 * its name and photo, then pops in with a sound and a rising like counter. Once all comments have
 * appeared, it activates the sibling end canvas with its diary scripts set to positive and
 * disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EndScenePost : MonoBehaviour
{
    [Header("Buttons In Post Composite")]
    [SerializeField]
    GameObject goShareButNormal;
    [SerializeField]
    GameObject goShareButEnd;
    [SerializeField]
    GameObject goCancelBut;
    [SerializeField]
    GameObject goCloseBut;

    [Header("Post related objects")]
    [SerializeField]
    PostComposite postComposite;
    [SerializeField]
    GameObject goMainPost;
    [SerializeField]
    List<GameObject> listComments = new List<GameObject>();
    [SerializeField]
    AudioSource asMessageSound;

    void Awake()
    {
        if (goMainPost.activeSelf)
        {
            goMainPost.SetActive(false);
        }

        // Every comment object starts hidden; CreateCommentsIE fills and shows them in list order.
        for (int i = 0; i < listComments.Count; i++)
        {
            listComments[i].SetActive(false);
        }
    }

    void Start()
    {
        StartCoroutine(CompositePostAndWaitForSend());
    }

    IEnumerator CompositePostAndWaitForSend()
    {
        // The composite's parent is activated first, and the 3-second wait comes before the
        // composite is registered as the player's current one and opened.
        postComposite.gameObject.transform.parent.gameObject.SetActive(true);

        yield return new WaitForSeconds(3);

        Player.currentPostComp = postComposite;

        GameController.gameCtrl.CompositePost();

        bool changeDone = false;

        // The loop runs only while typing is true, so if typing has already ended at the first
        // check, no button is moved or swapped. Otherwise the buttons are moved to y = -300 or 300
        // once, and the normal buttons are forced inactive on every frame until typing ends.
        while (GameController.gameCtrl.dialogCtrl.typing)
        {
            if (!changeDone)
            {
                changeDone = true;
                goCancelBut.transform.position = new Vector3(goCancelBut.transform.position.x, -300, 0);
                goCloseBut.transform.position = new Vector3(goCloseBut.transform.position.x, 300, 0);
                goShareButNormal.transform.position = new Vector3(goShareButNormal.transform.position.x, -300, 0);
                goShareButEnd.SetActive(true);
            }

            goShareButNormal.SetActive(false);
            goCancelBut.SetActive(false);
            goCloseBut.SetActive(false);
            yield return null;
        }
        Debug.Log("typing finished");

        yield return null;
    }

    public void SendLastPostButton()
    {
        // Interaction and the camera are locked before anything is shown. Posting and
        // currentPostComp are cleared after the comment coroutine has been started, long before it
        // finishes.
        Player.canInterract = false;
        GameController.gameCtrl.PlayerInteracting();
        GameController.gameCtrl.LockTheCamera();

        Debug.Log("last post sended!");

        Post post = postComposite.post;
        DialogCtrl dialCtrl = GameController.gameCtrl.dialogCtrl;

        PostContentAndEnable(post, dialCtrl);
        // The post is appended to the dialog controller's list, and posPosts, the counter EndScene
        // compares, rises by one.
        AddNumbersToPostInts(post, dialCtrl);
        AssignLikes(post, dialCtrl);

        GameObject.Find("Canvas").transform.Find("Panel_Phone").gameObject.SetActive(false);
        StartCoroutine(CreateCommentsIE(post, dialCtrl));

        Player.Posting = false;
        Player.currentPostComp = null;
    }
    void PostContentAndEnable(Post post, DialogCtrl dialCtrl)
    {
        GameObject goTextOnly = goMainPost.transform.Find("TextOnly").gameObject;
        PostMain script = goMainPost.GetComponent<PostMain>();
        // The main post is detached from any comment panel and marked as outside the feed before
        // it becomes visible.
        script.relatedCommPanel = null;
        script.UpdatePostMainVariables();
        script.inFeed = false;

        goTextOnly.GetComponent<TextMeshProUGUI>().text = postComposite.selectedText;

        goMainPost.SetActive(true);
    }
    void AssignLikes(Post post, DialogCtrl dialCtrl)
    {
        string likes = post.listPost1[0].commDetiles.likes;

        // A max of 0 makes PutLikesIE count to exactly 100 instead of a random amount.
        StartCoroutine(PutLikesIE(goMainPost.GetComponent<PostMain>().pmLikesObj, 100, 0));
        LikeButton script = goMainPost.transform.Find("Likes").GetComponent<LikeButton>();
        script.SetVariablesLikeElement(script);
    }
    void AddNumbersToPostInts(Post post, DialogCtrl dialCtrl)
    {
        dialCtrl.postList.Add(post);
        dialCtrl.posPosts += 1;
    }
    IEnumerator CreateCommentsIE(Post post, DialogCtrl dialCtrl)
    {
        yield return new WaitForSeconds(1);
        List<Post.ComL00> dialList = post.listPost1;
        Characters characters = dialCtrl.gameObject.GetComponent<Characters>();

        // Every comment object is taken to share the first one's parent, so the list must not be
        // empty. Comment i reads entry i of the first post entry's comL01, so comL01 needs at
        // least as many entries as listComments.
        GameObject parent = listComments[0].transform.parent.gameObject;
        for (int i = 0; i < listComments.Count; i++)
        {
            ShowComment script = listComments[i].GetComponent<ShowComment>();

            script.bgInProcess = true;
            script.commentID = dialList[0].comL01[i].commDetiles.cId;
            script.showRule = "END";
            script.canComment = false;
            script.thisIsAnswer = false;
            script.commentLevel = dialList[0].comL01[i].comLevel;
            script.post = post;
            script.dialogCtrl = dialCtrl;
            script.goCommParent = parent;
            script.goThis = listComments[i];
            script.goRelatedMainPost = goMainPost;
            script.likeAmount = dialList[0].comL01[i].commDetiles.likes;

            string commText = dialList[0].comL01[i].commDetiles.text;
            string userCode = dialList[0].comL01[i].commDetiles.userCode;

            // create text and profile photo
            for (int k = 0; k < characters.charList.Count; k++)
            {
                // For each character whose profile name contains the comment's userCode, the name
                // minus its first 7 characters becomes the display name, and the character's image
                // becomes the photo. Separately, any occurrence of the name's first 4 characters
                // in the text is replaced by that shortened name. A 12-character name, for
                // example, gives a 5-character display name. A name shorter than 7 characters
                // makes Remove throw.
                string charUserName = characters.charList[k].userProfName;
                string charUserNameShorter = charUserName.Remove(0, 7);
                if (charUserName.Contains(userCode))
                {
                    script.commUName = charUserNameShorter;
                    script.profPhoto = characters.charList[k].userProfImg;
                }
                string idName = charUserName.Remove(4);
                if (commText.Contains(idName))
                {
                    commText = commText.Replace(idName, charUserNameShorter);
                }

                // The text is reassigned on every pass, so the value kept is the one after every
                // character's replacement.
                script.commentText = commText;
            }

            script.ShowMoment();

            StartCoroutine(ScaleIE(script.goThis));

            asMessageSound.Play();

            StartCoroutine(DisableAfter2secondsIE(script));

            goMainPost.GetComponent<PostMain>().AddToCommentAmount();

            GameObject likesObj = script.gameObject.transform.Find("Content").gameObject.transform.Find("Likes").gameObject;
            // Comment likes count up to a random value from 50 to 69, since the integer
            // Random.Range excludes its maximum.
            StartCoroutine(PutLikesIE(likesObj, 50, 70));
            LikeButton likeButton = likesObj.GetComponent<LikeButton>();

            // Each comment takes 1.8 seconds: the player's own like is added 0.5 seconds in, and
            // the next comment follows 1.3 seconds later.
            yield return new WaitForSeconds(0.5f);

            likeButton.AddYourLike();

            yield return new WaitForSeconds(1.3f);
        }

        yield return new WaitForSeconds(2);
        OpenDiary();
        yield return null;
    }
    IEnumerator DisableAfter2secondsIE(ShowComment SC)
    {
        yield return new WaitForSeconds(2);
        SC.enabled = false;
    }
    void OpenDiary()
    {
        // The end canvas is taken to be the second child of this object's parent; both diary
        // scripts are set to positive before it is activated.
        GameObject parentOfCanvasEnd = transform.parent.transform.GetChild(1).gameObject;
        OpenDiary openD = parentOfCanvasEnd.GetComponent<OpenDiary>();
        openD.positive = true;
        DiaryWritingTheEnd dwE = parentOfCanvasEnd.GetComponent<DiaryWritingTheEnd>();
        dwE.positive = true;
        parentOfCanvasEnd.SetActive(true);
        this.enabled = false;
    }
    IEnumerator ScaleIE(GameObject GO)
    {
        // The object pops in: its scale grows from 0 to its original x scale plus 0.2 over 0.2
        // seconds, then shrinks back over a third of that time, about 0.067 seconds. All three
        // axes take the x value.
        RectTransform rt = GO.GetComponent<RectTransform>();

        float t = 0f;
        float tAim = 0.2f;
        float sNorm = rt.localScale.x;
        float sMin = 0;
        float sMax = sNorm + 0.2f;
        float s = 0;
        while (t < tAim)
        {
            s = Mathf.Lerp(sMin, sMax, t / tAim);
            rt.localScale = new Vector3(s, s, s);
            t += Time.deltaTime;
            yield return null;
        }
        s = sMax;
        rt.localScale = new Vector3(s, s, s);
        t = 0;
        tAim /= 3;
        while (t < tAim)
        {
            s = Mathf.Lerp(sMax, sNorm, t / tAim);
            rt.localScale = new Vector3(s, s, s);
            t += Time.deltaTime;
            yield return null;
        }
        s = sNorm;
        rt.localScale = new Vector3(s, s, s);
    }
    IEnumerator PutLikesIE(GameObject GOLikes, int min, int max)
    {
        TextMeshProUGUI likesTMP = GOLikes.GetComponent<TextMeshProUGUI>();

        // find maximum likes amount
        int aGoal = min;
        if (max != 0)
        {
            aGoal = Random.Range(min, max);
        }

        int a = 0;
        float t = 0f;
        float tAim = 3f;
        while (t < tAim)
        {
            // The int cast truncates, so the shown number lags slightly behind; after 3 seconds
            // the exact goal is written.
            a = (int)Mathf.Lerp(0, aGoal, t / tAim);

            t += Time.deltaTime;

            likesTMP.text = a.ToString();

            yield return null;
        }
        likesTMP.text = aGoal.ToString();
    }
}
