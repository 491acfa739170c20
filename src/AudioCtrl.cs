/*
 * Switches the ambient mix as the player moves between outside (location 0), upstairs (1), WC and
 * shed (2), sauna (3) and downstairs (4), and as the ground under foot changes. Each entry method
 * stores the old value of the static SaveLoadObjs.location and sets the new one, so a repeat call
 * for the same place does nothing. Wind, nature-sound and radio changes are relative offsets, and
 * reverb zones are switched on per place; OutSounds undoes all of these according to the place
 * being left. Footstep volume follows the static Player.ground, and the lake's loudness is pushed
 * to LakeAudio.
 */
using System.Collections;
using UnityEngine;

public class AudioCtrl : MonoBehaviour
{
    [Header("audio sources")]
    [SerializeField] private AudioSource aLake;
    [SerializeField] private AudioSource aWind;
    [SerializeField] private NatureSounds natSounds;
    [SerializeField] private NatureSounds2D natSounds2D;
    [SerializeField] private AudioSource ClockUpstairs;
    [SerializeField] private MagpieSound magpieSound;
    public Radio radio;
    [SerializeField] private Footsteps _foot;
    [SerializeField] private FootstepsCutscenes _footCutscene;
    [SerializeField] private LakeAudio lakeAudio;

    [Header("reverb zones")]
    [SerializeField] private GameObject rzUpstairs;
    [SerializeField] private GameObject rzWC;
    [SerializeField] private GameObject rzShed;
    [SerializeField] private GameObject rzSauna;
    [SerializeField] private GameObject rzDownstairs;

    private float windVol;
    /// <summary>
    /// Place left by the latest move; OutSounds reads it to choose which offsets to undo, then sets
    /// it back to 0.
    /// </summary>
    private int prevLoc;

    private void Start()
    {
        windVol = aWind.volume;
    }

    /// <summary>
    /// Each step out undoes what entering the previous place applied. From downstairs the wind is
    /// raised by 0.09 (-0.03 upstairs - 0.06 downstairs + 0.09), so it returns to its level, and
    /// the coroutine also fades the radio; the animal sounds stopped downstairs start again.
    /// </summary>
    public void OutSounds()
    {
        StepsGrass();
        if (SaveLoadObjs.location != 0)
        {
            prevLoc = SaveLoadObjs.location;
            SaveLoadObjs.location = 0;

            if (prevLoc == 1)
            {
                // Leaving upstairs silences the clock and the radio source and re-enables the lake
                // source that HouseUpSounds disabled.
                ClockUpstairs.volume = 0f;
                radio.audisS.volume = 0f;
                aLake.enabled = true;
                aWind.volume = aWind.volume + 0.03f;
            }
            else if (prevLoc == 3)
            {
                aWind.volume = aWind.volume + 0.03f;
                // The sauna's wood or stones raised the lake offset; 0 restores the outdoor 0.007.
                lakeAudio.LakeSoundLoudness(0);
            }
            else if (prevLoc == 2) aWind.volume = aWind.volume + 0.03f;
            else if (prevLoc == 4)
            {
                aWind.enabled = true;
                StartCoroutine(ChangeWindLevelIE(1f, aWind.volume + 0.09f));
                aLake.enabled = true;
                StopStartAnimalSounds(true);
            }
            prevLoc = 0;

            // Undoes InSounds: each nature source returns to the volume NatureSounds stored, not
            // to its current value plus 0.45, and the 2D sounds' longest gap drops back by 60 s.
            natSounds.ChangeVolume(true);
            natSounds2D.timeMax = natSounds2D.timeMax - 60f;

            // Only the first active zone in this chain is turned off; the WC branch also clears
            // the shed zone because WCandShedSounds turns both on together.
            if (rzUpstairs.activeSelf) rzUpstairs.SetActive(false);
            else if (rzSauna.activeSelf) rzSauna.SetActive(false);
            else if(rzWC.activeSelf)
            {
                rzWC.SetActive(false);
                rzShed.SetActive(false);
            }
            else if (rzDownstairs.activeSelf) rzDownstairs.SetActive(false);
        }
    }
    public void HouseUpSounds()
    {
        if (SaveLoadObjs.location != 1)
        {
            prevLoc = SaveLoadObjs.location;
            SaveLoadObjs.location = 1;
            rzUpstairs.SetActive(true);
            // Upstairs the clock plays at 0.3 and the radio source takes the level kept in
            // radio.volume; OutSounds sets both back to 0.
            ClockUpstairs.volume = 0.3f;
            radio.audisS.volume = radio.volume;
            aLake.enabled = false;
            // Back up from downstairs only its own drop is undone: InSounds still applies.
            if (prevLoc == 4)
            {
                StopStartAnimalSounds(true);
                aWind.volume = aWind.volume + 0.06f;
            }
            else InSounds();
        }
    }

