/*
 * Drives the icon on a door: a key sprite over the lock until the matching key is in the
 * inventory, then a hand sprite that closes and shows an arrow while the mouse button is held on
 * the action object. SetLockedOrOpen picks the state from the Door and points ActionGrp and the
 * first-child ActiveArea at the lock or handle collider. Update reads Player.pPointing and the
 * mouse each frame. Once Door.pulled, or for door 7 Door.moveLockOpen, is set, HideArrowAndIconIE
 * hides the icons while hidingIcons keeps Update's aim handling off. Door id 7 uses the hand over
 * its lock instead of a key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IconsDoor : Icons
{
    [SerializeField]
    private Sprite 
        handOpenIcon, 
        handClosedIcon,
        keyIcon;

    [SerializeField]
    private GameObject goArrowIcon;

    [SerializeField]
    private ActionGrp actionGrp;

    [SerializeField]
    private Door door;
    private GameObject 
        goHandle,
        goLock,
        goAction;
    private Inventory _inventory;

    [SerializeField]
    private bool locked = true,
        openHand = true,
        keyFound;

    private bool hidingIcons,
        doNoPointCheck;

    private Vector2     
        locWhenHand;
    private float iconPosX_forHandle, iconPosY_forHandle;

    void Awake()
    {
        // srIcon being null marks first set-up, so a second pass through here keeps the state
        // already chosen.
        if (srIcon == null)
        {
            srIcon = Icon.GetComponent<SpriteRenderer>();
            colIcon = srIcon.material.color;
            goHandle = door.goHandle;

            goLock = door.goLock;

            IconAnim = null;

            srIcon = Icon.GetComponent<SpriteRenderer>();
            colIcon = srIcon.color;

            _inventory = GameObject.Find("Canvas").transform.Find("Panel_Inventory").GetComponent<Inventory>();
            // The starting local position is where the icon sits over the handle, and
            // SetLockedOrOpen returns it there once the door is open.
            locWhenHand = new Vector2(this.transform.localPosition.x, this.transform.localPosition.y);

            SetLockedOrOpen();
        }

        if (!locked && !openHand)
        {
            srIcon.sprite = handOpenIcon;
            openHand = true;
        }
        if (goArrowIcon.activeSelf)
        {
            goArrowIcon.SetActive(false);
        }
    }

    void Update()
    {
        Transf();
        if (!hidingIcons)
        {
            // doNoPointCheck remembers that the aim was on the action object, so the cleanup in
            // the else branch runs once when the aim leaves.
            if (Player.pPointing == goAction)
            {
                doNoPointCheck = true;
                if (keyFound)
                {
                    Pointed();
                }

                if (Input.GetMouseButton(0))
                {
                    if (!locked)
                    {
                        // The first held frame swaps to the closed hand and shows the arrow; later
                        // held frames wait for the Door to report it was pulled before hiding.
                        if (openHand)
                        {
                            openHand = false;
                            srIcon.sprite = handClosedIcon;
                            if (!goArrowIcon.activeSelf)
                            {
                                goArrowIcon.SetActive(true);
                            }
                        }
                        else
                        {
                            if (door.pulled)
                            {
                                if (!hidingIcons)
                                {
                                    hidingIcons = true;               
                                    StartCoroutine(HideArrowAndIconIE());
                                }
                            }
                        }
                    }
                    else
                    {
                        // Door 7 goes through the same hand-and-arrow flow as an unlocked door,
                        // but it finishes on moveLockOpen instead of pulled.
                        if (door.doorId != 7)
                        {
                            actionGrp.SetDoorOpenIcons(Icon, this);
                        }
                        else
                        {
                            if (openHand)
                            {
                                openHand = false;
                                srIcon.sprite = handClosedIcon;
                                if (!goArrowIcon.activeSelf)
                                {
                                    goArrowIcon.SetActive(true);
                                }
                            }
                            else
                            {
                                if (door.moveLockOpen)
                                {
                                    if (!hidingIcons)
                                    {
                                        hidingIcons = true;
                                        StartCoroutine(HideArrowAndIconIE());
                                    }
                                }
                            }
                        }
                    }
                }// GetMouseButton[0]
            }
            else
            {
                NotPointed();
                if (doNoPointCheck)
                {
                    doNoPointCheck = false;
                    if (goArrowIcon.activeSelf)
                    {
                        goArrowIcon.SetActive(false);
                    }
                    if (!door.pulled)
                    {
                        if (!openHand)
                        {
                            openHand = true;
                            BackOpenHand();
                        }
                    }
                }
            }
        }

        // Runs even while icons are hiding: releasing the button restores the open hand and hides
        // the arrow.
        if (!Input.GetMouseButton(0))
        {
            if (!openHand)
            {
                openHand = true;
                BackOpenHand();
            }

            if (goArrowIcon.activeSelf)
            {
                goArrowIcon.SetActive(false);
            }
        }
        if (!keyFound)
        {
            // Keys share ids with doors, so the icon appears as soon as the inventory lists this
            // doorId, and keyFound stops the lookup afterwards.
            if (_inventory.listKeysId.Contains(door.doorId))
            {
                keyFound = true;
                Icon.SetActive(true);
            }
        }
    } // UPDATE ---

    public void SetLockedOrOpen()
    {
        if (!door.doorOpen)
        {
           // Closed doors other than 7 need a key: the lock is the action, and the icon stays
           // hidden at the key's position until Update finds the key.
           if (door.doorId != 7)
            {
                srIcon.sprite = keyIcon;
                goAction = goLock;
                locked = true;
                keyFound = false;
                Icon.SetActive(false);
                this.transform.localPosition = new Vector3(
                    door.goKey.transform.localPosition.x,
                    door.goKey.transform.localPosition.y,
                    this.transform.localPosition.z
                    );
            }
            else
            {
                // Door 7 uses the hand over the lock instead of a key. The lock's collider starts
                // off, the current position is saved for the later return to the handle, and the
                // icon is parented to the lock at a fixed offset.
                if (locked)
                {
                    srIcon.sprite = handOpenIcon;
                    openHand = true;
                    goAction = goLock;
                    keyFound = true;
                    goAction.GetComponent<BoxCollider>().enabled = false;
                    iconPosX_forHandle = this.gameObject.transform.localPosition.x;
                    iconPosY_forHandle = this.gameObject.transform.localPosition.y;
                    this.gameObject.transform.localPosition = new Vector3(-0.858f, 0.959f, this.gameObject.transform.localPosition.z);
                    this.gameObject.transform.SetParent(goAction.transform);
                }
            }
        }
        else
        {
            // An open door uses the handle, with the icon back at the spot saved in Awake.
            this.transform.localPosition = new Vector3(
                locWhenHand.x,
                locWhenHand.y,
                this.transform.localPosition.z
                );
            srIcon.sprite = handOpenIcon;
            goAction = goHandle;
            locked = false;
            keyFound = true;
            openHand = true;
        }
        actionGrp.goAction = goAction;

        // The ActiveArea must be the ActionGrp's first child; it is given the new collider so its
        // triggers switch the right one. An inactive area gets no trigger events, so the collider
        // is turned off here instead.
        ActiveArea aA = actionGrp.transform.GetChild(0).GetComponent<ActiveArea>();
        aA.collAction = goAction.GetComponent<BoxCollider>();
        if (!aA.gameObject.activeSelf)
        {
            goAction.GetComponent<BoxCollider>().enabled = false;
        }
    }// SET LOCKED OR OPEN ---

    private void BackOpenHand()
    {
        if (goArrowIcon.activeSelf)
        {
            goArrowIcon.SetActive(false);
        }
        NotPointed();
        srIcon.sprite = handOpenIcon;
    }

    IEnumerator ShowArrowIE()
    {
        yield return new WaitForSeconds(0.2f);
        goArrowIcon.SetActive(true);
    }

    IEnumerator HideArrowAndIconIE()
    {
        // keyIconScaleTime is both the delay before hiding and, for door 7, the length of the
        // scale-down.
        float time = door.keyIconScaleTime;

        yield return new WaitForSeconds(time);
        goArrowIcon.SetActive(false);
        goArrowIcon.transform.parent.gameObject.SetActive(false);
        if (!openHand)
        {
            srIcon.sprite = handOpenIcon;
            openHand = true;
        }
        // For a still-locked door 7, the icon shrinks and hides. After waitHandleTime, counted
        // from the start of the shrink because the shrink is not awaited, it moves back beside the
        // handle and shows again for the handle stage.
        if (locked && door.doorId == 7)
        {
            yield return new WaitForSeconds(0.34f);
            StartCoroutine(ScaleDownAndhide(time, Icon));
            yield return new WaitForSeconds(door.waitHandleTime);
            locked = false;
            this.gameObject.transform.SetParent(goHandle.transform.parent.gameObject.transform);
            this.gameObject.transform.localPosition = new Vector3(iconPosX_forHandle, iconPosY_forHandle, this.gameObject.transform.localPosition.z);
            goArrowIcon.transform.parent.transform.localScale = new Vector3(1f, 1f, 1f);

            // Back from the hidden size (m00) to the size for the current aim.
            m = aFull ? m02 : m01;
            Icon.SetActive(true);
            goAction = goHandle;
            goArrowIcon.transform.parent.gameObject.SetActive(true);
            Debug.Log("Door 7 unlocked!");
        }
        else
        {
            // Other doors hide the icon after a second wait of the same length.
            yield return new WaitForSeconds(time);
            Icon.SetActive(false);
        }
        // Clearing hidingIcons lets Update handle aim and clicks again.
        hidingIcons = false;
    }
}// CALSS ICON DOOR ---
