/*
 * Runs a keyed door. UnlockDoor records the unlock, shows the key, animates the lock and takes the
 * key from the inventory; after a delay it enables the handle collider. OpenDoor then follows
 * mouse drags each frame until a drag in the opening direction marks the door pulled. A pulled
 * door is saved as opened, starts its animator and sound, and removes its handle and grpAction
 * children. Door id 7 instead slides a wooden lock by dragging. doorId sets the drag axis and sign
 * through _type.
 */
using System.Collections;
using UnityEngine;

public class Door : MonoBehaviour
{
	[Header("Door status")]
	public int doorId;
	public bool doorOpen;
	public bool keyVisible;

	[Header("Get GameObjects")]
	public GameObject goDoor;
	public GameObject goHandle;
	public GameObject goLock;
	public GameObject goKey;
	public Key keyClass;

	/// <summary>
	/// ActionGrp reads both: its door icon shrinks over keyIconScaleTime and is swapped after
	/// waitHandleTime.
	/// </summary>
	[HideInInspector] public float keyIconScaleTime = 0.4f;
	[HideInInspector] public float waitHandleTime = 1.1f;

	[Header("Door traits")]
	public bool moveDoor;
	public bool moveLockOpen;
	public bool holding;
	float _move;
	int _type;
	public bool pulled;

	[Header("Do after Openend")]
	public GameObject goActivateWhenOpened;
	Animator _lockAnim;
    DoorMoveAudio doorMoveAudio;

	void Start()
	{
		// Needs an object named AudioManager with a child DoorOpen holding DoorMoveAudio, or the
		// chain throws.
		doorMoveAudio = GameObject.Find("AudioManager").gameObject.transform.Find("DoorOpen").GetComponent<DoorMoveAudio>();
		if (goLock != null)
		{
			if (goLock.GetComponent<Animator>() != null)
			{
				_lockAnim = goLock.GetComponent<Animator>();
				if (_lockAnim != null)
				{
					if (_lockAnim.enabled == true)
						_lockAnim.enabled = false;
				}
			}
		}
		CheckIfDoorOpen();
		// Ids 3 and 5 give _type 2 and id 4 gives 3; both read vertical mouse movement. Every
		// other id is 1 and reads horizontal movement.
		if ((doorId >= 3) && (doorId <= 5))
		{
			if ((doorId == 3) || (doorId == 5))
				_type = 2;
			else if (doorId == 4)
				_type = 3;

		}
		else
			_type = 1;
	}
	void CheckIfDoorOpen()
	{
		if (doorOpen == false)
		{
			goKey.SetActive(false);
		}
	}
	public void UnlockDoor()
	{
		if (doorId != 7)
		{
			StartCoroutine(UnlockDoorIE());
            GameController.gameCtrl.pocketSound.PlaySound();
		}
		else if (doorId == 7)
		{
			StartCoroutine(SlideDoorWoodIE());
			
		}
	}

	public void OpenDoor()
	{
		// A pulled door is not pulled again while the player keeps holding and dragging.
		if (!moveDoor && !pulled)
		{
			moveDoor = true;
			StartCoroutine(OpenDoorIE());
		}
	}
	public void OpenDoorFaled()
	{
		moveDoor = false;
	}
	IEnumerator OpenDoorIE()
	{
		holding = true;
		float _before;
		while (moveDoor)
		{
			_before = _move;
			GetMouseMovement();
			// A rise is undone, so drag away from opening never builds up, and any fall counts as
			// a pull. Example: _move 0, Mouse X 2, deltaTime 0.02 gives -0.04, a pull.
			if (_before < _move)
			{
				_move = _before;
			}
			if (_before > _move)
			{
				pulled = true;
				moveDoor = false;
			}
			// Release ends the drag unpulled and clears holding. After a pull, holding stays true
			// until HandleGoAwayIE.
			if (!Input.GetMouseButton(0))
			{
				moveDoor = false;
				holding = false;
			}
			yield return null;
		}
		if (pulled)
			StartCoroutine(PulledIE());
		yield return null;
	}
	
