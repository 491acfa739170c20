/*
 * Toggles a like: each click swaps which of two button objects is shown, plays a shared button
 * sound, moves the number in this object's text by one and records the change with SaveTheGame.
 * When a related LikeButton is set, its state and count are updated in step.
 * SetVariablesLikeElement must run first, because it fills the button references and is the only
 * place the private audio source is assigned.
 */
using UnityEngine;
using TMPro;

public class LikeButton : MonoBehaviour
{

    public bool liked;


    public TextMeshProUGUI tmpLikeButton;
    public GameObject goButtonLike;
    public GameObject goButtonUnlike;

    /// <summary>
    /// Set only when SetVariablesLikeElement gets a non-null argument, which also sets
    /// thisIsPostLike; both toggle methods then mirror every change onto it.
    /// </summary>
    public LikeButton likeButtonRelated;

    public bool thisIsPostLike;


    AudioSource _audioS;

    // LIKE ÅL RYTTA
    public void SetVariablesLikeElement(LikeButton RelatedLikeButton)
    {
        // Expects the count text on this object and children named exactly ButtonLike and
        // ButtonUnlike; if one is missing, Find returns null and .gameObject throws.
        tmpLikeButton = GetComponent<TextMeshProUGUI>();
        goButtonLike = gameObject.transform.Find("ButtonLike").gameObject;
        goButtonUnlike = gameObject.transform.Find("ButtonUnlike").gameObject;
        goButtonLike.SetActive(true);
        goButtonUnlike.SetActive(false);

        if (RelatedLikeButton == null)
        {
            likeButtonRelated = null;
        }
        else
        {
            likeButtonRelated = RelatedLikeButton;
            thisIsPostLike = true;
        }


        if (_audioS == null)
        {
            // Looked up once along the AudioManager/Phone/Button path and cached, so repeated
            // setup calls skip the scene search.
            _audioS = GameObject.Find("AudioManager").transform.Find("Phone").transform.Find("Button").GetComponent<AudioSource>();
        }
         
    }

    // LIKE ÅL I SPELET
    public void AddYourLike()
    {
        // A click while the sound is still playing does not restart it.
        if (!_audioS.isPlaying)
        {
            _audioS.Play();
        }

        if (!liked)
        {
            liked = true;
        }

        goButtonLike.SetActive(false);
        goButtonUnlike.SetActive(true);
        AddLike(tmpLikeButton);

        // The related button gets the same liked flag, the same button swap and its own count
        // raised, so both displays agree.
        if (thisIsPostLike)
        {
            likeButtonRelated.liked = true;
            likeButtonRelated.goButtonLike.SetActive(false);
            likeButtonRelated.goButtonUnlike.SetActive(true);
            AddLike(likeButtonRelated.tmpLikeButton);
        }


        DialogCtrl.scaleAnim.AnimScale(goButtonUnlike);

        // The saved object depends on nesting: the parent when a related button exists, otherwise
        // the grandparent.
        if (thisIsPostLike)
        {
            SaveTheGame.saveGame.AddPlayerLikeList(gameObject.transform.parent.gameObject);   
        }
        else
        {
            SaveTheGame.saveGame.AddPlayerLikeList(gameObject.transform.parent.transform.parent.gameObject);
        }
    }


    // UNLIKE ÅL I SPELET
    public void RemoveYourLike()
    {
        if (!_audioS.isPlaying)
        {
            _audioS.Play();
        }


        if (liked)
        {
            liked = false;
        }

        goButtonLike.SetActive(true);
        goButtonUnlike.SetActive(false);
        RemoveLike(tmpLikeButton);

        if (thisIsPostLike)
        {
            likeButtonRelated.liked = false;
            likeButtonRelated.goButtonLike.SetActive(true);
            likeButtonRelated.goButtonUnlike.SetActive(false);
            RemoveLike(likeButtonRelated.tmpLikeButton);
        }


        DialogCtrl.scaleAnim.AnimScale(goButtonLike);

        if (thisIsPostLike)
        {
            SaveTheGame.saveGame.RemovePlayerLikeList(gameObject.transform.parent.gameObject);
        }
        else
        {
            SaveTheGame.saveGame.RemovePlayerLikeList(gameObject.transform.parent.transform.parent.gameObject);
        }
    }


    // LÄGG TILL LIKE
    void AddLike(TextMeshProUGUI TMP)
    {
        int amount;
        // TryParse leaves amount at 0 on non-numeric text, so "12" becomes "13" but unparsable
        // text becomes "1".
        int.TryParse(TMP.text, out amount);
        amount += 1;
        TMP.text = amount.ToString();
    }


    // TA BORT LIKE
    void RemoveLike(TextMeshProUGUI TMP)
    {
        int amount;
        int.TryParse(TMP.text, out amount);
        // Parsed the same way as in AddLike: "12" becomes "11", and unparsable text becomes "-1".
        amount -= 1;
        TMP.text = amount.ToString();
    }
}
