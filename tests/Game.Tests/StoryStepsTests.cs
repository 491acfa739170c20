/*
 * Builds small story fixtures into a new game and plays them with UnityHost input. Play starts the
 * game with extra objects from a callback, shares the third opening post and closes the phone;
 * Wire and Add set serialized fields by name and value on freshly added components. BuildCellar
 * fills the cellar, hatch, iconAnim, slam and t03 fields that two tests read. The other tests
 * cover the road block, the garden and tree cutscenes, and a story step whose components each run
 * once.
 */
using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static Host.Scenes;

namespace Game.Tests
{
    /// <summary>The cellar descent, the road block, the garden and tree cutscenes, the story steps.</summary>
    public class StoryStepsTests : GameTest
    {
        /// <summary>A new game; the third opening post shared and the phone closed.</summary>
        private static GameScene Play(Action<GameScene> extend)
        {
            GameScene g = NewGame(extend);
            g.shareButton.onClick.Invoke();
            // Player.Posting is false once sharing has finished.
            Assert.True(UnityHost.RunUntil(() => !Player.Posting, 10));
            g.phoneCloseButton.onClick.Invoke();
            UnityHost.Step();
            return g;
        }

        private static GameObject At(GameObject parent, string name, float x, float y, float z)
        {
            GameObject go = Child(parent, name);
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        /// <summary>Wires serialized fields as the Inspector does: name, value, ...</summary>
        private static T Wire<T>(T c, params object[] fields)
        {
            // Fields come in pairs: a name at each even index and its value right after it.
            for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        private static T Add<T>(GameObject parent, string name, params object[] fields) where T : Component, new()
        {
            return Wire(Child(parent, name).AddComponent<T>(), fields);
        }

        private static Trigger Box(GameObject go, float x, float y, float z)
        {
            // A trigger box of the given size plus a Trigger, whose triggerActive the tests poll.
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(x, y, z);
            return go.AddComponent<Trigger>();
        }

        private static bool Faces(Transform target)
        {
            Transform cam = Camera.main.transform;
            // Facing means the target lies within 1 degree of the camera's forward direction.
            return Vector3.Angle(cam.forward, target.position - cam.position) < 1f;
        }

        /// <summary>
        /// Alpha of the black screen image; 1 is fully black.
        /// </summary>
        private static float Alpha(GameScene g) { return g.blackScreen.GetComponent<Image>().color.a; }

        /// <summary>
        /// Filled by BuildCellar and read by the cellar tests; xUnit creates a new class instance
        /// for each test, so they carry nothing from one test to another.
        /// </summary>
        private GoToCellar cellar;
        private GameObject hatch, iconAnim, slam;
        private Transform t03;

        // The hatch's prompt around the player's start (grpAction / 0 ActiveArea, 1 Hatch / 0 GoDown,
        // 1 Icons); waypoints 0-1 behind, 2 at the start, 3-7 to the ladder top, 8-9 down it, 10-11
        // on the cellar floor; the last target above the eye.
        private void BuildCellar(GameScene g)
        {
            GameObject bars = UIChild(g.canvas, "BlackBars");
            BlackBars blackBars = Wire(bars.AddComponent<BlackBars>(), "_rt1", UIChild(bars, "Top").GetComponent<RectTransform>(),
                "_rt2", UIChild(bars, "Bottom").GetComponent<RectTransform>(), "goPointer", g.pointer, "goPhoneIcon", g.smallPhone);
            // The bars start hidden and carry the pointer and small phone icon, which the first
            // cellar test expects hidden while the bars are up.
            bars.SetActive(false);

            GameObject root = Root(g.roots, "Cellar", false);
            slam = Child(root, "HatchSlam");
            slam.SetActive(false);
            // GoToCellar starts disabled; holding on GoDown long enough enables it, which the
            // tests poll as cellar.enabled.
            cellar = Add<GoToCellar>(root, "GoToCellar");
            cellar.enabled = false;
            GameObject walk = cellar.gameObject;
            // Waypoint wp7 (2.5, 1, 1) is the ladder top the first test stops at, and wp11 (2.5,
            // -1, 2) the end point both cellar tests check.
            float[,] wp = { { 0, 1, -3 }, { 0, 1, -1.5f }, { 0, 1, 0.5f }, { 0.5f, 1, 1 }, { 1, 1, 1 }, { 1.5f, 1, 1 }, { 2, 1, 1 },
                { 2.5f, 1, 1 }, { 2.5f, 0, 1 }, { 2.5f, -1, 1 }, { 2.5f, -1, 1.5f }, { 2.5f, -1, 2 } };
            Transform[] wps = new Transform[12];
            for (int i = 0; i < 12; i++) wps[i] = At(walk, "wp" + i, wp[i, 0], wp[i, 1], wp[i, 2]).transform;
            t03 = At(walk, "t03", 4.5f, 0.5f, 4).transform;
            Wire(cellar, "wp", wps, "BlackBars", blackBars, "goHatchSlam", slam,
                "footsteps", g.audioManager.transform.Find("FootstepsCutscenes").GetComponent<FootstepsCutscenes>(),
                "t01", At(walk, "t01", 3, 1.5f, 1).transform, "t02", At(walk, "t02", 3.5f, -1, 1).transform, "t03", t03);

            hatch = Child(root, "grpAction");
            ActionGrp grp = hatch.AddComponent<ActionGrp>();
            // A 3 by 4 by 3 trigger around (0, 1, 1), so the player's start is inside it and the
            // prompt is available at once.
            GameObject area = At(hatch, "ActiveArea", 0, 1, 1);
            Box(area, 3, 4, 3);
            area.AddComponent<MeshRenderer>();
            area.AddComponent<ActiveArea>();
            GameObject holder = Child(hatch, "Hatch");
            // At z 1.2 and eye height, straight ahead of the start, so the mouse presses land on
            // it without turning.
            GameObject goDown = At(holder, "GoDown", 0, 1.7f, 1.2f);
            Aimable(goDown, "tag_GoDown", true);
            Wire(goDown.AddComponent<TriggerGoToCellar>(), "goToCellar", cellar, "grpAction", grp);
            GameObject icons = At(holder, "Icons", 0, 1.7f, 1.1f);
            IconsGoDown iconsGoDown = icons.AddComponent<IconsGoDown>();
            iconsGoDown.Icon = Add<SpriteRenderer>(icons, "Icon").gameObject;
            iconAnim = iconsGoDown.IconAnim = Add<Animator>(icons, "IconAnim").gameObject;
            // The group points at both the action object and its icons.
            grp.goAction = goDown;
            grp.goIcons = icons;
        }

        [Fact]
        public void HoldingOnTheHatchWalksThePlayerDownTheLadderUnderTheBars()
        {
            GameScene g = Play(BuildCellar);
            Transform p = g.player.transform;
            AudioSource steps = g.audioManager.transform.Find("FootstepsCutscenes").GetComponent<AudioSource>();
            GameObject bars = g.canvas.transform.Find("BlackBars").gameObject;

            // A press released early keeps the prompt.
            UnityHost.MouseDown(0);
            // A 0.3 s press, then release: the icons stay active.
            UnityHost.RunSeconds(0.3f);
            UnityHost.MouseUp(0);
            UnityHost.Step();
            Assert.True(iconAnim.transform.parent.gameObject.activeSelf);
            UnityHost.MouseDown(0);
            UnityHost.RunSeconds(0.5f);
            Assert.True(iconAnim.activeSelf && !cellar.enabled);
            // Held again, the icon animation runs after 0.5 s without the walk, and the walk
            // starts within 0.6 s more, so the hold it needs lies between 0.5 and 1.1 s.
            Assert.True(UnityHost.RunUntil(() => cellar.enabled, 0.6f));
            UnityHost.MouseUp(0);
            // The hatch group is hidden as soon as the walk starts.
            Assert.False(hatch.activeSelf);
            UnityHost.Step();
            // During the walk: bars on, pointer and phone icon off, pausing blocked, movement and
            // the NavMeshAgent off.
            Assert.True(bars.activeSelf && !g.pointer.activeSelf && !g.smallPhone.activeSelf);
            Assert.True(g.gameController.noPause && !g.playerScript.move && !g.player.GetComponent<NavMeshAgent>().enabled);

            // From the nearest waypoint (not the two behind), level to the ladder top, where the
            // downstairs sounds start.
            float minZ = 0;
            // minZ keeps the lowest z seen; polling stops if it drops below -1, a walk toward wp0
            // or wp1, or when location becomes 4.
            Assert.True(UnityHost.RunUntil(() => (minZ = Math.Min(minZ, p.position.z)) < -1 || SaveLoadObjs.location == 4, 10));
            // minZ above -0.01 shows the walk never went back toward the waypoints behind, and the
            // player stands at wp7.
            Assert.True(minZ > -0.01f && Vector3.Distance(p.position, new Vector3(2.5f, 1, 1)) < 0.02f);
            Assert.StartsWith("cutscene_step_grass_", steps.clip.name);

            // The GoToCellar object equals null once the walk has finished; half a second later
            // the player rests at wp11.
            Assert.True(UnityHost.RunUntil(() => cellar == null, 15));
            UnityHost.RunSeconds(0.5f);
            Assert.True(Vector3.Distance(p.position, new Vector3(2.5f, -1, 2)) < 0.01f);
            // The view stays on the last target (above the eye) once the look scripts have it back.
            Assert.True(Faces(t03));
            // Control is returned: movement, vertical look and the NavMeshAgent are back on.
            Assert.True(g.playerScript.move && g.lookY.enabled && g.player.GetComponent<NavMeshAgent>().enabled);
            Assert.True(g.pointer.activeSelf && g.smallPhone.activeSelf && !bars.activeSelf && !g.gameController.noPause);
            // The hatch slam object is shown and the cutscene footsteps object is turned off.
            Assert.True(slam.activeSelf && !steps.gameObject.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void AWalkBegunNearestAWaypointPastTheLadderTopStillEndsInTheCellar()
        {
            GameScene g = Play(BuildCellar);
            // wp9 is moved onto the player, so the nearest waypoint is one past the ladder top;
            // the walk must still end at wp11 with location 4.
            cellar.transform.Find("wp9").position = g.player.transform.position;
            UnityHost.MouseDown(0);
            // Cellar walk starts within 1.2 s of holding, more than the 0.5 to 1.1 s the hold
            // needs.
            Assert.True(UnityHost.RunUntil(() => cellar.enabled, 1.2f));
            UnityHost.MouseUp(0);
            Assert.True(UnityHost.RunUntil(() => cellar == null, 15));
            Assert.True(Vector3.Distance(g.player.transform.position, new Vector3(2.5f, -1, 2)) < 0.01f);
            Assert.True(g.playerScript.move && !g.gameController.noPause && SaveLoadObjs.location == 4);
            Assert.Empty(errors);
        }

        [Fact]
        public void WalkingIntoTheRoadBlockPutsThePlayerBackAndOpensTheStreetPost()
        {
            Trigger block = null;
            PostComposite street = null, street01 = null;
            GameObject note = null;
            GameScene g = Play(s =>
            {
                GameObject road = Root(s.roots, "Road", false);
                // Two street post composers; before the note the block opens the first, and after
                // it the second.
                street = Add<PostComposite>(Child(road, "Street00"), "PostComp03_01", "post", MakePost("post03_01"));
                street01 = Add<PostComposite>(Child(road, "Street01"), "PostComp03_02", "post", MakePost("post03_02"));
                Wire(road.AddComponent<TryingToLeave>(), "pcStreet00", street, "pcStreet01", street01);
                // This step sets the _postedP01Note flag once the test activates it.
                note = Add<UpdatePlotSteps>(road, "PostedNote", "_postedP01Note", true).gameObject;
                note.SetActive(false);
                // An 8 wide, 1 deep trigger at z 6 across the path forward.
                block = Box(At(road, "RoadBlock", 0, 1, 6), 8, 2, 1);
                // The player is put back at AppearHere and turned toward RoadEnd, which lies 6
                // toward -x from it.
                Wire(block.gameObject.AddComponent<RoadBlock>(), "goAppearHere", At(road, "AppearHere", 0, 0, -6).transform,
                    "goLookAtEnd", At(road, "RoadEnd", -6, 0, -6).transform, "blackScreen", s.blackScreen);
            });
            Transform p = g.player.transform;

            UnityHost.SetAxis("Vertical", 1);
            Assert.True(UnityHost.RunUntil(() => block.triggerActive, 5));
            UnityHost.SetAxis("Vertical", 0);
            UnityHost.Step();
            Assert.True(g.gameController.noPause);
            // Waits for the jump back behind the start, by which time the screen is fully black.
            Assert.True(UnityHost.RunUntil(() => p.position.z < 0, 2));
            Assert.Equal(1f, Alpha(g));
            // AppearHere's x and z with y 2, and yaw 270, since RoadEnd lies toward -x.
            Assert.Equal(new Vector3(0, 2, -6), p.position);
            Assert.Equal(270f, p.eulerAngles.y, 2);
            // The trigger clears once the player has been moved out of it.
            Assert.False(block.triggerActive);

            // The phone opens with the first street post after the black screen and pause block
            // are gone.
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen && !g.dialogCtrl.typing, 10));
            Assert.False(g.blackScreen.gameObject.activeSelf || g.gameController.noPause);
            Assert.Equal("Street post one", g.composerText01.text);
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => street.posted && !Player.Posting, 10));
            g.phoneCloseButton.onClick.Invoke();
            UnityHost.Step();

            // Control is back, facing the road's end.
            Assert.True(g.playerScript.move && Math.Abs(p.eulerAngles.y - 270) < 0.01f);
            // Control is back, still facing 270, and the shared street post is in the feed.
            Assert.NotNull(g.panelPosts.transform.Find("ppost03_01"));

            // After the first note, leaving again opens the next street post.
            note.SetActive(true);
            // Facing -x, strafing right moves along +z, back toward the block at z 6.
            UnityHost.SetAxis("Horizontal", 1);
            Assert.True(UnityHost.RunUntil(() => block.triggerActive, 10));
            UnityHost.SetAxis("Horizontal", 0);
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen && !g.dialogCtrl.typing, 10));
            Assert.Equal("Street post two", g.composerText01.text);
            Assert.Empty(errors);
        }

        [Fact]
        public void DiggingTheGardenTurnsEveningAndSawingTheTreeNightEachSaved()
        {
            GameObject garden = null, tree = null, key = null;
            AudioSource dig = null, saw = null;
            GameScene g = Play(s =>
            {
                GameObject root = Root(s.roots, "Cutscenes", false);
                // The garden cutscene puts the player 2 back from the key in x and z, at (17.521,
                // 0.32, 26.695), turned to 45 degrees, which faces the key.
                key = At(root, "GardenKey", 19.521f, 0, 28.695f);
                garden = Child(root, "Garden");
                tree = Child(root, "Tree");
                dig = Source(garden, "Dig", Clip("dig", 5), 0.8f);
                saw = Source(tree, "Saw", Clip("saw", 5), 0.8f);
                // The fields both cutscenes share, wired first; each then gets its own audio
                // source.
                object[] common = { "blackScreen", s.blackScreen, "skydomeCtrl", s.skydomeCtrl, "_audioCtrl", s.audioCtrl, "_asMessages", s.notificationSound };
                Wire(Wire(garden.AddComponent<Showel_CutScene>(), common), "key", key, "_asDig", dig);
                Wire(Wire(tree.AddComponent<Saw_CutScene>(), common), "_asSawing", saw);
                garden.SetActive(false);
                tree.SetActive(false);
            });
            Transform p = g.player.transform;
            float volume = g.notificationSound.volume;

            garden.SetActive(true);
            Assert.True(UnityHost.RunUntil(() => dig.isPlaying, 3));
            Assert.Equal(1f, Alpha(g));
            // The notification sound is muted and pausing blocked during the cutscene, and both
            // are restored afterwards.
            Assert.True(g.notificationSound.volume == 0 && g.gameController.noPause);
            Assert.True(UnityHost.RunUntil(() => garden == null, 15));
            UnityHost.Step();
            Assert.Equal(new Vector3(17.521f, 0.32f, 26.695f), p.position);
            Assert.Equal(45f, p.eulerAngles.y, 1);
            Assert.True(Faces(key.transform));
            // The garden sets evening: time 1, sky 21 and messedGarden, and the saved general file
            // holds time 1.
            Assert.True(SaveLoadObjs.time == 1 && g.skydomeCtrl.timeOfTheDay == 21 && g.plotSteps.messedGarden);
            Assert.Equal(1, SaveSystem.LoadGeneral().time);
            Assert.True(g.notificationSound.volume == volume && g.playerScript.move && !g.gameController.noPause);

            tree.SetActive(true);
            Assert.True(UnityHost.RunUntil(() => saw.isPlaying, 3));
            Assert.True(UnityHost.RunUntil(() => tree == null, 15));
            UnityHost.Step();
            // The tree ends at (-19.5, 2, 25) with yaw 280, setting night: time 2, sky 23,
            // sawedTree.
            Assert.Equal(new Vector3(-19.5f, 2, 25), p.position);
            Assert.Equal(280f, p.eulerAngles.y, 1);
            Assert.True(SaveLoadObjs.time == 2 && g.skydomeCtrl.timeOfTheDay == 23 && g.plotSteps.sawedTree);
            Assert.Equal(2, SaveSystem.LoadGeneral().time);
            // The saved look is -80, the same heading as 280 counted from -180 to 180.
            Assert.Equal(-80f, SaveSystem.LoadPlayer().lookX);
            Assert.True(g.notificationSound.volume == volume && g.playerScript.move && !g.gameController.noPause);
            Assert.Empty(errors);
        }

        [Fact]
        public void ActivatingAStoryStepRunsEachOfItsStepsOnce()
        {
            GameObject steps = null, hide = null, show = null, victim = null, hatchDoor = null;
            LookUIPagesShowHide pages = null;
            Transform boat = null, shelf = null;
            AudioSource music = null;
            GameScene g = NewGame(s =>
            {
                // Props the story step acts on: things to hide, show and destroy, an audio source
                // on the hatch, a boat to move and a shelf to reparent under.
                GameObject props = Root(s.roots, "Props", false);
                hide = Child(props, "HideMe");
                show = Child(props, "ShowMe");
                show.SetActive(false);
                victim = Child(props, "Victim");
                hatchDoor = At(props, "Hatch", 5, 0, 5);
                music = Source(hatchDoor, "Music", Clip("music", 3), 0.5f);
                boat = Child(At(props, "Dock", 10, 0, 0), "Boat").transform;
                shelf = Child(props, "Shelf").transform;
                pages = UIChild(s.lookPanel, "LookPage_Story").AddComponent<LookUIPagesShowHide>();

                // Not listed for activation: the test activates it.
                steps = Root(null, "StoryStep", false);
                // Null entries in the hide and destroy lists are included and must be passed over
                // without logging errors.
                Add<ShowAndHideGOs>(steps, "ShowAndHide", "_goHide", new[] { hide, null }, "_goShow", new[] { show });
                Add<DestroyObjects>(steps, "Destroy", "destroy", false, "_goToDestroy", new[] { victim, null });
                // With playDoorMove and sound 8, the DoorOpen source is expected to play
                // door_hatch from the hatch's position, and the music source about a second later.
                Add<PlayAudioSource>(steps, "Play", "_asToPlay", new[] { music }, "doorMoveAudio", s.audioManager.transform.Find("DoorOpen").GetComponent<DoorMoveAudio>(),
                    "playDoorMove", true, "goParentMover", hatchDoor, "sound", 8);
                Add<ChangeLocation>(steps, "Move", "_localPos", false, "_goToMove", boat.gameObject,
                    "_newLocation", new Vector3(3, 0, 7), "_newRotation", new Vector3(0, 90, 0));
                Add<SetParent>(steps, "Reparent", "parent", shelf.gameObject);
                UIChild(steps, "Pop").AddComponent<ScaleAnim>().scaleAtStart = true;
                UIChild(steps, "PopOnEnable").AddComponent<ScaleOnEnable>();
                Add<LogWhenEnabled>(steps, "Log");
                Add<MeshRenderer>(steps, "Water").gameObject.AddComponent<WaterAnim>();
                // destroy true removes the Plot object once its two flags are set.
                Add<UpdatePlotSteps>(steps, "Plot", "_postedP01Note", true, "_gotBasementKey", true, "destroy", true);
                Add<UpdateLookUi>(steps, "LookUi", "_lookUi", pages, "_pageToShow", 1);
            });
            List<string> logs = new List<string>();
            // Captures every log message so LogWhenEnabled's ENABLED and DISABLED lines can be
            // checked.
            Application.logMessageReceived += (msg, stack, type) => logs.Add(msg);
            Func<string, Transform> step = name => steps.transform.Find(name);
            AudioSource door = g.audioManager.transform.Find("DoorOpen").GetComponent<AudioSource>();

            steps.SetActive(true);
            Assert.Contains(logs, l => l.Contains("ENABLED") && l.EndsWith(" Log"));
            // PopOnEnable has shrunk by the time activation returns; Pop is checked only after one
            // frame.
            Assert.True(step("PopOnEnable").localScale.x < 1);
            UnityHost.Step();
            Assert.True(step("Pop").localScale.x < 1);
            UnityHost.Step();
            // One more frame: the show and hide step has run and removed its own object.
            Assert.True(!hide.activeSelf && show.activeSelf && step("ShowAndHide") == null);
            // destroy false keeps the Destroy object and only disables its component, after
            // removing the victim.
            Assert.True(victim == null && !step("Destroy").GetComponent<DestroyObjects>().enabled);
            Assert.Equal(new Vector3(3, 0, 7), boat.position);
            Assert.Equal(90f, boat.eulerAngles.y, 3);
            // The step is now under the shelf, and its SetParent component has been removed.
            Assert.Null(shelf.Find("Reparent").GetComponent<SetParent>());
            Material water = step("Water").GetComponent<Renderer>().material;
            Assert.True(water.GetFloat("WaveSpeed") == 15f && water.GetFloat("NormalSpeed") == 0.2f);
            // Only the two flags set in the step change; postedP01Announcement stays false.
            Assert.True(g.plotSteps.postedP01Note && g.plotSteps.gotBasementKey && !g.plotSteps.postedP01Announcement);
            Assert.True(step("Plot") == null && pages.pageToShow == 1 && !step("LookUi").GetComponent<UpdateLookUi>().enabled);

            // The hatch's sound within half a second, from the hatch; the sources a second later.
            Assert.True(UnityHost.RunUntil(() => door.isPlaying, 0.6f));
            // The door sound starts within 0.6 s with the door_hatch clip; a frame later its
            // source sits at the hatch.
            Assert.Equal("door_hatch", door.clip.name);
            UnityHost.Step();
            Assert.Equal(hatchDoor.transform.position, door.transform.position);
            Assert.False(music.isPlaying);
            // The music starts within 1.1 s more, after which the PlayAudioSource component is
            // disabled and both scales are back to 1.
            Assert.True(UnityHost.RunUntil(() => music.isPlaying, 1.1f));
            UnityHost.Step();
            Assert.False(step("Play").GetComponent<PlayAudioSource>().enabled);
            Assert.True(step("Pop").localScale.x == 1 && step("PopOnEnable").localScale.x == 1);

            // Deactivating the step logs DISABLED from the same Log object.
            steps.SetActive(false);
            Assert.Contains(logs, l => l.Contains("DISABLED") && l.EndsWith(" Log"));
            Assert.Empty(errors);
        }
    }
}
