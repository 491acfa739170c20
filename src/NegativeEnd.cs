/*
 * Plays the negative ending. Move carries this object along the wp waypoints while tCam turns
 * toward tLook, and from waypoint 7 on toward tLook2, with AddLookSpeedIE ramping the blend
 * factor. After the last waypoint, Update runs one closing step: it stops the footsteps, enables
 * the Animator, opens the diary panel with positive set to false, and disables this component.
 * Start reads tCam and footsteps, so both must be assigned before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class NegativeEnd : MonoBehaviour
{
    [HideInInspector] public Transform tCam = null;
    [HideInInspector] public Transform tLook = null;
    [SerializeField] private Transform tLook2 = null;
    private float speed = 1f;
    private bool moving = true;
    [HideInInspector] public AudioSource asViolin = null;
    [HideInInspector] public FootstepsCutscenes footsteps = null;
    [SerializeField] private Transform[] wp = null;
    [SerializeField] private GameObject diaryPanel = null;
    

    [SerializeField] private AudioCtrl audioCtrl = null;

    private int lastWp;
    private int wpIndex;
    private bool falling;
    private Vector3 relPos;
    private Quaternion toRot;
    private Quaternion fromRot;
    /// <summary>
    /// This is a blend factor, not a per-frame step. Because fromRot stays fixed, 0.2 keeps tCam a
    /// fifth of the way from fromRot to toRot until a ramp raises the factor to 1.
    /// </summary>
    private float lookRotSpeed = 0.2f;

    private bool rotStarted;
    private float time;
    private float tAim = 7f;

    private Vector3 targetAimRot;
    private bool rotating;
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("NEGATIVE END STARTED!");
        
        lastWp = wp.Length - 1;
        fromRot = tCam.rotation;
        footsteps.enabled =true;

    }

    // Update is called once per frame
    void Update()
    {
        if (moving == true)
        {
            Move();
        }
        else if(falling == true)
        {
            // falling is cleared at once, so this closing block runs on a single frame.
            falling = false;
            footsteps.enabled = false;
            gameObject.GetComponent<Animator>().enabled = true;
            diaryPanel.GetComponent<DiaryWritingTheEnd>().positive = false;
            diaryPanel.SetActive(true);
            if(diaryPanel.transform.parent.gameObject.activeSelf == false)
            {
                diaryPanel.transform.parent.gameObject.SetActive(true);
            }
            this.enabled = false;
        }
    }
    private void Move()
    {
        if (wpIndex <= lastWp)
        {
            //move camera 
            transform.position = Vector3.MoveTowards(transform.position, wp[wpIndex].transform.position, speed * Time.deltaTime);

            //look at tlook            
            if (wpIndex < 7)
            {                
                relPos = tLook.position - tCam.position;
                toRot = Quaternion.LookRotation(relPos);
                tCam.rotation = Quaternion.Lerp(fromRot, toRot, lookRotSpeed);
            }
            else
            {
                if (tCam.rotation != toRot)
                {
                    // On the first frame from waypoint 7 on, the current rotation becomes the new
                    // start and the factor drops to 0. The turn to tLook2 therefore starts without
                    // a jump and eases in over 4 seconds.
                    if(rotStarted == false)
                    {
                        rotStarted = true;
                        fromRot = tCam.rotation;
                        lookRotSpeed = 0;
                        StartCoroutine(AddLookSpeedIE(4));
                    }
                    
                    relPos = tLook2.position - tCam.position;                    
                    toRot = Quaternion.LookRotation(relPos);

                    tCam.rotation = Quaternion.Lerp(fromRot, toRot, lookRotSpeed);
                    time += Time.deltaTime;
                }
            }
            
            if (transform.position == wp[wpIndex].transform.position)
            {
                wpIndex += 1;

                // Arriving at wp[1] starts a 2.4 second ramp of the look factor from 0.2 to 1.
                if(wpIndex == 2)
                {
                    StartCoroutine(AddLookSpeedIE(2.4f));
                }
                // For example, with 10 waypoints lastWp is 9, so the wood steps start on arriving
                // at wp[7].
                if (wpIndex == lastWp - 1)
                {
                    audioCtrl.StepsWood();
                }
            }
        }
        else
        {
            moving = false;
            falling = true;            
        }
    }
    private IEnumerator AddLookSpeedIE(float TIME)
    {
        // Ramps run one at a time. A second ramp waits for the first to finish, then starts from
        // whatever lookRotSpeed is at that moment.
        while (rotating == true)
        {
            yield return null;
        }
        rotating = true;
        float t = 0f;
        float tAim = TIME;
        float lookRotStart = lookRotSpeed;
        while (t < tAim)
        {            
            lookRotSpeed = Mathf.Lerp(lookRotStart, 1, t / tAim);
            t += Time.deltaTime;            
            yield return null;            
        }
        lookRotSpeed = 1;
        rotating = false;
        yield return null;
    }
}
