/*
 * Plays the positive ending in stages chosen in Update. Move walks this object along wp while tCam
 * eases toward tLook, then reuses wpIndex, lastWp and speed for Nix's flight along wpNix.
 * WaitAndHideIE times the punch, starts the flight by setting nFly, waits out the camera turn of
 * CamRotNixFlyIE, then fades the black bars and shows the end post and the diary's parent. tCam,
 * tLook, goPunch, asViolin and footsteps are never assigned here, so they must be set before use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class PositiveEnd : MonoBehaviour
{
    [HideInInspector] public Transform tCam = null;
    [HideInInspector] public Transform tLook = null;
    [HideInInspector] public GameObject goPunch = null;
    [HideInInspector] public AudioSource asViolin = null;
    [HideInInspector] public FootstepsCutscenes footsteps = null;
    
    private float speed = .75f;
    private float lookRotSpeed = 0.2f;
    private bool moving = true;

    [SerializeField] private GameObject goSplash = null;
    [SerializeField] private AudioSource asSplash = null;
    [SerializeField] private AudioSource asPunch = null;
    [SerializeField] private BlackBars blackBars = null;

    [Header("waypoints")]
    [SerializeField] private Transform[] wp = null;
    [SerializeField] private Transform[] wpNix = null;

    [Header("diary")]
    [SerializeField] private GameObject diaryPanel = null;
    [SerializeField] private GameObject blackScreen = null;

    [Header("for Nix animation")]
    [SerializeField] private Animator animNix = null;
    [SerializeField] private Transform transNix = null;

    [Header("post")]
    [SerializeField] private GameObject goEndScenePost = null;


    private int lastWp;
    private int wpIndex;
    private bool punch;
    private bool nFly;
    private bool lastRot;
    private Vector3 relPos;
    private Quaternion toRot;
    private Quaternion fromRot;
    private float time;
    private float tAim = 20;

    private Vector3 targetAimRot;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("POSITIVE END STARTED!");

        lastWp = wp.Length - 1;

        relPos = tLook.position - tCam.position;
        toRot = Quaternion.LookRotation(relPos);
        fromRot = tCam.rotation;

        footsteps.enabled = true;

        // The diary panel and end post start hidden, and the end post is shown again at the end of
        // WaitAndHideIE.
        if(diaryPanel.activeSelf == true)
        {
            diaryPanel.SetActive(false);
        }
        if (goEndScenePost.activeSelf == true)
        {
            goEndScenePost.SetActive(false);
        }        
    }

    // Update is called once per frame
    void Update()
    {
        if (moving == true)
        {
            Move();
        }
        else if(punch == true)
        {
            // punch is cleared at once, so the coroutine starts only once; nFly is set later from
            // inside it.
            punch = false;
            Debug.Log("Activate punch animation!");
            StartCoroutine(WaitAndHideIE());
        }
        else if(nFly == true)
        {
            NixFly();
        }

    }
    private void Move()
    {
        if (wpIndex <= lastWp)
        {
            //move camera 
            transform.position = Vector3.MoveTowards(transform.position, wp[wpIndex].transform.position, speed * Time.deltaTime);
            relPos = tLook.position - tCam.position;
            toRot = Quaternion.LookRotation(relPos);
            // lookRotSpeed blends from the fixed fromRot, so until AddSpeedIE raises it the camera
            // sits a fifth of the way toward tLook.
            tCam.rotation = Quaternion.Lerp(fromRot, toRot, lookRotSpeed);

            if (transform.position == wp[wpIndex].transform.position)
            {
                wpIndex += 1;
                // wpIndex becomes 1 on arriving at wp[0], which starts the 3 second ramp of walk
                // speed, footstep speed and look factor.
                if(wpIndex == 1)
                {
                    StartCoroutine(AddSpeedIE());
                }
            }
        }
        else
        {
            footsteps.enabled = false;
            moving = false;
            punch = true;
            // The walk state is reset for NixFly: the index goes back to 0, lastWp comes from
            // wpNix, and speed becomes 12.5 units per second.
            wpIndex = 0;
            lastWp = wpNix.Length - 1;
            speed = 12.5f;
            time = 0f;
            tAim = 2f;

        }
    }
    private IEnumerator WaitAndHideIE()
    {
        yield return new WaitForSeconds(.2f);
        goPunch.SetActive(true);
        yield return new WaitForSeconds(.2f);        

        // Counted from the coroutine's start: the punch object appears at 0.2 s, the Nix trigger
        // fires at 0.4 s, the violin stops and the punch sound plays at 0.5 s, and the flight
        // starts at 0.58 s.
        animNix.SetTrigger("Punch");
        yield return new WaitForSeconds(.1f);        
        asViolin.Stop();
        asPunch.Play();        

        yield return new WaitForSeconds(.08f);
        nFly = true;

        yield return new WaitForSeconds(.1f);
        yield return new WaitForSeconds(1.5f);
        goPunch.SetActive(false);
        // This waits while CamRotNixFlyIE turns the camera, so the bars fade only after that turn.
        while(lastRot == true)
        {
            yield return null;
        }
        blackBars.BlackBarsDissappear(1);
        yield return new WaitForSeconds(1f);

        goEndScenePost.SetActive(true);
        if (diaryPanel.transform.parent.gameObject.activeSelf == false)
        {
            diaryPanel.transform.parent.gameObject.SetActive(true);
        }
        this.enabled = false;
    }

    private void NixFly()
    {
        if (wpIndex <= lastWp)
        {
            transNix.transform.position = Vector3.MoveTowards(transNix.transform.position, wpNix[wpIndex].transform.position, speed * Time.deltaTime);

            // The difference points from the waypoint to Nix, so it is negated for LookRotation. A
            // zero vector, which occurs on arrival, is skipped.
            targetAimRot = transNix.transform.position - wpNix[wpIndex].transform.position;
            if (targetAimRot != Vector3.zero)
            {                
                // Each frame turns Nix 7 percent of the remaining angle toward the flight
                // direction.
                transNix.transform.rotation = Quaternion.Slerp(transNix.transform.rotation, Quaternion.LookRotation(-targetAimRot), 0.07f);
            }


            if (transNix.transform.position == wpNix[wpIndex].transform.position)
            {
                wpIndex += 1;
                // Arriving at wpNix[1] starts the two-second camera turn toward the second-to-last
                // Nix waypoint.
                if(wpIndex == 2)
                {
                    StartCoroutine(CamRotNixFlyIE());
                }
            }
        }
        else
        {
            asSplash.Play();
            goSplash.SetActive(true);
            nFly = false;
            // After the last Nix waypoint, the splash plays and the parent of Nix's Animator is
            // hidden.
            animNix.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }
    private IEnumerator CamRotNixFlyIE()
    {
        lastRot = true;
        Transform tGoLook = wpNix[lastWp-1];
        Quaternion toRot = Quaternion.LookRotation(tGoLook.position - tCam.position);
        Quaternion fromRot = tCam.rotation;

        float tAim = 2f;
        float t = 0f;
        while (t < tAim)
        {
            // The look target is recomputed each frame, while the blend runs from the fixed start
            // rotation over 2 seconds.
            toRot = Quaternion.LookRotation(tGoLook.position - tCam.position);
            tCam.rotation = Quaternion.Lerp(fromRot, toRot, t / tAim);
            t += Time.deltaTime;
            Debug.Log(tCam.rotation);
            yield return null;
        }
        lastRot = false;
        
    }
    private IEnumerator AddSpeedIE()
    {
        float t = 0f;
        float tAim = 3f;
        float sStart = speed;
        float footStart = footsteps.speed;
        float lookRotStart = lookRotSpeed;
        while (t < tAim)
        {
            speed = Mathf.Lerp(sStart, 2, t / tAim);
            footsteps.speed = Mathf.Lerp(footStart, footStart + 1, t / tAim);
            lookRotSpeed = Mathf.Lerp(lookRotStart, 1, t / tAim);
            t += Time.deltaTime;
            yield return null;
        }
        // For example, starting from 0.75, speed is 1.375 at 1.5 s and is pinned at 2 when the
        // ramp ends.
        speed = 2f;

    }

}
