/*
 * Makes a UI button a press-and-hold post action. The button starts non-interactable and becomes
 * usable 0.7 s after Start, with a scale animation. A press starts HoldTimeIE, which scrubs a hold
 * animation while the left mouse button stays down. After one second held, it posts the linked
 * PostComposite through GameController. Enter and exit hide or show the shared cursor only while
 * the button is usable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LookActionPost : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    [SerializeField]
    private GameObject _goAnim;
    [SerializeField]
    private PostComposite _postComposite;
    [SerializeField]
    private CheckWhenToShowX checkNull;

    private Button _but;
    private Animator _anim;
    private bool anim, beingPosted;
    private float animTime;


    void Awake()
    {
        // _but is not serialized, so the first Awake always fetches it here, together with the
        // animator on _goAnim.
        if (_but == null)
        {
            _but = gameObject.GetComponent<Button>();
            _anim = _goAnim.GetComponent<Animator>();
        }

        if (_but.interactable)
        {
            _but.interactable = false;
        }
    }

    void Start()
    {
        StartCoroutine(WaitSec());
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_but.interactable)
        {
            CursorUI.cursorUi.Hide();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (_but.interactable)
        {
            CursorUI.cursorUi.Show();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press while the button cannot be used (its start delay, a post in progress) does nothing.
        if (!_but.interactable)
        {
            return;
        }
        if (!_goAnim.activeSelf)
        {
            _goAnim.SetActive(true);
        }

        StartCoroutine(HoldTimeIE());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Releasing also zeroes animTime. An early release ends the HoldTimeIE loop with
        // beingPosted still false, so nothing is posted.
        ResetAnimValues();
        if (!Player.Posting)
        {
            if (_but != null)
            {
                if (!_but.interactable)
                {
                    CursorUI.cursorUi.Show();
                }
            }
        }

    }

    void ResetAnimValues()
    {
        _anim.Play("Base Layer.HoldDown", 0, 0f);
        animTime = 0f;
        if (_goAnim.activeSelf)
        {
            _goAnim.SetActive(false);
        }
    }

    IEnumerator HoldTimeIE()
    {
        float animAim = 1f;
        while (Input.GetMouseButton(0))
        {
            // The clip is sampled at animTime rather than played, so the animation tracks how long
            // the button has been held.
            _anim.Play("Base Layer.HoldDown", 0, animTime);

            animTime += Time.deltaTime;
            // At 60 fps the threshold is crossed on about the 61st frame held, roughly one second.
            if (animTime > animAim)
            {
                _but.interactable = false;
                beingPosted = true;
                ResetAnimValues();
                break;
            }
            yield return null;
        }

        if (beingPosted)
        {
            // The composite and its parent must be active before the composite is posted.
            if (!_postComposite.transform.parent.gameObject.activeSelf)
            {
                _postComposite.transform.parent.gameObject.SetActive(true);
            }

            if (!_postComposite.gameObject.activeSelf)
            {
                _postComposite.gameObject.SetActive(true);
            }
            // A composite just activated runs its Start (which finds the composer) next frame.
            yield return null;

            Player.currentPostComp = _postComposite;
            GameController.gameCtrl.CompositePostViaScript(_postComposite);

            yield return new WaitForSeconds(1.2f);
            // If phoneOpen is false 1.2 s after posting, the coroutine ends here and the button
            // stays non-interactable.
            if (GameController.phoneOpen)
            {
                while (GameController.phoneOpen)
                {
                    yield return null;
                }
                CursorUI.cursorUi.Show();
                // Unity's equality treats a destroyed object as null. A composite still present
                // gets the button re-enabled; a destroyed one gets the act counted and this button
                // removed.
                if (_postComposite != null)
                {
                    if (_but.gameObject != null)
                    {
                        _but.interactable = true;
                        beingPosted = false;
                    }
                }
                else
                {
                    checkNull.AddToActsDone();
                    Debug.Log("Destroy :: " + gameObject);
                    Destroy(gameObject);
                }
            }
        }
    }

    IEnumerator WaitSec()
    {
        yield return new WaitForSeconds(0.7f);
        DialogCtrl.scaleAnim.AnimScale(this.gameObject);
        _but.interactable = true;
    }
}