	public IEnumerator PulledIE()
	{
		SaveTheGame.saveGame.AddToOpenedDoorList(gameObject);
		if (pulled == false)
			pulled = true;
		Animator animDoor = goDoor.GetComponent<Animator>();

		if (goActivateWhenOpened != null)
			goActivateWhenOpened.SetActive(true);
		if (animDoor.enabled == false)
			animDoor.enabled = true;
		if (doorMoveAudio != null)
			doorMoveAudio.DoorMoveSound(gameObject, doorId);
		if (goHandle != null)
			StartCoroutine(HandleGoAwayIE());

		// Only this Door component is destroyed, after five seconds. The door object stays in its
		// last animated pose.
		yield return new WaitForSeconds(5f);
		animDoor.enabled = false;
		Debug.Log("Destroying ::: " + this);
		Destroy(this);
		yield return null;
	}
	/// <summary>
	/// A pull needs _move to fall. Most _type 1 doors open on a rightward drag and ids 6 and 9 on a
	/// leftward one. Id 3 opens on an upward drag, ids 4 and 5 on a downward one.
	/// </summary>
	void GetMouseMovement()
	{
		if (_type == 1)
		{
			if ((doorId != 6) && (doorId != 9))
				_move -= Input.GetAxis("Mouse X") * Time.deltaTime;
			else if ((doorId == 6)||(doorId == 9))
				_move += Input.GetAxis("Mouse X") * Time.deltaTime;
		}
		else if (_type == 2)
		{
			if (doorId == 3)
				_move -= Input.GetAxis("Mouse Y") * Time.deltaTime;
			else if (doorId == 5)
				_move += Input.GetAxis("Mouse Y") * Time.deltaTime;
		}
		else if (_type == 3)
			_move += Input.GetAxis("Mouse Y") * Time.deltaTime;
	}
	IEnumerator SlideDoorWoodIE()
	{
		holding = true;
		float posX = goLock.transform.localPosition.x;
		while (holding)
		{
			float _before = posX;
			posX += Input.GetAxis("Mouse X") * Time.deltaTime;
			if (_before > posX)
			{
                doorMoveAudio.DoorMoveSound(goLock, 4);
                moveLockOpen = true;
				holding = false;
			}
			
			if (!Input.GetMouseButton(0))
			{
				holding = false;
			}
			yield return null;
		}
		// Moves 0.005 units left per frame. Once x passes -1.22 it snaps to -1.27 and is
		// reparented to the second child.
		while (moveLockOpen)
		{
			goLock.transform.Translate(Vector3.left * 0.005f);
			posX = goLock.transform.localPosition.x;
			if (posX < -1.22f)
			{
				goLock.transform.localPosition = new Vector3(-1.27f, goLock.transform.localPosition.y, goLock.transform.localPosition.z);
				GameObject goWall = gameObject.transform.GetChild(1).gameObject;
				goLock.transform.parent= goWall.transform;
				doorOpen = true;
				moveLockOpen = false;
			}
			yield return null;
		}
		if (doorOpen)
		{
			goLock.GetComponent<BoxCollider>().enabled = false;
			goLock.tag = "Untagged";
			holding = false;
			yield return new WaitForSeconds(0.5f);
			goHandle.GetComponent<BoxCollider>().enabled = true;
		}
		yield return null;
	}
	public IEnumerator UnlockDoorIE()
	{
		SaveTheGame.saveGame.AddToUnlockedDoorList(gameObject);
		if (goLock != null)
			goLock.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForSeconds(keyIconScaleTime);
		if (goKey != null)
		{
			goKey.SetActive(true);
			StartCoroutine(PlayKeySoundIE());

		}
		if (_lockAnim != null)
			_lockAnim.enabled = true;
		keyVisible = true;
		doorOpen = true;
		GameObject.Find("Canvas").transform.Find("Panel_Inventory").GetComponent<Inventory>().RemoveKey(keyClass);
		// The handle becomes clickable 1.5 s after the call with the default timings (0.4 + 1.1).
		yield return new WaitForSeconds(waitHandleTime);
		if (goHandle != null)
			goHandle.GetComponent<BoxCollider>().enabled = true;
	}
    IEnumerator PlayKeySoundIE()
    {
        yield return new WaitForSeconds(0.4f);
        doorMoveAudio.DoorMoveSound(goKey, 20);
    }
	IEnumerator HandleGoAwayIE()
	{
		float _time = 1;
		if (doorId == 4)
			_time = 0.3f;
		yield return new WaitForSeconds(_time);
		holding = false;
		if (goHandle != null)
			goHandle.GetComponent<BoxCollider>().enabled = false;
		goHandle.tag = "Untagged";
		DeleteActionGrpAndIcons();
	}
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the child count and indices stay valid
	/// during this loop.
	/// </summary>
	void DeleteActionGrpAndIcons()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject goChild = transform.GetChild(i).gameObject;
			if (goChild.name.Contains("grpAction"))
			{

				Destroy(goChild.GetComponent<ActionGrp>().goIcons);
				Destroy(goChild);
			}
		}
	}


	void ActionAreaOnOff(bool BOOL)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject goChild = transform.GetChild(i).gameObject;
			if (goChild.name.Contains("grpAction"))
			{
				if (BOOL == false)
					goChild.GetComponent<ActionGrp>().goAction.SetActive(BOOL);
				goChild.transform.GetChild(0).gameObject.SetActive(BOOL);
			}
		}
	}
}
