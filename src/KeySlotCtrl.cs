/*
 * Shows the slot's key icon on its child called Image, or clears the sprite and makes the image
 * transparent when no key is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeySlotCtrl : MonoBehaviour
{
    public Key key;

    private void Start()
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        Image _imageSlot = transform.Find("Image").GetComponent<Image>();

        if (key)
        {
            _imageSlot.sprite = key.icon;
            _imageSlot.color = Color.white;
            return;
        }

        _imageSlot.sprite = null;
        _imageSlot.color = Color.clear;
    }
}
