/*
 * Plays one door sound from a single AudioSource. It first points the position constraint at the
 * sounding object, so the source sits at that object. Codes 8, 4 or 9, 5 and 20 play fixed clips
 * at pitch 1 and the stored volume. Any other code plays a random squeak, different from the last
 * one when there are several. It uses pitch 0.9–1.05 and up to 0.15 below the stored volume.
 */
using UnityEngine;

public class DoorMoveAudio : MonoBehaviour
{
    [SerializeField] AudioClip[] acBasicSqueek;
    [SerializeField] AudioClip asLetterbox;
    [SerializeField] AudioClip asHatchSlam;
    [SerializeField] AudioClip asDrawer;
    [SerializeField] AudioClip asKeyMove;
    UnityEngine.Animations.ConstraintSource cs;
    float volume;
    int sNow;
    int sWas;
    public bool playing = false;
    void Start()
    {
        // Stored once, so the random volume cut in each play does not compound.
        volume = GetComponent<AudioSource>().volume;
    }
    public void DoorMoveSound(GameObject goParent, int DOORTYPE)
    {
        cs.sourceTransform = goParent.transform;
        cs.weight = 1;
        // Requires a PositionConstraint and an AudioSource on this object.
        GetComponent<UnityEngine.Animations.PositionConstraint>().SetSource(0, cs);
        AudioSource src = GetComponent<AudioSource>();
        src.pitch = 1;
        src.volume = volume;
        if (DOORTYPE == 8)
        {
            src.clip = asHatchSlam;
            src.Play();
        }
        else if ((DOORTYPE == 4)||(DOORTYPE == 9))
        {
            src.clip = asDrawer;
            src.Play();
        }
        else if (DOORTYPE == 5)
        {
            src.clip = asLetterbox;
            src.Play();
        }
        else if (DOORTYPE == 20)
        {
            src.clip = asKeyMove;
            src.Play();
        }
        else
        {
            // The no-repeat reroll means index 0 is never picked on the first squeak, unless it is
            // the only one.
            while (sNow == sWas && acBasicSqueek.Length > 1)
            {
                sNow = Random.Range(0, acBasicSqueek.Length);
            }
            sWas = sNow;
            src.clip = acBasicSqueek[sNow];
            src.pitch = Random.Range(0.9f, 1.05f);
            src.volume = Random.Range(volume - 0.15f, volume);
            src.Play();
        }
    }
}
