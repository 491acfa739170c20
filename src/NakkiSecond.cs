/*
 * Runs one stage of the Nakki sequence on a sibling Nakki component. Start places it at a named
 * location and enables the violin and its trigger. After that trigger fires, the Nakki rises once
 * the player is within 4 units, and an effect animation runs through Nakki.NakkiEffect. If the
 * effect's time reaches nakkiWinsTime, the component removes itself. If the player escapes, or
 * goes beyond 30 units after having passed 5, the object sinks and the component removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class NakkiSecond : MonoBehaviour
{
    Nakki _n;
    GameObject _startLoc;
    Trigger trigger;
    public bool trigActivated, violinPlayed, splashPlayed, nakkiUp, FxStarted, escaped;
    /// <summary>
    /// Distance below which the Nakki rises and the effect runs. It is also passed to NakkiEffect.
    /// </summary>
    float efStartDist = 4;
    void Start()
    {
        _n = GetComponent<Nakki>();
        _n.violin.SetActive(true);
        _n.trigViolin.SetActive(true);
        trigger = _n.trigViolin.GetComponent<Trigger>();
        _startLoc = GameObject.Find("NakkiLocAndTrig/SecondLoc");
        transform.position = _startLoc.transform.position;
    }

    void Update()
    {
        // Runs before every check below, and those checks read dis_N_P after it.
        _n.NakkiUpdates();
        if (trigActivated)//when the peccu picks the violin
        {
            if (!violinPlayed)
            {
                violinPlayed = true;
            }
            //when the peccu has gone far from the haystacks
            if (_n.dis_N_P > 5 && !splashPlayed)
            {
                splashPlayed = true;
            }
            //effect of nakki comes
            if (_n.dis_N_P < efStartDist)
            {
                //nakki grabs peccu
                if (!nakkiUp)
                {
                    // The first frame in range only raises the object to y −0.7. The effect starts
                    // on the next frame that is in range.
                    transform.position = new Vector3(transform.position.x, -0.7f, transform.position.z);
                    nakkiUp = true;
                }
                //when the effect starts
                else if (nakkiUp)
                {
                    //start the effect
                    if (!_n.animFX.enabled)
                    {
                        // The effect animator is enabled with its time reset and its speed at 0.
                        // On each later frame in range, NakkiEffect runs instead.
                        _n.animFX.enabled = true;
                        _n.animTime = 0;
                        _n.animFX.SetFloat("Direction", 1);
                        _n.animFX.speed = 0;
                        FxStarted = true;
                    }
                    else if (_n.animFX.enabled)
                    {
                        _n.NakkiEffect(efStartDist);
                    }

                    // Destroy(this) removes only this component, at the end of the frame, so the
                    // rest of this Update still runs.
                    if (_n.animTime >= _n.nakkiWinsTime)
                    {
                        Debug.Log("KUOLIT!");
                        Destroy(this);

                    }

                }

            }
            //if the effect starts but the peccu got away
            else if (FxStarted && (_n.dis_N_P > efStartDist))
            {
                // Restores the player's original speed and rewinds the effect to its first frame,
                // frozen. A distance of exactly 4 matches neither this branch nor the one above.
                _n.pSpeed = _n.pOrigSpeed;
                _n.player.speed = _n.pSpeed;
                _n.animTime = 0;
                _n.animFX.Play("FXnakki", 0, 0);
                _n.animFX.speed = 0;
                if (FxStarted)
                {
                    escaped = true;
                }

            }




            //if peccu is far
            if (splashPlayed && (_n.dis_N_P > 30 || escaped))
            {
                //stop the effect if it's on
                if (_n.animFX.enabled)
                {
                    _n.animFX.enabled = false;

                }
                // This point is reached once the player has passed 5 units at some time after the
                // trigger and then either escaped or gone beyond 30. For example, with
                // splashPlayed already set, being at 4.5 after the effect began is enough.
                transform.position = new Vector3(transform.position.x, -3f, transform.position.z);
                
                Destroy(this);
                return;
            }



        }
        //for trigger
        else
        {
            // The frame the trigger is seen active only sets the flag, so the stage logic begins
            // on the next frame.
            if (!trigActivated && trigger.triggerActive)
            {
                trigActivated = true;
            }
        }

    }

}
