/*
 * Moves the character from the movement axes and, while canInterract is set, acts on whatever the
 * screen centre points at. Each frame a ray from the viewport centre, limited to 50 units and the
 * "PlayerRaycast" layer, sets pPointing and goTag, and the tag picks the action. Most actions need
 * the left button held for holdKeyDownEndTime seconds, while locks react to a single click. The
 * hold timer, pPointing, currentPostComp, Posting and canInterract are static and shared beyond
 * one instance, and the footstep script reads ground and speed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class Player : MonoBehaviour
{
    public static GameObject pPointing = null;


    private CharacterController _controller;
    private int                 goId;
    private string              goTag = "Untagged";

    private UIManager           _uiManager;
    private PlotSteps           _plotSteps;
   
    public static PostComposite currentPostComp = null;
    float                       maxDistance = 50f;
    int                         layer_mask;

    public static bool          Posting = false;
    public static bool          canInterract = true;

    /// <summary>
    /// Movement speed in units per second; the footstep script also spaces steps by 1/speed, about
    /// 0.48 s at 2.1, plus up to 0.07 s.
    /// </summary>
    public float                speed = 2.1f;

    public bool                 move = true;
    /// <summary>
    /// The footstep script reads this to pick clip array 0, 1 or 2; nothing here changes it.
    /// </summary>
    public static int           ground = 0;

    /// <summary>
    /// The hold timer grows by Time.deltaTime while the button is held on a hold target and fires
    /// at holdKeyDownEndTime, 1 s by default, which is about 60 frames at 60 fps. It is reset on
    /// release or after firing but not when the aim moves, so time held on one target carries over
    /// to the next.
    /// </summary>
    public static float         holdKeyDownStartTime = 0f;
    public static float         holdKeyDownEndTime = 1f;

    private Inventory           _inventory;

    public Door door;
    public GameObject doorLock; 
    // Start is called before the first frame update
    void Start()
    {
        
        // The null check makes the lookups run once; they need objects named "Canvas", with a
        // "Panel_Inventory" child, and "GameController" in the scene.
        if (_inventory == null)
        {
            _inventory = GameObject.Find("Canvas").transform.Find("Panel_Inventory").GetComponent<Inventory>();
            _controller = GetComponent<CharacterController>();
            _uiManager  = GameObject.Find("Canvas").GetComponent<UIManager>();
            _plotSteps  = GameObject.Find("GameController").GetComponent<PlotSteps>();
            layer_mask = LayerMask.GetMask("PlayerRaycast");

            // canInterract starts off while the phone is open.
            if (GameController.phoneOpen)
            {
                canInterract = false;
            }
            else
            {
                canInterract = true;
            }
            Debug.Log("Player interacting = " + canInterract);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (move)
        {
            CalculateMovement();
        }
        ItemInteraction();
    }

    public void ItemInteraction()
    {
        // A release ends the hold, also one whose object is no longer aimed at.
        if (Input.GetMouseButtonUp(0))
        {
            holdKeyDownStartTime = 0;
        }
        if (canInterract)
        {

            //MouseClick
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

            // Clearing goTag and pPointing first means they stay cleared on frames where the ray
            // hits nothing.
            if (goTag != "Untagged")
            {
                goTag = "Untagged";
            }

            if (pPointing != null)
            {
                pPointing = null;
            }
        

            if (Physics.Raycast(ray, out RaycastHit hit, maxDistance, layer_mask))
            {
            
                pPointing = hit.transform.gameObject;
                goTag = hit.transform.tag;

                if (hit.collider != null)
                {
                    if (hit.transform.tag != "Untagged")
                    {

                        // This check is separate from the chain below, so pic and write targets
                        // also reach that chain's final else, which clears goTag and door.
                        if (goTag == "tag_pic" || goTag == "tag_write")
                        {
                            if (Input.GetMouseButton(0))
                            {
                                // currentPostComp is set on every held frame, before the hold
                                // completes and CompositePost runs.
                                currentPostComp = pPointing.GetComponent<PostComposite>();
                                holdKeyDownStartTime += Time.deltaTime;

                                if (holdKeyDownStartTime >= holdKeyDownEndTime)
                                {
                                    GameController.gameCtrl.PlayerInteracting();
                                    GameController.gameCtrl.CompositePost();

                                    if (!Posting)
                                    {
                                        Posting = true;
                                       
                                    }
                                    holdKeyDownStartTime = 0;
                                }
                            }
                            else if (Input.GetMouseButtonUp(0))
                            {
                                holdKeyDownStartTime = 0;
                            }
                        }

                        if (goTag == "tag_look")
                        {
                            if (Input.GetMouseButton(0))
                            {
                                holdKeyDownStartTime += Time.deltaTime;

                                if (holdKeyDownStartTime >= holdKeyDownEndTime)
                                {
                                    GameController.gameCtrl.PlayerInteracting();
                                    // The aimed object needs a LookCloser component, whose
                                    // goLookThis is passed on.
                                    GameController.gameCtrl.LookCloser(pPointing.GetComponent<LookCloser>().goLookThis);
                                    holdKeyDownStartTime = 0;
                                }
                            }
                            else if (Input.GetMouseButtonUp(0))
                            {
                                holdKeyDownStartTime = 0;
                            }
                        }

                        else if (goTag == "tag_key" )
                        {
                            // A key can be collected only while not all keys are found and its
                            // object name is not yet in listKeysFound.
                            if (!_plotSteps.AllKeysFound && !_plotSteps.listKeysFound.Contains(pPointing.name))
                            {
                                if (Input.GetMouseButton(0))
                                {
                                    holdKeyDownStartTime += Time.deltaTime;

                                    if (holdKeyDownStartTime >= holdKeyDownEndTime)
                                    {
                                        holdKeyDownStartTime = 0;

                                        ColKey collectable = hit.transform.gameObject.GetComponent<ColKey>();
                                        // goId keeps the collected key's objectId.
                                        goId = collectable.objectId;
                                        collectable.Collecting();
                                    }
                                }
                                else if (Input.GetMouseButtonUp(0))
                                {
                                    holdKeyDownStartTime = 0;
                                }
                            }
                        }
                        else if (goTag == "tag_lock")
                        {
                            doorLock = hit.transform.gameObject;
                            door = doorLock.GetComponentInParent<Door>();
                            goId = door.doorId;
                            
                            // Locks act on a click, not a hold: the door with doorId 7 unlocks
                            // without a key, and any other door only when the inventory's
                            // listKeysId holds its id.
                            if (door != null && doorLock != null && !door.doorOpen)
                            {
                                if (door.doorId != 7)
                                {
                                    if (_inventory.listKeysId.Contains(goId) && Input.GetMouseButtonDown(0))
                                    {
                                        door.UnlockDoor();
                                    }
                                }
                                else if (door.doorId == 7 && Input.GetMouseButtonDown(0))
                                {
                                    door.UnlockDoor();
                                }
                            }
                        }

                        else if (goTag == "tag_handle")
                        {
                            door = hit.transform.gameObject.GetComponentInParent<Door>();
                            // OpenDoor is called on every frame the button is held while the ray
                            // is on the door's own goHandle and doorOpen is true.
                            if (door != null && door.doorOpen && Input.GetMouseButton(0) && hit.collider.gameObject == door.goHandle)
                            {
                                door.OpenDoor();
                            }
                        }

                        else if (goTag == "tag_Radio")
                        {
                            if (Input.GetMouseButton(0))
                            {
                                holdKeyDownStartTime += Time.deltaTime;

                                if (holdKeyDownStartTime >= holdKeyDownEndTime)
                                {
                                    // Without a Radio component the hold still completes and
                                    // resets the timer.
                                    if (hit.transform.gameObject.GetComponent<Radio>() != null)
                                    {

                                        hit.transform.gameObject.GetComponent<Radio>().TurnOnOff();
                                    }
                                    holdKeyDownStartTime = 0;
                                }
                            }
                            else if (Input.GetMouseButtonUp(0))
                            {
                                holdKeyDownStartTime = 0;
                            }
                        }

                        else if (goTag == "tag_GoDown")
                        {
                            if (Input.GetMouseButton(0))
                            {
                                holdKeyDownStartTime += Time.deltaTime;

                                if (holdKeyDownStartTime >= holdKeyDownEndTime)
                                {
                                    pPointing.GetComponent<TriggerGoToCellar>().ClimeToCellar();
                                    holdKeyDownStartTime = 0;
                                }
                            }
                            else if (Input.GetMouseButtonUp(0))
                            {
                                holdKeyDownStartTime = 0;
                            }
                        }
                        else
                        {
                            if (goTag != "Untagged")
                            {
                                goTag = "Untagged";
                            }

                            if (door != null)
                            {
                                door = null;
                            }
                        }
                    }
                    // A right click logs the aimed object's name for any hit, tagged or untagged.
                    if (Input.GetMouseButtonDown(1))
                    {
                        Debug.Log(pPointing.name);
                    }
                }
            }
        }
    }

    void CalculateMovement()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        // Input is scaled, then turned into world space by the body's rotation. Full forward gives
        // 2.1 units per second, and forward plus sideways gives about 2.97, since the vector is
        // not normalised. No gravity is added.
        Vector3 forwardMovement = new Vector3(horizontal, 0, vertical) * speed;
        forwardMovement = transform.transform.TransformDirection(forwardMovement);
        _controller.Move(forwardMovement * Time.deltaTime);

        
    }

    private IEnumerator WaitForSec(int sec)
    {
        yield return new WaitForSeconds(sec);
    }
}
