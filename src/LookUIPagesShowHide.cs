using UnityEngine;

/// <summary>
/// On first Awake shows only goPages[pageToShow] and hides the rest; set pageToShow before this
/// object first wakes.
/// </summary>
public class LookUIPagesShowHide : MonoBehaviour
{
    [SerializeField]
    private GameObject[] goPages;

    public int pageToShow;

    bool done;

    void Awake()
    {
        if (!done)
        {
            done = true;
            for (int i = 0; i < goPages.Length; i++)
            {
                GameObject tP = goPages[i];
                if (goPages[i] != null)
                {
                    if (i == pageToShow)
                    {
                        if (!tP.activeSelf)
                        {
                            tP.SetActive(true);
                            // The parent is activated only when the page itself was inactive.
                            if (!tP.transform.parent.gameObject.activeSelf)
                            {
                                tP.transform.parent.gameObject.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        if (tP.activeSelf)
                        {
                            tP.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
