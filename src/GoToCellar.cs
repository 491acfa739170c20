/*
 * Runs a scripted walk that takes the player down to the cellar. Start locks the camera, disables
 * the player's NavMeshAgent, hides the pointer, shows black bars and picks the nearest waypoint,
 * then sets move so that Update calls Move each frame. Move walks the player transform through the
 * wp array, and RotateToTarget turns the body and camera toward t01, t02 and then t03, with the
 * waypoint index choosing the phase. When the walk and the final timed turn have both finished,
 * GiveControlToPlayer copies the final angles into the look scripts. A coroutine then restores
 * control and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GoToCellar : MonoBehaviour
{
    [SerializeField] private BlackBars BlackBars;
    [SerializeField] private Transform[] wp;
    [SerializeField] private GameObject HoleCollider = null;
    [SerializeField] private GameObject goHatchSlam = null;
    [SerializeField] private FootstepsCutscenes footsteps = null;
    [Header("rotation targets")]
    [SerializeField] private Transform t01 = null;
    [SerializeField] private Transform t02 = null;
    [SerializeField] private Transform t03 = null;
    /// <summary>
    /// The player root carries the yaw; its first child, traLookX, carries the pitch.
    /// </summary>
    private Transform traPlayer;
    private float speed = 1f;
    private bool lookLadders = true;
    private Transform traLookX;
    private int lastWp;
    private int wpIndex;
    private bool move = false;
    private Vector3 wpPos;
    private Vector3 targetLookRot;
    private float disToEnd;
    private bool climbDown;
    private bool endClimbing;
    private Quaternion toRot;
    private Quaternion toRotY;
    private Quaternion toRotX;
    /// <summary>
    /// This is the fraction of the remaining angle closed each frame in the first two phases. A 40
    /// degree gap shrinks by 2 degrees on the first frame.
    /// </summary>
    private float rotSpeed = 0.05f;
    private bool lastRotFromTaken;
    private Quaternion fromRotY;
    private Quaternion fromRotX;
    private bool movingDone;
    private bool rotatingDone;

    /// <summary>
    /// These are the elapsed and target seconds of the final timed turn toward t03.
    /// </summary>
    private float t;
    private float tAim = 2f;
    // Start is called before the first frame update
    void Start()
    {
        // Pausing is blocked for the whole cutscene, and ControlToPlayerIE clears it again.
        GameController.gameCtrl.noPause = true;

        traPlayer = GameObject.Find("Player").transform;
        traLookX = traPlayer.GetChild(0).gameObject.transform;

        //get last index of array
        lastWp = wp.Length - 1;

        // Must run after lastWp is set, because the closest-waypoint search reads it.
        TakeControlOfPlayer();

        footsteps.gameObject.SetActive(true);
        footsteps.speed = 1f;
        footsteps.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (move)
        {
            Move();
        }
    }

    private void TakeControlOfPlayer()
    {
        Debug.Log("GOING DOWNSTEARS - START");
        GameObject goPlayer = traPlayer.gameObject;
        GameController.gameCtrl.LockTheCamera();
        goPlayer.GetComponent<NavMeshAgent>().enabled = false;
        GameObject.Find("Canvas").transform.Find("pointer").gameObject.SetActive(false);
        BlackBars.BlackBarsAppear(1f);

        // get closest waypoint
        float dist;
        // This is the start value for the search. A waypoint farther than 200 units is never
        // picked, and if no waypoint is nearer, the walk starts at index 0.
        float distOld = 200;
        int closestWp = 0;

        // The loop stops before lastWp, so the final waypoint is never chosen as the start and at
        // least that waypoint is still to be reached.
        for (int i = 0; i < lastWp; i++)
        {
            dist = Vector3.Distance(traPlayer.position, wp[i].transform.position);
            if (dist < distOld)
            {
                closestWp = i;
                distOld = dist;
            }
        }

        wpIndex = closestWp;
        Debug.Log("Closest WP is set to :: " + wpIndex);
        move = true;
    }

    private void Move()
    {
        // STEP 01 - move towards wp list      
        if (wpIndex <= lastWp)
        {
            // Must stay in range: wpIndex can reach lastWp + 1, but this branch only runs while
            // wpIndex <= lastWp.
            disToEnd = Vector3.Distance(traPlayer.position, wp[lastWp].transform.position);
            wpPos = wp[wpIndex].transform.position;
            if (lookLadders == true)
            {
                // While the ladders phase runs, the target takes the player's current height, so
                // the walk to the ladder stays level.
                wpPos = new Vector3(wpPos.x, traPlayer.position.y, wpPos.z);
            }
            // MoveTowards never overshoots, so the exact equality below is met once the remaining
            // distance fits in one frame's step of 1 unit per second.
            traPlayer.position = Vector3.MoveTowards(traPlayer.position, wpPos, speed * Time.deltaTime);
            if (traPlayer.position == wpPos)
            {
                if (wpIndex <= lastWp)
                {
                    wpIndex += 1;
                }

                // Waypoint indices 8 and 10 mark the ladder top and bottom, so the waypoint array
                // has to keep that layout. A walk begun past the top gets the downstairs sounds at
                // its first waypoint (they start only once).
                if (wpIndex >= 8)
                {
                    GameObject.Find("AudioManager").GetComponent<AudioCtrl>().HouseDownSounds();
                }
            }
        }
        else
        {            
            // This runs once wpIndex passes lastWp. The footsteps stop here, while the turn toward
            // t03 may still be running.
            footsteps.enabled = false;
            footsteps.gameObject.SetActive(false);
            movingDone = true;
        }

        // Each phase moves on once wpIndex reaches or passes its index, so a player starting past
        // index 8 runs through the phases and the walk still ends.
        if (lookLadders == true)
        {
            RotateToTarget(t01);
            if (wpIndex >= 8)
            {
                Debug.Log("look ladders -- Player pos -- " + traPlayer.position);
                lookLadders = false;
                climbDown = true;
            }
        }
        else if (climbDown == true)
        {
            RotateToTarget(t02);
            if (wpIndex >= 10)
            {
                Debug.Log("Climb down -- Player pos -- " + traPlayer.position);
                climbDown = false;
                endClimbing = true;
            }
        }
        else if (endClimbing == true)
        {
            RotateToTarget(t03);
        }

        // Both flags are needed because the walk can end before the two-second final turn, or the
        // turn can end before the walk.
        if(movingDone == true && rotatingDone == true)
        {
            Debug.Log("end climb -- Player pos -- " + traPlayer.position);
            move = false;
            GiveControlToPlayer();        
        }      
    }
    private void RotateToTarget(Transform TARGET)
    {
        //TARGET ROTATION to look at - player
        targetLookRot = traPlayer.position - TARGET.position;
        // The vector is reversed before LookRotation, so toRot faces from the player toward the
        // target. Only its yaw is kept, together with the player's own x and z angles.
        toRot = Quaternion.LookRotation(-targetLookRot);
        toRotY = Quaternion.Euler(traPlayer.eulerAngles.x, toRot.eulerAngles.y, traPlayer.eulerAngles.z);

        //TARGET ROTATION to look at - cam
        targetLookRot = traLookX.position - TARGET.position;
        toRot = Quaternion.LookRotation(-targetLookRot);
        // The camera child keeps only the pitch toward the target plus its own local y and z, so
        // the yaw stays on the root.
        toRotX = Quaternion.Euler(toRot.eulerAngles.x, traLookX.localEulerAngles.y, traLookX.localEulerAngles.z);
        
        
        if(endClimbing == true)
        {
            // The start rotations are captured on the first frame of the last phase, so the Lerp
            // runs from a fixed start over tAim seconds. After 1 second of 2, it is halfway.
            if(lastRotFromTaken == false)
            {
                lastRotFromTaken = true;
                fromRotY = traPlayer.rotation;
                fromRotX = traLookX.localRotation;
            }
            // A target whose Euler angles are exactly zero is skipped, here and in the branch
            // below.
            if (toRotY.eulerAngles != Vector3.zero)
            {
                traPlayer.rotation = Quaternion.Lerp(fromRotY, toRotY, t / tAim);
            }
            if (toRotX.eulerAngles != Vector3.zero)
            {
                traLookX.localRotation = Quaternion.Lerp(fromRotX, toRotX, t / tAim);
            }
            Debug.Log("end climb -- Player pos -- " + traPlayer.position);
            t += Time.deltaTime;
            // Lerp clamps t / tAim at 1, so later frames hold the final rotation while Move waits
            // for movingDone.
            if (t > tAim)
            {
                rotatingDone = true;
                return;
            }
        }
        else
        {
            if (toRotY.eulerAngles != Vector3.zero)
            {
                traPlayer.rotation = Quaternion.Slerp(traPlayer.rotation, toRotY, rotSpeed);
            }
            if (toRotX.eulerAngles != Vector3.zero)
            {
                traLookX.localRotation = Quaternion.Slerp(traLookX.localRotation, toRotX, rotSpeed);
            }
        }
    }

    private void GiveControlToPlayer()
    {
        // LookX is given the yaw the cutscene ended on, with no pitch or roll.
        traPlayer.gameObject.GetComponent<LookX>().newRot = new Vector3(0f, traPlayer.localEulerAngles.y, 0f);
        // localEulerAngles.x runs 0..360: a pitch above 180 is a look up (a negative angle).
        float pitch = traLookX.localEulerAngles.x;
        // For example, 350 degrees gives rotY 10, and 20 degrees gives rotY -20.
        traLookX.gameObject.GetComponent<LookY>().rotY = pitch > 180f ? 360f - pitch : -pitch;
        StartCoroutine(ControlToPlayerIE());
    }

    private IEnumerator ControlToPlayerIE()
    {
        // Restoring control waits for the bars to go: first a 0.2 second delay, then
        // BlackBars.animating is polled each frame.
        BlackBars.BlackBarsDissappear(1.5f);
        yield return new WaitForSeconds(.2f);
        while (BlackBars.animating == true)
        {
            yield return null;
        }
        traPlayer.GetComponent<NavMeshAgent>().enabled = true;
        GameController.gameCtrl.UnlockTheCamera();
        GameObject.Find("Canvas").transform.Find("pointer").gameObject.SetActive(true);
        GameController.gameCtrl.noPause = false;
        // The hatch object is enabled only after control returns. This object is then destroyed,
        // so Update stops driving the walk.
        goHatchSlam.SetActive(true);
        Debug.Log("GOING DOWNSTEARS - END");
        Debug.Log("Destroy :: " + gameObject);
        Destroy(gameObject);        
    }
}
