/*
 * Stages the first Nakki sighting: the object starts at a marker and, once the player has seen it,
 * walks toward a second marker every frame. Update refreshes the shared Nakki measurements before
 * the sight and door checks read them. The object is deactivated, and this component removed, once
 * it reaches the marker or the player nears the front door.
 */
using UnityEngine;

public class NakkiFirst : MonoBehaviour
{
    private Nakki _n;

    private GameObject _startLoc;
    private GameObject _walkDir;

    private Vector3 _dir_N_Walk;
    private float _dis_N_Walk;

    private bool _nInEndPos;
    private bool _pSeesN;

    /// <summary>
    /// Starting variables
    /// </summary>
    void Start()
    {
        _n = GetComponent<Nakki>();

        _startLoc = GameObject.Find("NakkiLocAndTrig/FirstLoc");
        transform.position = _startLoc.transform.position;

        _walkDir = GameObject.Find("NakkiLocAndTrig/FWalkDir");
    }

    /// <summary>
    /// Checking updates...
    /// </summary>
    void Update()
    {
        _n.NakkiUpdates();

        _dir_N_Walk = _walkDir.transform.position - transform.position;
        _dir_N_Walk.y = 0;
        _dis_N_Walk = Vector3.Distance(_walkDir.transform.position, transform.position);

        PlayerSeesNakki();
        NakkiDisappears();
    }

    /// <summary>
    /// Start the walking Nakki
    /// </summary>
    private void PlayerSeesNakki()
    {
        // Seen means within 10 units and within 5 degrees of the player's forward direction; the
        // flag is never cleared, so walking continues after the player looks away.
        if (_n.dis_N_P < 10 && _n.angle_P_N < 5)
        {
            _pSeesN = true;
        }

        if (_pSeesN)
        {
            _n.anim.SetBool("isIdle", false);
            _n.anim.SetBool("isWalking", true);

            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_dir_N_Walk), 0.1f);
            transform.Translate(0, 0, _n.nakkiSpeed);
        }
    }

    /// <summary>
    /// Check distance
    /// </summary>
    private void NakkiDisappears()
    {
        if (_dis_N_Walk < 1.0f)
        {
            _nInEndPos = true;
        }

        if (_n.dis_P_FrontDoor < 2.0f || _nInEndPos)
        {
            gameObject.SetActive(false);
            Destroy(this);
        }
    }
}
