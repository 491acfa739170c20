/*
 * Once, from Start, waits a random delay from the _waitTime range. If playDoorMove is set, it
 * passes goParentMover and sound to doorMoveAudio.DoorMoveSound. One second later it plays each
 * listed AudioSource and then disables this component.
 */
using System.Collections;
using UnityEngine;

public class PlayAudioSource : MonoBehaviour
{
    [SerializeField] private AudioSource[] _asToPlay;
    [SerializeField] private DoorMoveAudio doorMoveAudio;
    [SerializeField] private bool playDoorMove;
    [SerializeField] private GameObject goParentMover;
    [SerializeField] private int sound;
    [SerializeField] private Vector2 _waitTime = new Vector2(0f, 0.5f);

    void Start()
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        // The float overload of Random.Range includes both ends, so the default range gives a
        // delay of 0 to 0.5 seconds.
        yield return new WaitForSeconds(Random.Range(_waitTime.x, _waitTime.y));

        if(playDoorMove) {
            doorMoveAudio.DoorMoveSound(goParentMover, sound);
        }

        yield return new WaitForSeconds(1);

        for (int i = 0; i < _asToPlay.Length; i++)
        {
            // Sources that are already playing are skipped, so they are not restarted from the
            // beginning.
            if (_asToPlay[i].isPlaying == false)
            {
                _asToPlay[i].Play();
            }
        }
        enabled = false;
    }
}
