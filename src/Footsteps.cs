using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Footsteps : MonoBehaviour
{
    [SerializeField] AudioClip[] ac0;
    [SerializeField] AudioClip[] ac1;
    [SerializeField] AudioClip[] ac2;
    AudioSource audioS;
    CharacterController cc;
    float aDelay;
    bool sound = true;
    int ac;
    int lastAc;
    public float volume;
    // Start is called before the first frame update
    void Start()
    {
        // Runs setup only once. It also forces volume to 0.2, which replaces any inspector value.
        if (cc == null)
        {
            cc = GetComponent<CharacterController>();
            audioS = GetComponent<AudioSource>();
            volume = 0.2f;
        }
       
      }

    // Update is called once per frame
    void Update()
    {
        if (sound)
        {
            // Steps start only above 2 units/s and never overlap a clip that is still playing.
            if (cc.velocity.magnitude > 2 && !audioS.isPlaying)
            {
                sound = false;
                // Ground values other than 0 to 2 play no clip, but still start the delay.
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
    }

    private void PlayAudio(AudioClip[] AC)
    {
        // Rerolls until the clip differs from the last one. ac and lastAc both start at 0, so the
        // first call always rolls. A single clip plays every step, and no clips play nothing.
        if (AC.Length == 0) return;
        if (AC.Length == 1) ac = 0;
        while (ac == lastAc && AC.Length > 1) { ac = Random.Range(0, AC.Length); }
        lastAc = ac;
        audioS.clip = AC[ac];
        audioS.pitch = Random.Range(0.95f, 1.05f);
        // With volume 0.2, each step plays at 0.1 to 0.2.
        audioS.volume = Random.Range(volume - 0.1f, volume);
        audioS.Play();
    }

    private IEnumerator DelayIE()
    {
        // Step interval shrinks as speed rises. At speed 2.1 it is about 0.48 s plus up to 0.07 s
        // of jitter.
        aDelay = 1f / (GetComponent<Player>().speed) + Random.Range(0f, 0.07f);
        yield return new WaitForSeconds(aDelay);
        sound = true;
    }
}
