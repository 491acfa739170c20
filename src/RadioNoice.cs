/*
 * One-shot setup: puts the noise clip on the radio with a kept level of 0.1 but a silent source,
 * turns the radio on if it is off, then destroys its own object.
 */
using UnityEngine;

public class RadioNoice : MonoBehaviour
{
    [SerializeField] private Radio _radio;
    [SerializeField] private AudioClip _audioNoise;
    void Start()
    {
        _radio.audisS.clip = _audioNoise;

        _radio.volume = 0.1f;
        _radio.audisS.volume = 0f;
        _radio.audisS.enabled = false;
        _radio.audisS.enabled = true;

        if (!Radio.on) _radio.TurnOnOff();

        Debug.Log("Destroy :: " + this.gameObject);
            Destroy(this.gameObject);
    }
}
