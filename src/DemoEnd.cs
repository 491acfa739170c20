/*
 * Ends the demo by sending the player back to the start. When the attached Trigger fires, the
 * screen fades to black, the player is teleported and its view is reset, and the screen fades back
 * in. An optional post composite is then opened. At startup it also prunes the scene's post
 * groups, so that only children named like a keep-list entry stay active, and it hides a further
 * set of objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DemoEnd : MonoBehaviour
{
    [SerializeField]
    BlackScreen blackScreen;
    [SerializeField]
    PostComposite postComposite;
    Trigger trig;
    bool go;
    [SerializeField]
    GameObject[] _goPostsGrps;
    [SerializeField]
    GameObject[] _goKeepActive;
    [SerializeField]
    GameObject[] _goRandomClose;

    // Start is called before the first frame update
    void Start()
    {
        trig = GetComponent<Trigger>();

        DeactivateNoDemoPosts();
    }

    // Update is called once per frame
    void Update()
    {
        // go blocks re-entry while the sequence runs. It is cleared only near the end of
        // GoBackToStart, so the trigger can fire again after that.
        if(!go && trig.triggerActive)
        {
            go = true;
            blackScreen.BlackFadeIn(0.2f);
            StartCoroutine(GoBackToStart());
        }
    }
    IEnumerator GoBackToStart()
    {
        yield return new WaitForSeconds(1f);

        GameController.gameCtrl.LockTheCamera();
        GameObject player = GameObject.Find("Player");
        // Move player in place
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        player.transform.position = new Vector3(0f, player.transform.position.y, 0f);
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        player.transform.position = new Vector3(player.transform.position.x, 2f, 0f);

        GameObject goCam = player.transform.GetChild(0).gameObject;

        // Rotations are zeroed on the body, on the camera child, and in the values held by LookX
        // and LookY, all together.
        player.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        goCam.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        player.GetComponent<LookX>().newRot = new Vector3(0f, 0f, 0f);
        goCam.GetComponent<LookY>().rotY = 0f;

        yield return new WaitForSeconds(1f);

        // The camera is unlocked again only if the player may interact at this point; otherwise it
        // stays locked.
        if (Player.canInterract)
        {
            GameController.gameCtrl.UnlockTheCamera();
        }
        blackScreen.BlackFadeOut(0.5f);
        yield return new WaitForSeconds(0.5f);
        
        go = false;

        // postComposite is optional; when it is unassigned, the sequence ends after the fade.
        if (postComposite != null)
        {
            GameController.gameCtrl.CompositePostViaScript(postComposite);
        }
    }
    void DeactivateNoDemoPosts()
    {
        for (int i = 0; i < _goPostsGrps.Length; i++)
        {
            if (_goPostsGrps[i] != null)
            {
                if(!_goPostsGrps[i].activeSelf)
                {
                    _goPostsGrps[i].SetActive(true);
                }
                for (int j = 0; j < _goPostsGrps[i].transform.childCount; j++)
                {
                    GameObject goPostShape = _goPostsGrps[i].transform.GetChild(j).gameObject;
                    // Children are matched to the keep list by name, not by reference, so any
                    // child whose name equals a keep entry's name stays active and every other
                    // child is switched off.
                    bool keep = false;
                    for (int k = 0; k < _goKeepActive.Length; k++)
                    {
                        if (goPostShape.name == _goKeepActive[k].name)
                        {
                            if(!goPostShape.activeSelf)
                            {
                                goPostShape.SetActive(true);
                            }
                            keep = true;
                        }
                    }
                    if (!keep)
                    {
                        if (goPostShape.activeSelf)
                        {
                            goPostShape.SetActive(false);
                        }
                    }
                }
            }
        }
        // deactivate random
        for (int i = 0; i < _goRandomClose.Length; i++)
        {
            if (_goRandomClose[i] != null)
            {
                if(_goRandomClose[i].activeSelf)
                {
                    _goRandomClose[i].SetActive(false);
                }
            }
        }
    }
}
