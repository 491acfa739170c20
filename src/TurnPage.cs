/*
 * Drives a page-turn arrow button: pressing it plays a shared page-turn sound, resets the cursor
 * to the dot, and swaps pages by enabling goOpenThis and disabling goCloseThis. While the phone is
 * open, Update makes the button non-interactable and hides the open-hand object, restoring both
 * once it closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TurnPage : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject goOpenHand;
    public GameObject goClosedHand;
    public GameObject goCloseThis;  // for the onpointerdown on arrows
    public GameObject goOpenThis;

    private Button _but;
    private AudioSource _as;


    private void Start()
    {
        _as = GameObject.Find("AudioManager").transform.Find("TurnPage").gameObject.GetComponent<AudioSource>();
        if (_but == null)
        {
            _but = gameObject.GetComponent<Button>();
        }
    }

    private void OnEnable()
    {
        CursorUI.cursorUi.Show();
    }

    private void Update()
    {
        // Each branch acts only on a change of state, so the button and hand toggle once per open
        // or close rather than every frame.
        if(GameController.phoneOpen)
        {
            if(_but.interactable)
            {
                _but.interactable = false;
                goOpenHand.SetActive(false);
            }
        }
        else
        {
            if(!_but.interactable)
            {
                _but.interactable = true;
                goOpenHand.SetActive(true);
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
       CursorUI.cursorUi.PointHand();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
       CursorUI.cursorUi.DotCursor();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _as.Play();
        CursorUI.cursorUi.DotCursor();
        goOpenThis.SetActive(true);
        goCloseThis.SetActive(false);
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

}
