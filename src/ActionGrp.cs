/*
 * Runs an object's interaction child. Start takes the first child as the active area and, for
 * doors, fetches the parent Door. The coroutines then handle the icons: one hides them while the
 * player cannot interact and restores them afterwards. Another swaps a radio's sprite once the
 * radio accepts presses again. A third shrinks a door icon and then shows it in its locked-or-open
 * look, using Door's timings.
 */
using UnityEngine;
using System.Collections;

public class ActionGrp : MonoBehaviour
{
	public GameObject goAction;
	public GameObject goIcons;
    private GameObject _goActionArea;
	private ActiveArea _actionArea;
	public bool actionDoor;
	public bool actionLook;
	public bool actionPick;
	public bool actionRadio;
	public bool important;
	public bool actionPost = true;
	public Door scriptDoor;
	public bool doorKeyIn = false;
	void Start()
	{
		if (_goActionArea == null)
		{
			// Requires at least one child carrying ActiveArea; GetChild throws on an object with
			// no children.
			_goActionArea = gameObject.transform.GetChild(0).transform.gameObject;
			_actionArea = _goActionArea.GetComponent<ActiveArea>();
			// Turning the area off and on again runs its OnDisable and OnEnable handlers once.
			_goActionArea.SetActive(false);
			_goActionArea.SetActive(true);
			if (goAction == null)
				Debug.Log(gameObject.name + "  does not have action object assigned!!!");
			if (actionDoor)
			{
				scriptDoor = gameObject.transform.parent.gameObject.GetComponent<Door>();
			}
		}
	}
	public void HideTheIcons()
	{
		StartCoroutine(HideTheIconsIE());
	}
	IEnumerator HideTheIconsIE()
	{
		// Icons are hidden only if interaction is still blocked 1.2 s after the call, and come
		// back 0.5 s after Player.canInterract turns true.
		yield return new WaitForSeconds(1.2f);
		if (Player.canInterract == false)
		{
			goIcons.SetActive(false);
			while (Player.canInterract == false)
			{
				yield return null;
			}
			yield return new WaitForSeconds(.5f);
			if (goIcons != null && _actionArea != null && _actionArea.show == true)
				StartCoroutine(_actionArea.IconsOnIE());
			if (actionPost)
			{
				if (goIcons != null && goIcons.GetComponent<IconsPost>() != null)
					goIcons.GetComponent<IconsPost>().thisIsBeingPosted = false;
			}
			else if (actionLook)
			{
				if (goIcons != null && goIcons.GetComponent<IconsLook>() != null)
					goIcons.GetComponent<IconsLook>().LookingNow = false;
			}
		}
		else
			Debug.Log(goAction.name + " - no need to hide the icons");
			
	}
	public void HideIconsRadio(Radio RAD, SpriteRenderer SR, Sprite ON, Sprite OFF)
	{
		StartCoroutine(HideIconsRadioIE(RAD, SR, ON, OFF));
	}

	IEnumerator HideIconsRadioIE(Radio RAD, SpriteRenderer SR, Sprite ON, Sprite OFF)
	{
		Debug.Log("HAA");
		_goActionArea.SetActive(false);
		goIcons.SetActive(false);
		yield return new WaitForSeconds(1);
		while (RAD.canPress == false)
		{
			yield return null;
		}
		if (Radio.on)
			SR.sprite = OFF;
		else
			SR.sprite = ON;
		_goActionArea.SetActive(true);
	}

	public void SetDoorOpenIcons(GameObject goICON, IconsDoor ID)
	{
		StartCoroutine(SetDoorOpenIconsIE(goICON, ID));
	}
	IEnumerator SetDoorOpenIconsIE(GameObject goICON, IconsDoor ID)
	{
		// The shrink runs alongside the wait. With the defaults 0.4 and 1.1, the icon shrinks over
		// 0.4 s and is restyled and shown 1.1 s after the call.
		StartCoroutine(ID.ScaleDownAndhide(scriptDoor.keyIconScaleTime, goICON));
		yield return new WaitForSeconds(scriptDoor.waitHandleTime);
		ID.SetLockedOrOpen();
		goICON.SetActive(true);
	}
}