    /// <summary>
    /// Keyed on ground type, so coming back from the stones puts the wood steps and the lake
    /// loudness back; the location, reverb and InSounds apply only when coming from another place.
    /// </summary>
    public void SaunaSounds()
    {
        if (Player.ground != 1)
        {
            StepsWood();
            if (SaveLoadObjs.location != 3)
            {
                prevLoc = SaveLoadObjs.location;
                SaveLoadObjs.location = 3;
                rzSauna.SetActive(true);
                InSounds();
            }
            // Runs on every switch back to wood, so stepping off the stones lowers the lake offset
            // from 0.05 to 0.02.
            lakeAudio.LakeSoundLoudness(1);
        }
    }
    public void SaunaSoundsRock()
    {
        if (Player.ground != 2)
        {
            StepsRock();
            lakeAudio.LakeSoundLoudness(2);
        }
    }

    public void WCandShedSounds()
    {
        if (SaveLoadObjs.location != 2)
        {
            prevLoc = SaveLoadObjs.location;
            SaveLoadObjs.location = 2;
            rzWC.SetActive(true);
            rzShed.SetActive(true);
            InSounds();
        }
    }

    public void HouseDownSounds()
    {
        if (SaveLoadObjs.location != 4)
        {
            prevLoc = SaveLoadObjs.location;
            SaveLoadObjs.location = 4;
            StopStartAnimalSounds(false);
            // Downstairs skips InSounds; instead the animal sounds stop and the wind fades down by
            // 0.06 over 4 s, which also fades the radio if it is audible.
            StartCoroutine(ChangeWindLevelIE(4f, aWind.volume - 0.06f));
        }
    }
    // wind is much weaker downstairs, that's why sound changes
    IEnumerator ChangeWindLevelIE(float TIME, float VOL) // TIME of the operation and FINAL VOLUME
    {
        float t = 0f;
        float tAim = TIME;

        // Both fades start from the volumes at call time; e.g. wind 0.5 to 0.44 over 4 s is 0.47
        // after 2 s.
        float lNow = aWind.volume;
        float lAim = VOL;

        float rNow = radio.audisS.volume;

        while (t < tAim)
        {
            aWind.volume = Mathf.Lerp(lNow, lAim, t / tAim);
            if (radio.audisS.volume > 0f)
                radio.audisS.volume = Mathf.Lerp(rNow, 0f, t / tAim);
            t += Time.deltaTime;
            yield return null;
        }
        // The last loop frame stops short of t = tAim, so the wind is set exactly to its target
        // here.
        aWind.volume = lAim;
    }

    public void StopTheWind()
    {
        aWind.enabled = false;
    }

    public void SetTimeOfTheDay(int INT)
    {
        // Disabling before SetTimeOfDay re-enables them makes OnEnable run even if they were
        // already on, resetting their pick history and any pending 2D play.
        SaveLoadObjs.time = INT;
        natSounds.enabled = false;
        natSounds2D.enabled = false;
        natSounds.SetTimeOfDay(SaveLoadObjs.time);
        natSounds2D.SetTimeOfDay(SaveLoadObjs.time);
    }
    public void StopStartAnimalSounds(bool ENABLED)
    {
        if (natSounds.enabled != ENABLED) natSounds.enabled = ENABLED;
        if (natSounds2D.enabled != ENABLED) natSounds2D.enabled = ENABLED;
    }

    // wind is weaker inside and natural sounds are slightly weaker
    private void InSounds()
    {
        // Fixed offsets, not absolute levels: each is reversed by the matching step in OutSounds.
        aWind.volume = aWind.volume - 0.03f;
        natSounds.ChangeVolume(false);
        natSounds2D.timeMax = natSounds2D.timeMax + 60f;
    }

    public void StepsGrass()
    {
        if (Player.ground != 0)
        {
            Player.ground = 0;
            // Grass and wood share 0.15, rock uses 0.70; the cutscene footsteps always get the
            // same level as normal walking.
            _foot.volume = 0.15f;
            _footCutscene.volume = 0.15f;
        }
    }
    public void StepsWood()
    {
        if (Player.ground != 1)
        {
            Player.ground = 1;
            _foot.volume = 0.15f;
            _footCutscene.volume = 0.15f;
        }
    }
    public void StepsRock()
    {
        if (Player.ground != 2)
        {
            Player.ground = 2;
            _foot.volume = 0.70f;
            _footCutscene.volume = 0.70f;
        }
    }
}
