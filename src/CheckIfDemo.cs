/*
 * Prepares post groups when the demo object is inactive. If the demo object is active, it only
 * marks itself done. Otherwise it activates each post group and keeps active only the children
 * whose names match an object in the keep-active list. It deactivates all other children and every
 * random-close object. In both cases it then disables itself.
 */
using UnityEngine;

public class CheckIfDemo : MonoBehaviour
{
    [SerializeField]
    private GameObject _goDemo;
    [SerializeField]
    private GameObject[] _goPostsGrps;
    [SerializeField]
    private GameObject[] _goKeepActive;

    [SerializeField]
    private GameObject[] _goRandomClose;

    /// <summary>
    /// Set true once the check is over: after the pass, or at once when the demo object is active.
    /// </summary>
    public bool done = false;

    // Start is called before the first frame update
    void Start()
    {
        if (_goDemo.activeSelf)
        {
            done = true;
            enabled = false;
            return;
        }

        ShowAndHideGos();
    }

    private void ShowAndHideGos()
    {
        for (int i = 0; i < _goPostsGrps.Length; i++)
        {
            if (_goPostsGrps[i] != null)
            {
                if (!_goPostsGrps[i].activeSelf)
                {
                    _goPostsGrps[i].SetActive(true);
                }
                for (int x = 0; x < _goPostsGrps[i].transform.childCount; x++)
                {
                    GameObject childGo = _goPostsGrps[i].transform.GetChild(x).gameObject;
                    bool keepActive = false;
                    // Matching is by name only, so every child sharing a listed name is kept. Each
                    // entry here must be set, since its name is read directly.
                    for (int a = 0; a < _goKeepActive.Length; a++)
                    {
                        if (childGo.name == _goKeepActive[a].name)
                        {
                            if (!childGo.activeSelf)
                            {
                                childGo.SetActive(true);
                            }
                            keepActive = true;
                        }
                    }
                    if (!keepActive)
                    {
                        if (childGo.activeSelf)
                        {
                            childGo.SetActive(false);
                        }
                    }
                }
            }
        }
        // This runs after all the groups, so an object listed both here and as a kept child ends
        // inactive.
        for (int a = 0; a < _goRandomClose.Length; a++)
        {
            if (_goRandomClose[a] != null && _goRandomClose[a].activeSelf)
            {
                _goRandomClose[a].SetActive(false);
            }
        }
        done = true;
        enabled = false;
    }
}
