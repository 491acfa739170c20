using UnityEngine;
using System.Collections;

public class TypingAudio : MonoBehaviour {

	[SerializeField] AudioSource audioS;
	[SerializeField] AudioClip[] type;
	DialogCtrl dialCtrl;
	float delay = 0.1f;
	bool first = true;
	bool play = true;
	float volume;
	int sNow;
	int sWas;
	/// <summary>
	/// The first flag makes this setup run once. The component then switches itself off until
	/// something enables it while dialog typing is active.
	/// </summary>
	void Awake () {
		if (first)
		{
			first = false;
			dialCtrl = GetComponent<DialogCtrl>();
			volume = audioS.volume;
			this.enabled = false;
		}
	}
	void Start()
	{
		play = true;
	}
	/// <summary>
	/// One clip per tick while typing. The play flag blocks the next clip until DelayIE finishes,
	/// and the component disables itself once typing ends.
	/// </summary>
	void Update () {
		if (play)
		{
			if (dialCtrl.typing)
			{
				play = false;
				// Same no-repeat reroll as the other sound scripts; index 0 is never chosen on the
				// first pass, unless it is the only clip.
				while (sNow == sWas && type.Length > 1)
				{
					sNow = Random.Range(0, type.Length);
				}
				sWas = sNow;
				audioS.clip = type[sNow];
				audioS.pitch = Random.Range(0.9f, 1.05f);
				audioS.volume = Random.Range(volume - 0.15f, volume);
				audioS.Play();
				StartCoroutine(DelayIE());
			}
			else
				this.enabled = false;
		}
	}
	IEnumerator DelayIE()
	{
		// Gap between keystroke sounds is 0.1 to 0.2 seconds.
		delay = Random.Range(0.1f, 0.2f);
		yield return new WaitForSeconds(delay);
		play = true;
	}
}
