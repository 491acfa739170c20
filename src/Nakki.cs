using UnityEngine;

/// <summary>
/// Tracks distance and facing between the player and the creature, and drives a screen effect that
/// slows the player as it gets closer.
/// </summary>
public class Nakki : MonoBehaviour
{
    public Animator anim;
    public Animator animFX;                 // effect animator
    public float animFxSpeed;
    public float animTime;

    public Player player;                 // player
    public float pOrigSpeed;
    public float pSpeed;

    public float nakkiSpeed = 0.02f;
    public float nakkiWinsTime = 0.79f;

    public GameObject nHeadJoint;       // looking joint
    public Vector3 dir_N_P;            // direction n <--> p
    public float dis_N_P;               // distance n <--> p
    public float angle_P_N;             // angle p --> n
    public float dis_P_FrontDoor;

    // for animator effect

    public GameObject violin;
    public GameObject trigViolin;

    // for magpie jump points
    public GameObject trigObUp;
    public GameObject trigObDown;
    public GameObject trigObCent;
    public GameObject doorFrontOb;

    /// <summary>
    /// animator and colliders for effect
    /// </summary>
    void Start()
    {
        player = GameObject.Find("Player").GetComponent<Player>();
        pOrigSpeed = player.speed;
        pSpeed = pOrigSpeed;
        anim = GetComponent<Animator>();

        animFX = GameObject.Find("Canvas/FX_nakki").GetComponent<Animator>();

        violin = GameObject.Find("NakkiLocAndTrig/grp_Violin");
        violin.SetActive(false);
        trigViolin = GameObject.Find("NakkiLocAndTrig/STrigViolin");
        trigViolin.SetActive(false);

        trigObUp = GameObject.Find("NakkiLocAndTrig/TTrigUp");
        trigObDown = GameObject.Find("NakkiLocAndTrig/TTrigDown");
        trigObCent = GameObject.Find("NakkiLocAndTrig/TTrigCenter");
        trigObUp.SetActive(false);
        trigObDown.SetActive(false);
        trigObCent.SetActive(false);

        doorFrontOb = GameObject.Find("OpeningItems/DoorHouseFront/door_house");

        NakkiUpdates();
    }

    /// <summary>
    /// Update for Nakki GO
    /// </summary>
    public void NakkiUpdates()
    {
        animFxSpeed = animFX.speed;
        dis_N_P = Vector3.Distance(player.transform.position, transform.position);
        dis_P_FrontDoor = Vector3.Distance(player.transform.position, doorFrontOb.transform.position);
        // player looking direction
        dir_N_P = transform.position - player.transform.position;
        // The height difference is dropped so only horizontal facing counts.
        dir_N_P.y = 0;
        angle_P_N = Vector3.Angle(dir_N_P, player.transform.forward);
    }

    /// <summary>
    /// effect for fading and moving (at least for now for side door)
    /// </summary>
    /// <param name="dis_effect"></param>
    public void NakkiEffectOld(float dis_effect)
    {
        // anim time changes with distance from nakki
        animTime = 1 - (dis_N_P / dis_effect);
        animFX.StartPlayback();
        animFX.Play("FXnakki", 0, animTime);
        pSpeed = dis_N_P / dis_effect * pOrigSpeed;
        player.speed = pSpeed;
    }

    public void NakkiEffect(float dis_effect)
    {
        if (!animFX.enabled)
        {
            animFX.enabled = true;
            animTime = 0;
        }

        // Playback speed grows as the player closes in: at 4 of 10 it is 1.5; at dis_effect it is
        // 0 and it goes negative beyond.
        animFX.speed = (dis_effect / dis_N_P) - 1;
        pSpeed = dis_N_P / dis_effect * pOrigSpeed;
        player.speed = pSpeed;
        // animTime follows the effect's progress, which Death compares against nakkiWinsTime.
        animTime = animFX.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }

    /// <summary>
    /// Check time for Death...
    /// </summary>
    public void Death()
    {
        if (animTime >= nakkiWinsTime)
        {
            Debug.Log("KUOLIT!");
        }
    }
}
