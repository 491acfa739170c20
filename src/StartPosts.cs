/*
 * At start it posts psPost01 and then psPost02, each only after the one before reports posted. It
 * then hands psPost03 to GameController to post, shows the pointer a second later and disables
 * this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartPosts : MonoBehaviour
{
    [SerializeField] private PostCompositeStartPosts psPost01, psPost02;
    [SerializeField] private PostComposite psPost03;
    [SerializeField] private GameObject _pointer;
    private bool post01done, post02done;
   
    void Start()
    {
        StartCoroutine(First2PostIE());
    }

    private IEnumerator First2PostIE()
    {
        psPost01.GetPostContent();
        while (psPost01.posted == false)
        {
            yield return null;
        }
       
        psPost02.GetPostContent();
        while (psPost02.posted == false)
        {
            yield return null;
        }
        GameController.gameCtrl.CompositePostViaScript(psPost03);
        yield return new WaitForSeconds(1f);
        _pointer.SetActive(true);
        // Disabling is the coroutine's last step, so nothing in this sequence runs after it.
        this.enabled = false;
    }
}
