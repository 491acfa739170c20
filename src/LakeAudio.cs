/*
 * Sets the lake ambience volume from the player's z position minus an offset that AudioCtrl
 * chooses per place, updating only while the player moves faster than 2 units per second;
 * otherwise the last volume stays.
 */
using UnityEngine;

public class LakeAudio : MonoBehaviour
{
    private Transform _pTrans;
    private AudioSource auS;
    private CharacterController cc;
    public float amount = 0.007f;
    private float v;
    void Start()
    {
        if (_pTrans == null)
        {
            _pTrans = GameObject.Find("Player").GetComponent<Player>().transform;
            cc = _pTrans.GetComponent<CharacterController>();
            auS = GetComponent<AudioSource>();
            auS.volume = 0f;
        }
    }

    void Update()
    {
        if (cc.velocity.magnitude > 2f) {
            // E.g. z = 300 with amount 0.02 gives 0.28; a negative result is clamped to 0.
            v = (_pTrans.position.z / 1000) - amount;
            if (v < 0) v = 0f;
            auS.volume = v;
        }
    }

    public void LakeSoundLoudness(int PLACE)
    {
        if (PLACE == 0) amount = 0.007f;
        else if (PLACE == 1) amount = 0.02f;
        else amount = 0.05f;
    }
}
