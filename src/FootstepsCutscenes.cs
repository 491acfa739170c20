/*
 * Plays cutscene footsteps in a loop. Update plays one clip from the set chosen by Player.ground
 * (0, 1 or 2), and a coroutine then blocks further plays for about 1/speed seconds before setting
 * the sound flag again. Each clip gets a slightly random pitch and volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FootstepsCutscenes : MonoBehaviour
{
    [SerializeField] private AudioClip[] ac0;
    [SerializeField] private AudioClip[] ac1;
    [SerializeField] private AudioClip[] ac2;

    private AudioSource audioS;
    public float speed;
    private float delay;
    private int ac;
    private int lastAc;
    public float volume;
    private bool sound = true;

    // Start is called before the first frame update
    void Start()
    {
        if (audioS == null)
        {
            audioS = GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (sound)
        {
            sound = false;
            if (Player.ground == 0)
            {
                PlayAudio(ac0);
            }
            else if (Player.ground == 1)
            {
                PlayAudio(ac1);
            }
            else if (Player.ground == 2)
            {
                PlayAudio(ac2);
            }
            StartCoroutine(DelayIE());
        }
    }

    void PlayAudio(AudioClip[] AC)
    {
        if (AC.Length == 0)
        {
            return;
        }
        if (AC.Length == 1)
        {
            ac = 0;
        }
        // Rerolls until the index differs from the previous one. lastAc is shared by all three
        // sets, so this compares indices, not clips.
        while (ac == lastAc && AC.Length > 1)
        {
            ac = Random.Range(0, AC.Length);
        }
        lastAc = ac;
        audioS.clip = AC[ac];
        audioS.pitch = Random.Range(0.95f, 1.05f);
        audioS.volume = Random.Range(volume - 0.1f, volume);
        audioS.Play();
    }

    IEnumerator DelayIE()
    {
        // For example, a speed of 2 gives 0.5 s plus up to 0.07 s of jitter.
        delay = 1 / speed + Random.Range(0, 0.07f);
        yield return new WaitForSeconds(delay);
        sound = true;
    }
}
