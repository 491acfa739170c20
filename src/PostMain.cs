/*
 * Lays out one copy of a post, either in the feed or at the top of its comments panel, and tracks
 * that post's comment count and unseen-comment badge. Start sizes the post by inFeed and by
 * whether the photo is active. The feed copy keeps its comments button and background, and the
 * comment copy loses them and gets a 480-unit photo and a 27-point font. UpdatePostMainVariables
 * must be called before OpenComments, AddToCommentAmount or PostCommNotification, because it
 * caches the count text, the badge and PhoneScript.
 */
using UnityEngine;
using TMPro;

//lays out a post in either the newsfeed or the comment tab.
public class PostMain : MonoBehaviour
{
    public GameObject relatedCommPanel;
    public GameObject pmLikesObj;

    private GameObject _txtComm;
    private TextMeshProUGUI _comTxtNro;
    private PhoneScript _phoneScript;
    /// <summary>
    /// Number of unseen comments that drive the badge; PostCommNotification keeps it at 0 or above.
    /// </summary>
    public int _postUnseenComm = 0;
    private GameObject _postNotificationImg;

    public bool isLiked = false;
    public TextMeshProUGUI tmpLikesPost;

    public bool inFeed = true;

    private int _commAmount;

    private void Start()
    {
        ComponentCompostite();
    }

    public void UpdatePostMainVariables()
    {
        // Also hides the new-comment badge, so a post starts with no notification.
        _txtComm = this.gameObject.transform.Find("TextComments").gameObject;
        _comTxtNro = _txtComm.GetComponent<TextMeshProUGUI>();
        _postNotificationImg = _txtComm.transform.Find("Img").gameObject.transform.Find("NewCom").gameObject;
        _postNotificationImg.SetActive(false);
        _phoneScript = GameObject.Find("Canvas").transform.Find("Panel_Phone").GetComponent<PhoneScript>();
    }

    private void ComponentCompostite()
    {
        GameObject goThis = this.gameObject;
        RectTransform RectThis = goThis.GetComponent<RectTransform>();

        RectThis.localScale = new Vector3(1, 1, 1);

        GameObject goButComments = goThis.transform.Find("Button_ViewComments").gameObject;

        GameObject goPostImg = goThis.transform.Find("PostImg").gameObject;
        RectTransform RectPostImg = goPostImg.GetComponent<RectTransform>();

        GameObject goTxtOnAny = goThis.transform.Find("TextImg").gameObject;
        RectTransform RectTxtOnAny = goTxtOnAny.GetComponent<RectTransform>();
        TextMeshProUGUI tmpTxtTxtOnAny = goTxtOnAny.GetComponent<TextMeshProUGUI>();

        GameObject goTxtText = goThis.transform.Find("TextOnly").gameObject;
        RectTransform RectTxtText = goTxtText.GetComponent<RectTransform>();
        TextMeshProUGUI tmpTxtText = goTxtText.GetComponent<TextMeshProUGUI>();

        GameObject goTxtComm = goThis.transform.Find("TextComments").gameObject;

        GameObject goLikes = goThis.transform.Find("Likes").gameObject;

        if (inFeed)
        {
            goButComments.SetActive(true);
            this.gameObject.transform.Find("BgNewMess").gameObject.SetActive(true);
        }
        else
        {
            goButComments.SetActive(false);
            // The comment-panel copy has no comments button and loses its new-message background
            // entirely.
            Destroy(this.gameObject.transform.Find("BgNewMess").gameObject);

            if (goPostImg.activeSelf)
            {
                // The photo becomes a 480 x 480 square at the origin, and the caption is widened
                // to 480 and moved to y = -490, leaving a 10-unit gap below the photo.
                int tmpPrefSize = 480;
                RectPostImg.sizeDelta = new Vector2(tmpPrefSize, tmpPrefSize);
                RectPostImg.localPosition = new Vector3(0, 0, 0);

                RectTxtOnAny.sizeDelta = new Vector2(tmpPrefSize, RectTxtOnAny.sizeDelta.y);
                RectTxtOnAny.localPosition = new Vector3(RectTxtOnAny.localPosition.x, -tmpPrefSize - 10, RectTxtOnAny.localPosition.z);
            }

            float fontSize = 27;
            tmpTxtText.fontSize = fontSize;
            tmpTxtTxtOnAny.fontSize = fontSize;
            tmpTxtText.margin = new Vector4(tmpTxtText.margin.x, 0, tmpTxtText.margin.z, tmpTxtText.margin.w);

        }

        // Sizes are read after the resize above, so the comment copy uses the 480 height.
        float sizeDeltaY = RectPostImg.sizeDelta.y;
        float textOnlyPreHeight = tmpTxtText.preferredHeight;
        float textOnAnyPreHeight = tmpTxtTxtOnAny.preferredHeight;
        float txtCommPreHeight = goTxtComm.GetComponent<TextMeshProUGUI>().preferredHeight;
        float txtLikePreHeight = goLikes.GetComponent<TextMeshProUGUI>().preferredHeight;

        float preferedHeight = 300;
        float sizeDeltaBonus = 45;
        // Feed copies add the comment-count text height, and comment copies add the likes text
        // height. For example, a photo post in the comments panel with a 60 caption and 30 likes
        // gives 480 + 60 + 30 + 45 = 615.
        if (goPostImg.activeSelf && inFeed)
        {
            preferedHeight = sizeDeltaY + txtCommPreHeight + sizeDeltaBonus;
        }
        else if (goPostImg.activeSelf && !inFeed)
        {
            preferedHeight = sizeDeltaY + textOnAnyPreHeight + txtLikePreHeight + sizeDeltaBonus;
        }
        else if (!goPostImg.activeSelf && inFeed)
        {
            preferedHeight = textOnlyPreHeight + txtCommPreHeight + sizeDeltaBonus;
        }
        else if (!goPostImg.activeSelf && !inFeed)
        {
            preferedHeight = textOnlyPreHeight + txtLikePreHeight + sizeDeltaBonus;
        }
        RectThis.sizeDelta = new Vector2(RectThis.sizeDelta.x, preferedHeight);
    }

    public void OpenComments()
    {
        _phoneScript.ViewPostComments(relatedCommPanel);
    }

    /// <summary>
    /// Each call adds one and rewrites the visible count.
    /// </summary>
    public void AddToCommentAmount()
    {
        _commAmount++;

        _comTxtNro.text = _commAmount.ToString();
    }

    /// <summary>
    /// true adds an unseen comment; false removes one, never going below 0. At 0 the badge hides.
    /// Otherwise it is shown and scale-animated on every call, even when it was already visible.
    /// </summary>
    public void PostCommNotification(bool NEWCOMM)
    {
        // 01. add comment
        // true
        if (NEWCOMM)
        {
            _postUnseenComm++;
        }
        // false
        else
        {
            _postUnseenComm--;

            if(_postUnseenComm < 0)
            {
                _postUnseenComm = 0;
            }
        }

        // 02. decide if represent images
        // 02a. no posts
        if (_postUnseenComm == 0)
        {
            _postNotificationImg.SetActive(false);
        }
        // 02b. has posts
        else
        {
            // 02b01. was no post before
            if (!_postNotificationImg.activeSelf)
            {
                _postNotificationImg.SetActive(true);
                DialogCtrl.scaleAnim.AnimScale(_postNotificationImg);
            }
            // 02b02. already had posts
            else
            {
                DialogCtrl.scaleAnim.AnimScale(_postNotificationImg);
            }
        }
    }
}
