using UnityEngine;

/// <summary>
/// Sits on a post's ActivateWhenPosting object: sets which page the look-closer panel shows once
/// the post is made, then disables itself.
/// </summary>
public class UpdateLookUi : MonoBehaviour
{
    [SerializeField] private LookUIPagesShowHide _lookUi;
    [SerializeField] private int _pageToShow;

    private void Start()
    {
        _lookUi.pageToShow = _pageToShow;
        this.enabled = false;
    }
}
