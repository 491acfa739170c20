/*
 * Closes a hatch once the player looks toward it. Update polls the CheckIfLooking angle, and below
 * 20 degrees it starts a single closing sequence. The sequence plays the door animation with
 * sounds and then activates a post object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CloseHatch : MonoBehaviour
{
    [SerializeField]
    private GameObject _goPostToActivate;
    [SerializeField]
    private DoorMoveAudio _audio;
    [SerializeField]
    private Animator _animtor;
    [SerializeField]
    private CheckIfLooking ifLooking;

    private bool closing;

    private void Update()
    {
        if (!closing)
        {
            if (ifLooking.angle < 20f)
            {
                closing = true;
                StartCoroutine(CloseHatchIE());
            }
        }
    }

    IEnumerator CloseHatchIE()
    {
        // The animator is switched off while Direction is set and then on again, and the clip is
        // restarted one second into its timeline.
        if (_animtor.enabled)
        {
            _animtor.enabled = false;
        }

        _animtor.SetFloat("Direction", -1.5f);
        if (!_animtor.enabled)
        {
            _animtor.enabled = true;
        }

        _animtor.PlayInFixedTime("DoorHatch", -1, 1f);
        _audio.DoorMoveSound(_animtor.gameObject, 1);
        yield return new WaitForSeconds(0.75f);

        _audio.DoorMoveSound(_animtor.gameObject, 8);
        yield return new WaitForSeconds(0.74f);

        // This is reached about 1.49 s after the sequence starts (0.75 + 0.74).
        _goPostToActivate.SetActive(true);
        yield return null;
    }
}
