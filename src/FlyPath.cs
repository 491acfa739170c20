/*
 * Flies the magpie object along an ordered array of waypoints, turning it toward each one and,
 * near the end, easing it into the last waypoint's rotation. Each frame Update measures the
 * distance to the final waypoint, advances the flight and drives the wing-flap sound, whose
 * interval drops from 0.45 to 0.2 seconds once landing begins. Within one unit of the end, landing
 * is raised and MagpieScript.StartLanding sets landed; endFlying follows at 0.05 units.
 */
using UnityEngine;

public class FlyPath : MonoBehaviour
{
    [SerializeField] Transform[] wp;
    [SerializeField] GameObject _magpie;
    private MagpieScript _magpieScript;
    private float speed = 5;
    private float delay = 0.45f;
    public int wpIndex;
    Vector3 targetLookRot;
    public int lastWp;
    float disToEnd;
    public bool endFlying;
    public bool landing;
    public bool landed;


    [SerializeField] MagpieSound MagpieSound;

    /// <summary>
    /// init!
    /// </summary>
    void Start()
    {
        foreach (var t in wp)
        {
            t.gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
        lastWp = wp.Length - 1;

        _magpieScript = _magpie.transform.parent.GetComponent<MagpieScript>();

        targetLookRot = _magpie.transform.position - wp[wpIndex].transform.position;
    }


    /// <summary>
    /// update for flight and audio...
    /// </summary>
    void Update()
    {
        disToEnd = Vector3.Distance(_magpie.transform.position, wp[lastWp].transform.position);

        Move();
        MagpieSound.WingSound(delay);
        if(landing && delay != 0.2f)
        {
            delay = 0.2f;
        }
    }

    /// <summary>
    /// Flight!
    /// </summary>
    void Move()
    {
        if(wpIndex <= lastWp)
        {
            // MoveTowards stops on the target instead of overshooting: at speed 5 and 60 fps a
            // step is about 0.083 units, and the last step lands exactly on the waypoint, which
            // the equality check below needs.
            _magpie.transform.position = Vector3.MoveTowards(_magpie.transform.position, wp[wpIndex].transform.position, speed * Time.deltaTime);

            if(!landing)
            {
                targetLookRot = _magpie.transform.position - wp[wpIndex].transform.position;
                if (targetLookRot != Vector3.zero)
                {
                _magpie.transform.rotation = Quaternion.Slerp(_magpie.transform.rotation, Quaternion.LookRotation(-targetLookRot), 0.1f);
                }
            }

            if(disToEnd < 1.0f)
            {
                // SWITCH STATE TO LANDING...

                if(!landing)
                {
                    landing = true;
                    _magpieScript.StartLanding(this);
                }

                if(_magpie.transform.rotation != wp[lastWp].transform.rotation)
                {
                    _magpie.transform.rotation = Quaternion.Slerp(_magpie.transform.rotation, wp[lastWp].transform.rotation, 0.2f);
                }
            }

            // The index never passes lastWp, so the final waypoint stays the target for the rest
            // of the flight.
            if (_magpie.transform.position == wp[wpIndex].transform.position && wpIndex < lastWp)
            {
                wpIndex++;

                targetLookRot = _magpie.transform.position - wp[wpIndex].transform.position;
            }

            if(disToEnd <= 0.05f && landed)
            {
                endFlying = true;
            }
        }
    }
}
