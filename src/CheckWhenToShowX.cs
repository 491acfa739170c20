/*
 * Shows a sibling close button once a set number of actions has been done. The button is found as
 * Button_Close under this object's parent. It is synced in Awake and OnEnable, and AddToActsDone
 * counts one action and shows it on reaching the target.
 */
using UnityEngine;

public class CheckWhenToShowX : MonoBehaviour
{

    private GameObject goXbutton;

    [SerializeField]
    private int actsBeforeExit;
    public int actsDone;

    void Awake()
    {
        if (goXbutton == null)
        {
            goXbutton = transform.parent.transform.Find("Button_Close").gameObject;
        }
        // The test is exact equality. If actsDone passes actsBeforeExit, the next Awake or
        // OnEnable hides the button again, while AddToActsDone never hides it.
        if (actsBeforeExit == actsDone)
        {
            if (!goXbutton.activeSelf)
            {
                goXbutton.SetActive(true);
            }
        } else
        {
            if (goXbutton.activeSelf)
            {
                goXbutton.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        if (actsBeforeExit == actsDone)
        {
            if (!goXbutton.activeSelf)
            {
                goXbutton.SetActive(true);
            }
        }
        else
        {
            if (goXbutton.activeSelf)
            {
                goXbutton.SetActive(false);
            }
        }
    }

    public void AddToActsDone()
    {
        actsDone++;
        if (actsBeforeExit == actsDone)
        {
            if (goXbutton == null)
            {
                goXbutton = transform.parent.transform.Find("Button_Close").gameObject;
            }
            if (!goXbutton.activeSelf)
            {
                goXbutton.SetActive(true);
            }
        }
    }
}
