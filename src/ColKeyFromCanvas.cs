/*
 * Makes a canvas button that collects its ColKey only after the left mouse button is held on it
 * for more than one second. The button is disabled in Awake and becomes usable 0.7 seconds after
 * Start, when DialogCtrl also gives it a scale animation. While it is usable, hovering over it
 * hides the custom cursor and leaving shows the cursor again. A press starts HoldTimeIE, which
 * moves the HoldDown animation forward by the time held. Releasing early resets the animation. A
 * full hold disables the button, calls Collecting and destroys this object once the ColKey is
 * gone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColKeyFromCanvas : MonoBehaviour,
    IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    // HOLD DOWN
    [SerializeField] private GameObject _goAnim;
    [SerializeField] private ColKey _colKey;
    private Button _but;
    // Trigger HoldDown animation
    private Animator _anim;
    // Mouse Pressed Time
    private float animTime;
    private GameObject _goPickUp;
    private bool anim, PickinKey;

    void Awake()
    {
        if (_but == null)
        {
            _but = gameObject.GetComponent<Button>();
            _goPickUp = transform.GetChild(0).gameObject;
            _anim = _goAnim.GetComponent<Animator>();
        }

        if(_but.interactable)
            _but.interactable = false;
    }

    private void Start()
    {
        StartCoroutine(WaitSec());
    }

    // API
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
        // A press while the button cannot be used (its start delay, a pick-up in progress) does nothing.
        if (!_but.interactable)
            return;
        // Hold Mouse Left Button
        if(!_goAnim.activeSelf)
            _goAnim.SetActive(true);
        StartCoroutine(HoldTimeIE());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Hold Mouse LEft Released
        ResetAnimValues();
        if (_but != null)
            if (!_but.interactable)
                CursorUI.cursorUi.Show();
    }

    // FUNCTIONS

    private void ResetAnimValues()
    {
        _anim.Play("Base Layer.HoldDown", 0, 0);
        animTime = 0;

        if (_goAnim.activeSelf)
            _goAnim.SetActive(false);
    }

    IEnumerator HoldTimeIE()
    {
        float animAim = 1;

        while (Input.GetMouseButton(0))
        {
            // The clip is sampled at a normalized time equal to the seconds held, so 0.5 seconds
            // of holding shows the clip halfway through.
            _anim.Play("Base Layer.HoldDown", 0, animTime);
            animTime += Time.deltaTime;

            // Passing animAim of 1 means the hold lasted longer than one clip length; at 60 frames
            // a second that happens on the 61st frame.
            if (animTime > animAim)
            {
                _but.interactable = false;

                PickinKey = true;
                ResetAnimValues();
                break;
            }
            yield return null;
        }

        if (PickinKey)
        {
            _colKey.Collecting();


            // Waits until the ColKey compares equal to null, which in Unity also happens once the
            // component has been destroyed.
            while (_colKey != null)
            {
                yield return null;
            }

            CursorUI.cursorUi.Show();
            Debug.Log("Destroy :: " + gameObject);
            Destroy(gameObject);

        }
    }

    IEnumerator WaitSec()
    {
        yield return new WaitForSeconds(.7f);
        DialogCtrl.scaleAnim.AnimScale(gameObject);
        _but.interactable = true;
    }
}
