/*
 * Moves a software cursor to the mouse position every frame and switches it between a dot image on
 * this object and a pointer child. Callers reach it through the static cursorUi set in Awake, then
 * call PointHand, DotCursor, Show or Hide; the pointer child starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class CursorUI : MonoBehaviour
{
    public GameObject _point;
    public Image img;

    [Header("cursor icons")]
    public Sprite dot;
    public Sprite pointHand;

    public static CursorUI cursorUi;

    private void Awake()
    {
        // Only the first instance to wake is stored; a later one keeps running but cannot be
        // reached through cursorUi.
        if (cursorUi == null)
        {
            cursorUi = this;
        }
    }

    void Start()
    {
        // Replaces any image assigned in the inspector with this object's own Image.
        img = this.gameObject.GetComponent<Image>();

        _point = this.gameObject.transform.Find("pointer").gameObject;
        if (_point.activeSelf)
        {
            _point.SetActive(false);
        }
    }


    void Update()
    {
        transform.position = Input.mousePosition;

    }

    public void PointHand()
    {
        if (img.enabled)
        {
            img.enabled = false;
        }

        if (_point.activeSelf == false)
        {
            _point.SetActive(true);
        }
    }

    public void DotCursor()
    {
        if (_point.activeSelf)
        {
            _point.SetActive(false);
        }
        Show();
    }

    public void Show()
    {
        if (!img.enabled)
        {
            Debug.Log("cursorUI --------------- SHOW----!!!");
            img.enabled = true;
        }
    }

    /// <summary>
    /// Hides both the dot and the pointer; Show brings back only the dot.
    /// </summary>
    public void Hide()
    {
        if (img.enabled)
        {
            Debug.Log("cursorUI --------------- HIDE----!!!");
            img.enabled = false;
        }
        if (_point.activeSelf)
        {
            _point.SetActive(false);
        }
    }
}
