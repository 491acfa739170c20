/*
 * Drives a later stage of the Nakki. Start places it at a named location, activates three trigger
 * objects and looks up the triggers and doors by path. Each frame it refreshes Nakki state,
 * records whether any trigger is active, handles the centre trigger, chases the player within 10
 * units and calls Nakki.Death, in that order. LateUpdate runs after animation has posed the model,
 * and turns the head joint toward the player within 12 units.
 */
using UnityEngine;

public class NakkiThird : MonoBehaviour
{
    Nakki _n;
    GameObject _startLoc;
    Trigger _trigUps, _trigDowns, _trigCenter;
    Door _doorFront, _doorDown;
    /// <summary>
    /// Distance from the front door within which a closed door holds the Nakki where it is.
    /// </summary>
    float disOpenDoor = 2;
    /// <summary>
    /// Chase range. Head tracking in LateUpdate reaches 2 units further.
    /// </summary>
    int efStartDist = 10;
    GameObject _doorDownOb;
    public bool nAtDoor, trigActive, stopChase;

    private void Start()
    {
                
        _n = GetComponent<Nakki>();
        //position Nakki at third loc
        _startLoc = GameObject.Find("NakkiLocAndTrig/ThirdLoc");
        transform.position = _startLoc.transform.position;

        //get triggers
        _n.trigObUp.SetActive(true);
        _n.trigObDown.SetActive(true);
        _n.trigObCent.SetActive(true);
        // GameObject.Find skips inactive objects, so these lookups need their targets to be active
        // at this point.
        _trigUps = GameObject.Find("NakkiLocAndTrig/TTrigUp").GetComponent<Trigger>();
        _trigDowns = GameObject.Find("NakkiLocAndTrig/TTrigDown").GetComponent<Trigger>();
        _trigCenter = GameObject.Find("NakkiLocAndTrig/TTrigCenter").GetComponent<Trigger>();

        //get doors
        _doorFront = GameObject.Find("OpeningItems/DoorHouseFront").GetComponent<Door>();
        _doorDown = GameObject.Find("OpeningItems/DoorCellarBig").GetComponent<Door>();

        _doorDownOb = GameObject.Find("OpeningItems/DoorCellarBig/door_cellarBigL");
        

    }

    void Update()
    {
        _n.NakkiUpdates();
        AnyTrigAct();
        NakkiMiddle();
        Chase();
        _n.Death();

        
    }
    void LateUpdate()
    {
        if (_n.dis_N_P < (efStartDist + 2))
        {
            Vector3 dir = _n.nHeadJoint.transform.position - _n.player.transform.position;
            // A slerp factor of 0.5 closes half the remaining angle each frame, so the head eases
            // on. dir points from the player to the head, so -dir faces the player.
            _n.nHeadJoint.transform.rotation = Quaternion.Slerp(_n.nHeadJoint.transform.rotation, Quaternion.LookRotation(-dir), 0.5f);
        }
    }
    void Chase()
    {
        if (_n.dis_N_P < efStartDist && !stopChase)
        {
            // Closes 10% of the remaining angle per frame toward -dir_N_P.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(-_n.dir_N_P), 0.1f);
            _n.anim.SetBool("isIdle", false);
            // Steps forward along local z by nakkiSpeed, a fixed amount per frame, until within 1
            // unit, where it idles.
            if (_n.dir_N_P.magnitude > 1)
            {
                transform.Translate(0, 0, _n.nakkiSpeed);
                _n.anim.SetBool("isWalking", true);
            }
            else
            {
                transform.Translate(0, 0, 0);
                _n.anim.SetBool("isIdle", true);

                _n.anim.SetBool("isWalking", false);
            }

        }
        else
        {
            transform.Translate(0, 0, 0);
            _n.anim.SetBool("isIdle", true);

            _n.anim.SetBool("isWalking", false);


        }
    }

    void NakkiMiddle()
    {
        // While the centre trigger is active, a Nakki within 2 units of a closed front door stays
        // put. Otherwise it is put back at ThirdLoc on every such frame.
        if (_trigCenter.triggerActive)
        {
            //if nakki is close to frondoor but the door is closed or lukitu
            if (Vector3.Distance(transform.position, _n.doorFrontOb.transform.position) <= disOpenDoor && !_doorFront.doorOpen)
            {

                Debug.Log("Nakki is waiting at the door for a while");
            }
            //after Nakki has opened the door
            else
            {

                nAtDoor = false;
                _startLoc = GameObject.Find("NakkiLocAndTrig/ThirdLoc");
                transform.position = _startLoc.transform.position;
            }

        }

        
    }

    void AnyTrigAct()
    {
        // Recomputed every frame, so trigActive reflects only the current trigger states.
        if(_trigDowns.triggerActive || _trigUps.triggerActive || _trigCenter.triggerActive)
        {
            trigActive = true;
        }
        else
        {
            trigActive = false;

        }
    }

}
