/*
 * Holds a set of cursor icon images on child objects and, on start, switches every child on while
 * turning off the Image of each child from index 2 onward, so only the first two children can
 * show. It also caches the Inventory found under the scene's Canvas, the Image and Animator of the
 * HoldDown child, and the hold timing from Player's static fields. Countdown uses those cached
 * parts to drive a hold animation from Player.holdKeyDownStartTime while the left mouse button is
 * held.
 */
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class CursorIcons : MonoBehaviour
{
    public Image handClosed;
    public Image handOpen;
    public Image handPick;
    public Image lockClosed;
    public Image look;
    public Image photo;
    public Image write;

    public Image noAccess;
    public Image key01;
    public Image key02;
    public Image key03;
    public Image key04;
    public Image key05;
    public Image key06;
    [SerializeField] private string itemTag = "Untagged";
    private Inventory _inventory;
    [SerializeField] private int itemId = 0;
    private GameObject _goThis;
    private int _childCount;
    private bool _allHidden;
    private GameObject _goAnim;
    private Image _imgAnim;
    private Animator _anim;
    private float keyDownNow, keyDownEnd;

    void Start()
    {
        // Start needs an object named Canvas with a child Panel_Inventory that carries Inventory;
        // if either lookup returns null, the chained call throws before the rest of Start runs.
        _inventory = GameObject.Find("Canvas").gameObject.transform.Find("Panel_Inventory").GetComponent<Inventory>();

        _goThis = this.gameObject;
        // The child count is read once here, so HideImg and SetGoActive do not cover children
        // added later.
        _childCount = _goThis.transform.childCount;

        HideImg();
        SetGoActive();
        // Expects a child named HoldDown with both an Image and an Animator; its image stays
        // hidden until Countdown shows it.
        _goAnim = _goThis.transform.Find("HoldDown").gameObject;
        _imgAnim = _goAnim.GetComponent<Image>();
        _anim = _goAnim.GetComponent<Animator>();
        _imgAnim.enabled = false;
        keyDownNow = Player.holdKeyDownStartTime;
        keyDownEnd = Player.holdKeyDownEndTime;
    }

    void Update()
    {
    }

    private void SetGoActive()
    {
        // Children 0 and 1 are activated with their Image left as it is; from index 2 on, a child
        // is activated but its Image is disabled. With 5 children, only children 0 and 1 can be
        // visible.
        for (int i = 0; i < _childCount; i++)
        {
            GameObject _go = _goThis.transform.GetChild(i).gameObject;
            if (!_go.activeSelf)
            {
                _go.SetActive(true);
            }
            if (i > 1)
            {
                _go.GetComponent<Image>().enabled = false;
            }
        }
    }

    private void HideImg()
    {
        for (int i = 2; i < _childCount; i++)
        {
            if (i > 1)
            {
                Image _img = _goThis.transform.GetChild(i).gameObject.GetComponent<Image>();
                if (_img.enabled == true)
                {
                    _img.enabled = false;
                }
            }
        }
        _allHidden = true;
    }

    private void Countdown(string TAG)
    {
        if (Input.GetMouseButton(0))
        {
            if (!_imgAnim.enabled)
            {
                _imgAnim.enabled = true;
            }

            // The third argument of Play is normalized time, so the state is moved to the point
            // given by Player's current value rather than played from its start. Once that value
            // reaches keyDownEnd, the image hides and the state rewinds to 0.
            keyDownNow = Player.holdKeyDownStartTime;
            _anim.Play("Base Layer.HoldDown", 0, keyDownNow);
            
            if (keyDownNow >= keyDownEnd)
            {
                keyDownNow = 0;
                _imgAnim.enabled = false;
                _anim.Play("Base Layer.HoldDown", 0, 0);
            }
            else
            
            if (Input.GetMouseButtonUp(0))
            {
                keyDownNow = 0;
                _imgAnim.enabled = false;
                _anim.Play("Base Layer.HoldDown", 0, 0);
            }
        }
    }
}
