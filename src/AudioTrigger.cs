/*
 * Plays area ambience and footstep sounds when a collider tagged Player enters this trigger. Area
 * and surface flags are set in the Inspector. On entry, the first area flag that is set, in
 * declaration order, picks the ambience call on the shared AudioCtrl. A separate chain then picks
 * the footstep surface.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour
{
    private AudioCtrl _aCtrl;

    [Header("Activate Area")]
    [SerializeField] private bool outside;
    [SerializeField] private bool houseUp;
    [SerializeField] private bool houseDown;
    [SerializeField] private bool sauna;
    [SerializeField] private bool wc_Shed;
    [SerializeField] private bool onRock;
    [SerializeField] private bool onWood;
    [SerializeField] private bool onGrass;
    [SerializeField] private bool saunaRock;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a scene object named AudioManager that carries an AudioCtrl; otherwise Find
        // returns null and this line throws.
        _aCtrl = GameObject.Find("AudioManager").GetComponent<AudioCtrl>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (outside)
            {
                _aCtrl.OutSounds();
                _aCtrl.StepsGrass();
            }
            else if (houseUp)
            {
                _aCtrl.HouseUpSounds();
                _aCtrl.StepsWood();
       
            }
            else if (houseDown)
            {
                _aCtrl.HouseDownSounds();
                _aCtrl.StepsWood();
            }
            else if (sauna)
            {
                _aCtrl.SaunaSounds();
                _aCtrl.StepsWood();
            }
            else if (wc_Shed)
            {
                _aCtrl.WCandShedSounds();
                _aCtrl.StepsWood();
            }
            else if (saunaRock)
            {
                _aCtrl.SaunaSoundsRock();     
            }

            // This chain runs after the area chain. With both outside and onWood set, StepsGrass
            // is called and then StepsWood.
            if (onGrass)
            {
                _aCtrl.StepsGrass();
            }
            else if (onWood)
            {
                _aCtrl.StepsWood();
            }
            else if (onRock)
            {
                _aCtrl.StepsRock();
            }
        }
    }
}
