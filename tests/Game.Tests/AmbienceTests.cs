using System;
using System.Linq;
using System.Threading.Tasks;
using Host;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

namespace Game.Tests
{
    /// <summary>Location ambience and footsteps, time of day and sky, the radio.</summary>
    public class AmbienceTests : GameTest
    {
        /// <summary>A new game through the opening, the third post shared and the phone closed.</summary>
        private static Scenes.GameScene Play(Action<Scenes.GameScene> extend)
        {
            return Play(NewGame(extend));
        }

        /// <summary>The third post of a game begun shared and the phone closed.</summary>
        private static Scenes.GameScene Play(Scenes.GameScene g)
        {
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => g.panelPostFeed.activeSelf && !g.panelPostComp.activeSelf, 10));
            g.phoneCloseButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => Player.canInterract, 2));
            return g;
        }

        private static void Walk(string axis, float value, float seconds)
        {
            UnityHost.SetAxis(axis, value);
            UnityHost.RunSeconds(seconds);
            UnityHost.SetAxis(axis, 0);
            UnityHost.Step();
        }

        private static GameObject TriggerBox(GameObject parent, string name, Vector3 position, Vector3 size)
        {
            GameObject go = Scenes.Child(parent, name);
            go.transform.position = position;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return go;
        }

        /// <summary>A trigger box with an AudioTrigger whose one flag is ticked.</summary>
        private static void Area(GameObject parent, string flag, Vector3 position, Vector3 size)
        {
            Set(TriggerBox(parent, flag, position, size).AddComponent<AudioTrigger>(), flag, true);
        }

        private static T Ambience<T>(Scenes.GameScene g, string path)
        {
            return g.audioManager.transform.Find("Ambience/" + path).GetComponent<T>();
        }

        private static AudioSource[] NatureSources(Scenes.GameScene g)
        {
            return new[] { "Source00", "Source01" }.Select(n => Ambience<AudioSource>(g, "NatureSounds/" + n)).ToArray();
        }

        /// <summary>The house west (its cellar beyond, with a door out further west), the WC east, the sauna north.</summary>
        private static void Areas(Scenes.GameScene g)
        {
            GameObject areas = Scenes.Root(g.roots, "AudioTriggers", false);
            Vector3 alongX = new Vector3(1, 2, 4), alongZ = new Vector3(4, 2, 1);
            Area(areas, "outside", new Vector3(-2.5f, 1, 0), alongX);
            Area(areas, "houseUp", new Vector3(-4.5f, 1, 0), alongX);
            Area(areas, "houseDown", new Vector3(-6.9f, 1, 0), alongX);
            Area(areas, "outside", new Vector3(-8f, 1, 0), alongX);
            Area(areas, "outside", new Vector3(2.5f, 1, 0), alongX);
            Area(areas, "wc_Shed", new Vector3(4.5f, 1, 0), alongX);
            Area(areas, "outside", new Vector3(0, 1, 30), alongZ);
            Area(areas, "sauna", new Vector3(0, 1, 32), alongZ);
            Area(areas, "saunaRock", new Vector3(0, 1, 36), alongZ);
        }

        [Fact]
        public void WalkingThroughTheAreasAndBackSwitchesTheAmbienceAndRestoresIt()
        {
            Scenes.GameScene g = Play(Areas);
            AudioSource wind = Ambience<AudioSource>(g, "Wind"), lake = Ambience<AudioSource>(g, "Lake");
            AudioSource clock = Ambience<AudioSource>(g, "ClockUpstairs"), steps = g.player.GetComponent<AudioSource>();
            NatureSounds2D nature2D = Ambience<NatureSounds2D>(g, "NatureSounds2D");
            AudioSource[] nature = NatureSources(g);
            Footsteps footsteps = g.player.GetComponent<Footsteps>();
            Transform zones = g.audioManager.transform.Find("ReverbZones");
            Func<string, bool> zone = n => zones.Find(n).gameObject.activeSelf;
            Func<float, float> lakeLevel = amount => g.player.transform.position.z / 1000 - amount;
            // Inside, the wind and animals are quieter and the 2D animal sounds sparser.
            Action<int, string> inside = (location, reverb) =>
            {
                Assert.Equal(location, SaveLoadObjs.location);
                Assert.True(zone(reverb));
                Assert.Equal(0.27f, wind.volume, 3);
                Assert.All(nature, a => Assert.Equal(0.05f, a.volume, 3));
                Assert.Equal(240f, nature2D.timeMax);
            };
            Action outside = () =>
            {
                Assert.Equal(0, SaveLoadObjs.location);
                Assert.Equal(0, Player.ground);
                Assert.DoesNotContain(zones.Cast<Transform>(), z => z.gameObject.activeSelf);
                Assert.Equal(0.3f, wind.volume, 3);
                Assert.All(nature, a => Assert.Equal(0.5f, a.volume, 3));
                Assert.Equal(180f, nature2D.timeMax);
            };

            // Animal sounds play from the places NatureSounds picks, from the day set.
            Assert.True(UnityHost.RunUntil(() => nature.Any(a => a.isPlaying), 15));
            AudioSource playing = nature.First(a => a.isPlaying);
            Assert.StartsWith("animal_day", playing.clip.name);
            Assert.Contains(new[] { "Place00", "Place01" }, p => Ambience<Transform>(g, "NatureSounds/" + p).position == playing.transform.position);

            // Into the house: upstairs, wooden floor, the clock and the radio heard, the lake not.
            Walk("Horizontal", -1, 2.8f);
            inside(1, "rzUpstairs");
            Assert.Equal(1, Player.ground);
            Assert.Equal(0.15f, footsteps.volume);
            Assert.StartsWith("step_wood", steps.clip.name);
            Assert.Equal(0.3f, clock.volume);
            Assert.Equal(g.radio.volume, g.radio.audisS.volume);
            Assert.False(lake.isPlaying);

            Walk("Horizontal", 1, 2.8f);
            outside();
            Assert.StartsWith("step_grass", steps.clip.name);
            Assert.Equal(0f, clock.volume);
            Assert.Equal(0f, g.radio.audisS.volume);
            Assert.True(lake.isPlaying);

            // The WC and the shed share their reverb zones.
            Walk("Horizontal", 1, 2.8f);
            inside(2, "rzWC");
            Assert.True(zone("rzShed"));
            Walk("Horizontal", -1, 2.8f);
            outside();

            // North to the sauna: the lake, nearer, follows z but is damped inside.
            Walk("Vertical", 1, 15.7f);
            inside(3, "rzSauna");
            Assert.Equal(lakeLevel(0.02f), lake.volume, 3);

            // Its rock: stone steps, louder, and the lake quieter still.
            Walk("Vertical", 1, 2f);
            Assert.Equal(2, Player.ground);
            Assert.Equal(0.7f, footsteps.volume);
            Assert.StartsWith("step_stone", steps.clip.name);
            Assert.True(steps.volume >= 0.6f);
            Assert.Equal(0f, lake.volume);

            // Back into the sauna's area: wooden steps and its lake loudness again, the ambience
            // lowered once only; then out of the sauna.
            UnityHost.SetAxis("Vertical", -1);
            Assert.True(UnityHost.RunUntil(() => Player.ground == 1, 3));
            Walk("Vertical", 0, 0);
            inside(3, "rzSauna");
            Assert.Equal(0.15f, footsteps.volume);
            Assert.Equal(lakeLevel(0.02f), lake.volume, 3);
            Walk("Vertical", -1, 2f);
            outside();
            Assert.Equal(lakeLevel(0.007f), lake.volume, 3);
            Assert.Empty(errors);
        }

        [Fact]
        public void AGameBegunAfterLeavingOneStartsOutsideAtDayWithTheRadioOnAndALoadAppliesItsPlace()
        {
            Action<Scenes.GameScene> world = s =>
            {
                Areas(s);
                // A save point upstairs.
                GameObject savePoint = TriggerBox(Scenes.Root(s.roots, "Saves", false), "SavePoint", new Vector3(-4.5f, 1, 0), new Vector3(1, 2, 4));
                savePoint.AddComponent<Trigger>();
                savePoint.AddComponent<FirstSave>();
                savePoint.AddComponent<SaveProgress>().enabled = false;
            };
            // The first game: the radio off, evening, upstairs (saved there), then left.
            Scenes.GameScene g = Play(world);
            g.radio.TurnOnOff();
            Assert.True(UnityHost.RunUntil(() => g.radio.canPress, 2));
            g.audioCtrl.SetTimeOfTheDay(1);
            g.skydomeCtrl.Sky21();
            Walk("Horizontal", -1, 2.8f);
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SavePoint") == null, 5));
            PauseToMainMenu(g);

            // The second: the radio plays and one press turns it off.
            g = Play(StartFromMenu());
            AudioSource wind = Ambience<AudioSource>(g, "Wind");
            NatureSounds2D nature2D = Ambience<NatureSounds2D>(g, "NatureSounds2D");
            Assert.True(g.radio.audisS.isPlaying);
            g.radio.TurnOnOff();
            Assert.True(UnityHost.RunUntil(() => g.radio.canPress, 2));
            Assert.False(Radio.on);
            Assert.False(g.radio.audisS.isPlaying);
            // Grass steps first; upstairs (saved there), out and up again: the ambience as in a first game.
            AudioSource steps = g.player.GetComponent<AudioSource>();
            UnityHost.SetAxis("Horizontal", -1);
            Assert.True(UnityHost.RunUntil(() => steps.isPlaying, 1));
            Assert.StartsWith("step_grass", steps.clip.name);
            Walk("Horizontal", -1, 2.5f);
            Assert.Equal(0.27f, wind.volume, 3);
            Assert.Equal(240f, nature2D.timeMax);
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SavePoint") == null, 5));
            Walk("Horizontal", 1, 2.8f);
            Assert.Equal(0.3f, wind.volume, 3);
            Assert.Equal(180f, nature2D.timeMax);
            Walk("Horizontal", -1, 2.8f);
            PauseToMainMenu(g);

            // Its save loads at day, upstairs with the upstairs sounds.
            g = LoadFromMenu();
            Assert.Equal(19, g.skydomeCtrl.timeOfTheDay);
            Assert.Equal(0, SaveLoadObjs.time);
            Assert.Equal(1, SaveLoadObjs.location);
            Assert.True(g.audioManager.transform.Find("ReverbZones/rzUpstairs").gameObject.activeSelf);
            Assert.Equal(0.27f, Ambience<AudioSource>(g, "Wind").volume, 3);
            Assert.Equal(0.3f, Ambience<AudioSource>(g, "ClockUpstairs").volume);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheCellarStopsTheAnimalsAndGoingUpOrOutBringsTheAmbienceBack()
        {
            Scenes.GameScene g = Play(Areas);
            AudioSource wind = Ambience<AudioSource>(g, "Wind"), lake = Ambience<AudioSource>(g, "Lake");
            AudioSource nature2DSound = Ambience<AudioSource>(g, "NatureSounds2D");
            NatureSounds2D nature2D = Ambience<NatureSounds2D>(g, "NatureSounds2D");
            NatureSounds nature = Ambience<NatureSounds>(g, "NatureSounds");
            Action<int, float, bool, float> sounds = (location, windVolume, animals, timeMax) =>
            {
                Assert.Equal(location, SaveLoadObjs.location);
                Assert.Equal(windVolume, wind.volume, 3);
                Assert.Equal(animals, nature.enabled && nature2D.enabled);
                Assert.Equal(timeMax, nature2D.timeMax);
            };

            // Upstairs, then down into the cellar, long enough for a 2D animal sound to fall due.
            Walk("Horizontal", -1, 2.8f);
            Walk("Horizontal", -1, 0.4f);
            Assert.Equal(1, Player.ground);
            UnityHost.RunSeconds(241);
            sounds(4, 0.21f, false, 240f);

            // Back upstairs: the animals again, the 2D ones too, and the upstairs levels.
            Walk("Horizontal", 1, 1f);
            sounds(1, 0.27f, true, 240f);
            Assert.True(UnityHost.RunUntil(() => nature2DSound.isPlaying, 241));

            // Down again and out through the cellar's door.
            Walk("Horizontal", -1, 0.8f);
            UnityHost.RunSeconds(4.1f);
            Walk("Horizontal", -1, 0.5f);
            UnityHost.RunSeconds(1);
            sounds(0, 0.3f, true, 180f);
            Assert.True(lake.isPlaying);
            Assert.Empty(errors);
        }

        /// <summary>
        /// A sound set of one clip plays that clip each time (the reroll has no other to pick).
        /// On another thread, so that a reroll that never ends fails the test instead of hanging.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task SoundSetsOfOneClipPlayIt()
        {
            await Task.Run(() =>
            {
                Scenes.GameScene g = Play(s =>
                {
                    Set(s.pocketSound, "sound", Scenes.Clips("pocket", 1, 0.4f));
                    Set(s.dialogCtrl.GetComponent<TypingAudio>(), "type", Scenes.Clips("type", 1, 0.08f));
                    Set(s.player.GetComponent<Footsteps>(), "ac0", Scenes.Clips("step_grass", 1, 0.3f));
                    Set(Ambience<NatureSounds>(s, "NatureSounds"), "aDay", Scenes.Clips("animal_day", 1, 2f));
                    Set(Ambience<NatureSounds2D>(s, "NatureSounds2D"), "aDay", Scenes.Clips("animal2d_day", 1, 2f));
                });
                Assert.Equal("type_0", g.typingSound.clip.name);
                Assert.True(g.pocketSound.GetComponent<AudioSource>().isPlaying);
                AudioSource steps = g.player.GetComponent<AudioSource>();
                UnityHost.SetAxis("Vertical", 1);
                Assert.True(UnityHost.RunUntil(() => steps.isPlaying && steps.clip.name == "step_grass_0", 1));
                Assert.True(UnityHost.RunUntil(() => NatureSources(g).Any(a => a.isPlaying && a.clip.name == "animal_day_0"), 15));
                Assert.True(UnityHost.RunUntil(() => Ambience<AudioSource>(g, "NatureSounds2D").isPlaying, 181));
                Assert.Empty(errors);
            });
        }

        [Fact]
        public void DayTurnsToEveningAndNight()
        {
            Scenes.GameScene g = NewGame();
            SkydomeCtrl sky = g.skydomeCtrl;
            AudioCtrl audioCtrl = g.audioManager.GetComponent<AudioCtrl>();
            NatureSounds2D nature2D = Ambience<NatureSounds2D>(g, "NatureSounds2D");
            g.gameSystem.transform.Find("PostProcess").GetComponent<Volume>().profile.TryGet(out ShadowsMidtonesHighlights shadows);
            // A preset: its number, the sun light's angle and intensity, the night override, the probes on.
            Action<int, float, float, bool> isSky = (preset, sunRotX, intensity, night) =>
            {
                Assert.Equal(preset, sky.timeOfTheDay);
                Assert.True(Quaternion.Angle(sky.sunLight.transform.rotation, Quaternion.Euler(sunRotX - 12f, -8f, 0)) < 0.01f);
                Assert.Equal(intensity, sky.sunLight.GetComponent<Light>().intensity);
                Assert.Equal(night, shadows.active);
                Assert.All(sky.refProbesToReset, p => Assert.True(p.gameObject.activeSelf));
            };
            Func<string, bool> animals = set => UnityHost.RunUntil(() => NatureSources(g).Any(a => a.isPlaying && a.clip.name.StartsWith(set)), 30);

            isSky(19, 150f, 1f, false);
            Assert.Equal((Color)new Color32(76, 76, 166, 255), sky.mSky.GetColor("baseSkyColor"));

            // Evening, as the garden cutscene sets it; Sky21 keeps the day's light intensity.
            audioCtrl.SetTimeOfTheDay(1);
            sky.Sky21();
            UnityHost.Step();
            isSky(21, 165f, 1f, false);
            Assert.Equal((Color)new Color32(162, 197, 243, 255), sky.mSky.GetColor("baseSkyColor"));
            Assert.Equal(1, SaveLoadObjs.time);
            Assert.Equal(50f, nature2D.timeMin);
            Assert.True(animals("animal_evening"));

            // Night, as the tree cutscene sets it.
            audioCtrl.SetTimeOfTheDay(2);
            sky.Sky23();
            UnityHost.Step();
            isSky(23, 180.5f, 1.3f, true);
            Assert.Equal(14f, sky.mSky.GetFloat("starDensity"));
            Assert.Equal(Color.black, sky.mIslands.GetColor("_BaseColor"));
            Assert.Equal(2, SaveLoadObjs.time);
            Assert.Equal(70f, nature2D.timeMin);
            Assert.Equal(220f, nature2D.timeMax);
            Assert.True(animals("animal_night"));
            Assert.Empty(errors);
        }

        private readonly Sprite soundOn = Scenes.MakeSprite("sound_on", 8), soundOff = Scenes.MakeSprite("sound_off", 8);
        private IconsRadio icons;

        /// <summary>The radio's action group: its area (child 0) and its icon.</summary>
        private void AddRadioGroup(Scenes.GameScene g)
        {
            GameObject grp = Scenes.Root(g.roots, "grpRadio", false);
            ActionGrp actionGrp = grp.AddComponent<ActionGrp>();
            GameObject area = TriggerBox(grp, "ActiveArea", new Vector3(-2, 1, 0), new Vector3(2, 2, 2));
            area.AddComponent<MeshRenderer>();
            area.AddComponent<ActiveArea>();
            GameObject grpIcons = Scenes.Child(grp, "IconsRadio");
            icons = grpIcons.AddComponent<IconsRadio>();
            icons.Icon = Scenes.Child(grpIcons, "Icon");
            icons.Icon.AddComponent<SpriteRenderer>().sprite = soundOff;
            icons.IconAnim = Scenes.Child(grpIcons, "IconAnim");
            icons.IconAnim.AddComponent<Animator>();
            Set(icons, "_goRadio", g.radio.gameObject);
            Set(icons, "SoundOn", soundOn);
            Set(icons, "SoundOff", soundOff);
            Set(icons, "actionGrp", actionGrp);
            actionGrp.goAction = g.radio.gameObject;
            actionGrp.goIcons = grpIcons;
        }

        /// <summary>Turns left to the radio and steps into its area.</summary>
        private void GoToTheRadio(Scenes.GameScene g)
        {
            Assert.False(g.radio.GetComponent<BoxCollider>().enabled);
            UnityHost.SetAxis("Mouse X", -45);
            UnityHost.Step();
            UnityHost.SetAxis("Mouse X", 0);
            Walk("Vertical", 1, 0.5f);
            UnityHost.RunSeconds(0.3f);
            Assert.True(g.radio.GetComponent<BoxCollider>().enabled);
            Assert.True(icons.gameObject.activeSelf);
        }

        /// <summary>Holds the mouse on the radio until it is pressed; the button goes down and comes back up.</summary>
        private void PressTheRadio(Scenes.GameScene g)
        {
            UnityHost.MouseDown(0);
            Assert.True(UnityHost.RunUntil(() => !g.radio.canPress, 1.2f));
            UnityHost.MouseUp(0);
            Assert.True(UnityHost.RunUntil(() => g.radio.transform.Find("Button").localPosition.y <= -0.011f, 0.5f));
            Assert.True(UnityHost.RunUntil(() => g.radio.canPress && icons.gameObject.activeSelf, 3));
            Assert.Equal(Vector3.zero, g.radio.transform.Find("Button").localPosition);
            Assert.True(g.radio.GetComponent<BoxCollider>().enabled);
        }

        [Fact]
        public void PressingTheRadioTwiceTurnsItOffAndOnAgain()
        {
            Scenes.GameScene g = Play(AddRadioGroup);
            GameObject screen = g.radio.transform.Find("Screen").gameObject;
            Assert.True(Radio.on);
            Assert.True(g.radio.audisS.isPlaying);
            GoToTheRadio(g);

            PressTheRadio(g);
            Assert.False(Radio.on);
            Assert.False(g.radio.audisS.isPlaying);
            Assert.False(screen.activeSelf);
            Assert.Same(soundOn, icons.Icon.GetComponent<SpriteRenderer>().sprite);

            PressTheRadio(g);
            Assert.True(Radio.on);
            Assert.True(g.radio.audisS.isPlaying);
            Assert.True(screen.activeSelf);
            Assert.Same(soundOff, icons.Icon.GetComponent<SpriteRenderer>().sprite);

            // Held while stepping out of the area and back in: the press lands as the icon pops
            // back in, and the icon still returns.
            UnityHost.MouseDown(0);
            UnityHost.RunSeconds(0.6f);
            Walk("Vertical", -1, 0.4f);
            Walk("Vertical", 1, 0.4f);
            Assert.False(g.radio.canPress);
            UnityHost.MouseUp(0);
            Assert.True(UnityHost.RunUntil(() => g.radio.canPress && icons.gameObject.activeSelf, 3));
            Assert.Empty(errors);
        }

        [Fact]
        public void RadioNoiceLoadsStaticAndTurnsTheRadioBackOn()
        {
            GameObject step = null;
            AudioClip noise = Scenes.Clip("radio_noise", 30f);
            Scenes.GameScene g = Play(s =>
            {
                AddRadioGroup(s);
                // A story step: inactive until the plot turns it on.
                step = Scenes.Root(null, "RadioNoice", false);
                RadioNoice radioNoice = step.AddComponent<RadioNoice>();
                Set(radioNoice, "_radio", s.radio);
                Set(radioNoice, "_audioNoise", noise);
            });
            GoToTheRadio(g);
            PressTheRadio(g);
            Assert.False(Radio.on);

            step.SetActive(true);
            UnityHost.Step();
            Assert.True(step == null);
            Assert.Same(noise, g.radio.audisS.clip);
            Assert.Equal(0.1f, g.radio.volume);
            Assert.Equal(0f, g.radio.audisS.volume);
            Assert.True(UnityHost.RunUntil(() => Radio.on && g.radio.canPress, 2));
            Assert.True(g.radio.transform.Find("Screen").gameObject.activeSelf);
            Assert.True(g.radio.audisS.isPlaying);
            Assert.Empty(errors);
        }
    }
}
