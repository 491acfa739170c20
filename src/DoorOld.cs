/*
 * Runs a keyed door that moves its own transform. Start reads the door's current angle or position
 * into _move. After UnlockDoor, OpenDoorIE follows mouse drags until one heads toward openLimit.
 * The door then turns or slides by speed per frame and is snapped to openLimit. Door id 7 instead
 * slides its lock left or right by drag, and Door1Again closes door 1 for a second unlock.
 */
using System.Collections;
using UnityEngine;

public class DoorOld : MonoBehaviour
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

	[Header("Door traits")]
	public float RotY;
	public float RotX;
	public float PosZ;
	/// <summary>
	/// Degrees for turning types, local Z for sliding. Its sign sets the opening direction in
	/// OpenDoorIE and AnimateTransform.
	/// </summary>
	public float openLimit = 120;
	public float speed = 1;
	public bool moveDoor;
	public bool moveLockOpen;
	public bool holding;
	public float _move;
	public float _startMove;
	int _type;
	/// <summary>
	/// Until Door1Again sets this, door 1 keeps its lock and handle tags and this component after
	/// opening.
	/// </summary>
	bool _door1Again = false;
	Inventory _inventory;
	Animator _lockAnim;
	void Start()
	{
		_inventory = GameObject.Find("Canvas").transform.Find("Panel_Inventory").GetComponent<Inventory>();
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
		if ((doorId >= 3) && (doorId <= 5))
		{
			if ((doorId == 3) || (doorId == 5))
				_type = 2;
			else if (doorId == 4)
				_type = 3;

		}
		else
			_type = 1;
		AssignMoveValues();
		_startMove = _move;
	}
	void CheckIfDoorOpen()
	{
		// Closed means the key is hidden and only the lock is clickable; open means the lock's
		// collider is off.
		if (doorOpen == false)
		{
			goKey.SetActive(false);
			if (goHandle != null)
				goHandle.GetComponent<BoxCollider>().enabled = false;
			if (goLock != null)
				goLock.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			if (goLock != null)
				goLock.GetComponent<BoxCollider>().enabled = false;
		}
	}
	public void UnlockDoor()
	{
		if (doorId != 7)
		{
			doorOpen = true;
			if (goLock != null)
				goLock.GetComponent<BoxCollider>().enabled = false;

			if ((doorId != 1) || _door1Again)
				goLock.tag = "Untagged";
			if (goKey != null)
			{
				goKey.SetActive(true);
			}
			if (_lockAnim != null)
				_lockAnim.enabled = true;
			keyVisible = true;
			_inventory.RemoveKey(keyClass);
			StartCoroutine(WaitBeforeHandleIE());
		}
		else if (doorId == 7)
		{
			StartCoroutine(SlideDoorWoodIE());
		}
	}
	public void Door1Again()
	{
		_door1Again = true;
		// Zeroes the rotation and rereads _move. CheckIfDoorOpen then makes only the lock
		// clickable again.
		goDoor.transform.localEulerAngles = new Vector3(0, 0, 0);
		AssignMoveValues();
		doorOpen = false;
		CheckIfDoorOpen();
	}
	public void OpenDoor()
	{
		moveDoor = true;
		StartCoroutine(OpenDoorIE());
	}
	public void OpenDoorFaled()
	{
		moveDoor = false;
	}
	IEnumerator OpenDoorIE()
	{
		holding = true;
		bool _pulled = false;
		float _before = 0;
		// A negative openLimit means opening lowers _move, so this branch keeps only falls and
		// counts one as a pull. The other branch mirrors it for a positive limit.
		if (openLimit < 0)
		{
			while (moveDoor)
			{
				_before = _move;
				GetMouseMovement();
				if (_before < _move)
				{
					_move = _before;
				}
				if (_before > _move)
				{
					_pulled = true;
					moveDoor = false;
				}
				if (!Input.GetMouseButton(0))
				{
					moveDoor = false;
					holding = false;
				}
				yield return null;
			}
			if (_pulled)
			{
				// Example: _type 1, speed 1, openLimit -90, from 0. Each frame turns 1°, and y
				// reads 359, 358… as -1, -2… After about 90 frames the loop ends and the door is
				// snapped to -90.
				while (_move > openLimit)
				{
					AnimateTransform();
					AssignMoveValues();
					if (goHandle != null)
						StartCoroutine(HandleGoAwayIE());
					yield return null;
				}
				if (_move <= openLimit)
				{
					AssignTransform(openLimit);
					if ((doorId != 1) || _door1Again)
					{
						// Removes only this component, and only once holding has been cleared by
						// release or by HandleGoAwayIE.
						if (!holding) Destroy(this);
					}
					_pulled = false;
				}
			}
		}
		else
		{
			while (moveDoor)
			{
				_before = _move;
				GetMouseMovement();
				if (_before > _move)
				{
					_move = _before;
				}
				if (_before < _move)
				{
					_pulled = true;
					moveDoor = false;
				}
				if (!Input.GetMouseButton(0))
				{
					moveDoor = false;
					holding = false;
				}
				yield return null;
			}
			if (_pulled)
			{
				while (_move < openLimit)
				{
					AnimateTransform();
					AssignMoveValues();
					if (goHandle != null)
						StartCoroutine(HandleGoAwayIE());
					yield return null;
				}
				if (_move >= openLimit)
				{
					AssignTransform(openLimit);
					if ((doorId != 1) || _door1Again)
					{
						if (!holding) Destroy(this);
					}
				}
			}
		}
	}
	void AssignMoveValues()
	{
		if (_type == 1)
		{
			RotY = goDoor.transform.localEulerAngles.y;
			// localEulerAngles.y runs 0..360; above 180 it is read as negative, so a negative
			// openLimit can be reached.
			if (RotY > 180) RotY -= 360;
			_move = RotY;
		}
		else if (_type == 2)
		{
			// The turn about X in degrees, signed, read from the local rotation (the door turns about
			// X alone), so it can reach an openLimit in degrees such as 90 or a negative one.
			RotX = 2 * Mathf.Atan2(goDoor.transform.localRotation.x, goDoor.transform.localRotation.w) * Mathf.Rad2Deg;
			_move = RotX;
		}
		else if (_type == 3)
		{
			PosZ = goDoor.transform.localPosition.z;
			_move = PosZ;
		}
	}
	/// <summary>
	/// For _type 1 and 3 the change is the product of both axes, so a purely horizontal or vertical
	/// drag never pulls. Example: Mouse X 1, Mouse Y 1, deltaTime 0.02 adds 0.02 for _type 1 and
	/// subtracts 0.02 for _type 3.
	/// </summary>
	void GetMouseMovement()
	{
		if (_type == 1)
		{
			if (doorId != 7)
				_move -= Input.GetAxis("Mouse X") * -Input.GetAxis("Mouse Y") * Time.deltaTime;
			else if (doorId == 7)
				_move += Input.GetAxis("Mouse Y") * Input.GetAxis("Mouse X") * Time.deltaTime;
		}
		else if (_type == 2)
		{
			_move -= Input.GetAxis("Mouse Y") * Time.deltaTime;
		}
		else if (_type == 3)
			_move += -Input.GetAxis("Mouse Y") * Input.GetAxis("Mouse X") * Time.deltaTime;
	}
	void AssignTransform(float VALUE)
	{
		if (_type == 1)
			goDoor.transform.localEulerAngles = new Vector3(0, VALUE, 0);
		else if (_type == 2)
			goDoor.transform.localEulerAngles = new Vector3(VALUE, 0, 0);
		else if (_type == 3)
			goDoor.transform.localPosition = new Vector3(0, 0, VALUE);
	}
	/// <summary>
	/// Steps speed degrees, or units along local forward, per frame in local space. The opening
	/// time therefore depends on frame rate, and _type 3 always moves forward.
	/// </summary>
	void AnimateTransform()
	{
		if (_type == 1)
		{
			if (openLimit < 0)
				goDoor.transform.Rotate(Vector3.down * speed);
			else
				goDoor.transform.Rotate(Vector3.up * speed);
		}
		else if (_type == 2)
		{
			if (openLimit < 0)
				goDoor.transform.Rotate(Vector3.left * speed);
			else
				goDoor.transform.Rotate(Vector3.right * speed);
		}
		else if (_type == 3)
		{
			goDoor.transform.Translate(Vector3.forward * speed);
		}
	}
	IEnumerator SlideDoorWoodIE()
	{
		if (moveLockOpen == false)
			moveLockOpen = true;
		holding = true;
		float posX = goLock.transform.localPosition.x;

		bool left = false;
		bool right = false;
		// The first frame with any horizontal drag picks the side. Left slides the lock to -1.27
		// and reparents it; right slides it to -0.42; either one opens.
		while (moveLockOpen)
		{
			float _before = posX;
			posX += Input.GetAxis("Mouse X") * Time.deltaTime;
			if (_before < posX)
			{
				right = true;
				moveLockOpen = false;
			}
			
			else if (_before > posX)
			{
				left = true;
				moveLockOpen = false;
			}
			if (!Input.GetMouseButton(0))
			{
				moveLockOpen = false;
				holding = false;
			}
			yield return null;
		}
		while (left)
		{
			goLock.transform.Translate(Vector3.left * 0.005f);
			posX = goLock.transform.localPosition.x;
			if (posX < -1.22f)
			{
				goLock.transform.localPosition = new Vector3(-1.27f, goLock.transform.localPosition.y, goLock.transform.localPosition.z);
				GameObject goWall = gameObject.transform.GetChild(1).gameObject;
				goLock.transform.parent = goWall.transform;
				doorOpen = true;
				left = false;
			}
			yield return null;
		}
		while (right)
		{
			goLock.transform.Translate(Vector3.right * 0.005f);
			posX = goLock.transform.localPosition.x;
			if (posX > -0.58f)
			{
				goLock.transform.localPosition = new Vector3(-0.42f, goLock.transform.localPosition.y, goLock.transform.localPosition.z);
				doorOpen = true;
				right = false;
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
	IEnumerator WaitBeforeHandleIE()
	{
		yield return new WaitForSeconds(1.05f);
		if (goHandle != null)
			goHandle.GetComponent<BoxCollider>().enabled = true;
	}
	IEnumerator HandleGoAwayIE()
	{
		float _time = 1;
		if (doorId == 4)
			_time = 0.3f;
		// Door 4 waits 0.3 s and the others 1 s. Door 1 keeps its handle tag until Door1Again.
		yield return new WaitForSeconds(_time);
		holding = false;
		goHandle.GetComponent<BoxCollider>().enabled = false;
		if ((doorId != 1) || _door1Again)
			goHandle.tag = "Untagged";
	}
}
