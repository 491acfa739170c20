/*
 * Drives a deer encounter, measuring each frame the distance from the player's first child to the
 * deer. Coming within 7 units starts a head turn and a 4 s timer. Either that timer or this
 * object's Trigger calls Leave, and done makes it run once. Leave plays the jump, slides the deer
 * away, hides it, then hides the group once phoneOpen is false. LookIE coroutines write lookDir,
 * which LateUpdate uses as the head blend weight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DearJumpsAway : MonoBehaviour
{
    [SerializeField]
    private Animator _anim;
    [SerializeField]
    private GameObject _goDeerGrp;
    [SerializeField]
    private AudioSource _audioS;
    [SerializeField]
    private AudioSource _audioSLeave;
    [SerializeField]
    private GameObject _goPostA;
    [SerializeField]
    private Transform _headjoint;

    private Trigger t;
    private bool done, looking;

    private float lookDir;
    public float disPlaDeer;
    private Transform _tPla;
    private Transform _tDeer;

    private void Start()
    {
        t = GetComponent<Trigger>();
        // Assumes a scene object named Player; distances are measured from its first child.
        _tPla = GameObject.Find("Player").transform.GetChild(0).gameObject.transform;
        _tDeer = _anim.gameObject.transform;

        StartCoroutine(MakeGruntIE());
    }
    // Update is called once per frame
    void Update()
    {
        disPlaDeer = Vector3.Distance(_tPla.position, _tDeer.position);

        if (!done)
        {
            if (t.triggerActive)
            {
                done = true;
                Leave();
            }
        }
        if (disPlaDeer < 7f)
        {
            if (!looking)
            {
                looking = true;
                _anim.SetTrigger("Looking");
                _anim.SetBool("idle", false);
                StartCoroutine(LookIE(0.5f, lookDir, 1));

                StartCoroutine(WaitAndLeaveIE());
            }
        }
    }

    private void LateUpdate()
    {
        if (looking)
        {
            Vector3 DirectionToLookAt = _headjoint.position - _tPla.position;
            DirectionToLookAt = new Vector3(-65, -360, -11);
            // Runs after animation, so the blend overrides the animated head pose: lookDir 0 keeps
            // the pose and 1 fully replaces it.
            _headjoint.rotation = Quaternion.Slerp(_headjoint.rotation, Quaternion.LookRotation(-DirectionToLookAt), lookDir);
        }
    }

    IEnumerator WaitAndLeaveIE()
    {
        yield return new WaitForSeconds(4f);

        if (!done)
        {
            done = true;
            Leave();
        }
    }

    void Leave()
    {
        Debug.Log("DEER Leaving");
        // The head turn starts from the current lookDir, so leaving during the 0.5 s turn-in eases
        // back to 0 from wherever it had reached.
        StartCoroutine(LookIE(0.1f, lookDir, 0));
        _audioSLeave.Play();
        _anim.SetTrigger("JumpAway");
        if (_goPostA != null)
        {
            _goPostA.SetActive(false);
        }
        StartCoroutine(MoveWaitDeerGoesIE());
        StartCoroutine(DeactivateIE());
    }

    IEnumerator LookIE(float time, float FROM, float TO)
    {
        float t = 0f;
        float tA = time;
        while (t < tA)
        {
            // The loop exits before writing t/tA = 1, so lookDir ends just short of TO, by up to
            // one frame's share.
            lookDir = Mathf.Lerp(FROM, TO, t / tA);
            t += Time.deltaTime;
            yield return null;
        }
        yield return null;
    }

    IEnumerator MakeGruntIE()
    {
        yield return new WaitForSeconds(1.1f);
        _audioS.Play();
    }

    IEnumerator MoveWaitDeerGoesIE()
    {

        float t = 0f;
        float tA = 1.8f;
        while (t < tA)
        {
            // The deer moves 0.06 units per frame rather than per second, so the distance depends
            // on frame rate: about 6.5 units at 60 fps over 1.8 s.
            _tDeer.position = new Vector3(_tDeer.position.x, _tDeer.position.y, _tDeer.position.z - 0.06f);
            t += Time.deltaTime;
            yield return null;
        }
        _tDeer.gameObject.SetActive(false);
    }

    IEnumerator DeactivateIE()
    {
        while (_tDeer.gameObject.activeSelf)
        {
            yield return null;
        }
        while (GameController.phoneOpen)
        {
            yield return null;
        }
        if (_goDeerGrp != null)
        {
            _goDeerGrp.SetActive(false);
        }
    }
}
