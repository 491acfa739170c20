/*
 * Builds small story scenes inside a new game and walks the player through them to check the
 * magpie chase, the two Nix outcomes, three Nakki variants, and the cuckoo clock, hatch and deer
 * events. Each test hands NewGame a build method that creates its objects under g.roots and fills
 * private component fields by name through Wire, keeping the pieces in fields that the test then
 * reads. Play shares the opening post and closes the phone; Walk, Turn, Enter and PostAimed then
 * drive movement, aiming and posting frame by frame, and every test ends by checking that no
 * errors were logged.
 */
using System;
using Host;
using UnityEngine;
using Xunit;
using static Host.Scenes;
using static UnityEngine.UnityHost;

namespace Game.Tests
{
    /// <summary>The magpie, Nix, Nakki and the small events, driven by walking and looking.</summary>
    public class WorldEventsTests : GameTest
    {
        /// <summary>Clear of the scene's own objects: the Nix and small-event tests stand here.</summary>
        private static readonly Vector3 Away = new Vector3(30, 0, 0);
        private GameObject root, posts, bird, pic, txt, nakki;
        /// <summary>
        /// Destroyed objects compare equal to null under Unity's overloaded ==, which the tests use
        /// to see that a post, trigger or area was removed.
        /// </summary>
        private GameObject[] trig, magpiePosts;
        private AudioSource talk;
        private FollowMagpie follow;
        private Transform[] nix;
        private Trigger kitchen, missed;

        private static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

        /// <summary>
        /// Takes name/value pairs: each even entry is cast to string as a field name and the entry
        /// after it is the value handed to Set, so the fields must come in pairs with the name
        /// first.
        /// </summary>
        private static void Wire(object target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2) Set(target, (string)fields[i], fields[i + 1]);
        }

        /// <summary>A new game with the third opening post shared and the phone closed: the player walks.</summary>
        private static GameScene Play(Action<GameScene> extend)
        {
            // Unlike WalkLookTests.Play, Share waits only for posting to end, not for a given post
            // to report posted.
            GameScene g = NewGame(extend);
            Share(g);
            return g;
        }

        private static void Share(GameScene g)
        {
            g.shareButton.onClick.Invoke();
            Until(() => !Player.Posting, 10);
            g.phoneCloseButton.onClick.Invoke();
            // One frame lets the phone's close take effect before the test walks.
            Step();
        }

        private static void Until(Func<bool> condition, float seconds)
        {
            // Fails the test if the condition is still false when the seconds run out.
            Assert.True(RunUntil(condition, seconds));
        }

        /// <summary>Walks (forward/right axes) until the condition holds; turns by one frame of mouse.</summary>
        private static void Walk(float forward, float right, Func<bool> until, float max = 20)
        {
            // The axes stay held until the condition holds, up to max seconds (20 by default),
            // then both are cleared so the player stands still for the next check.
            SetAxis("Vertical", forward);
            SetAxis("Horizontal", right);
            Until(until, max);
            SetAxis("Vertical", 0);
            SetAxis("Horizontal", 0);
        }

        private static void Turn(float yaw)
        {
            // Half the yaw for one frame: WalkLookTests shows Mouse X 45 for one frame turning
            // 90°, so Turn(90) sends 45.
            SetAxis("Mouse X", yaw / 2);
            Step();
            SetAxis("Mouse X", 0);
        }

        private static void PostAimed(GameScene g)
        {
            // Holds the mouse on whatever the player aims at until the phone opens and the dialog
            // stops typing, up to 20 s, then releases and shares.
            MouseDown(0);
            Until(() => GameController.phoneOpen && !g.dialogCtrl.typing, 20);
            MouseUp(0);
            Share(g);
        }

        private static GameObject At(GameObject parent, string name, Vector3 position)
        {
            GameObject go = Child(parent, name);
            // The position is set in world space after parenting.
            go.transform.position = position;
            return go;
        }

        private static Trigger Box(GameObject parent, string name, Vector3 position, Vector3 size)
        {
            GameObject go = At(parent, name, position);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            // The caller gets the Trigger, whose triggerActive the tests poll.
            return go.AddComponent<Trigger>();
        }

        /// <summary>An inactive post container, its composer "PostComp" (aimable when tagged) and what posting activates.</summary>
        private GameObject Spot(string name, string pId, string tag, Vector3 position, Component onPost)
        {
            GameObject container = Child(posts, name);
            GameObject comp = At(container, "PostComp", position);
            // With a tag, the composer is made aimable and scaled to 8 × 8 × 1, a wide target; a
            // null tag leaves it not aimable.
            if (tag != null)
            {
                Aimable(comp, tag, true).transform.localScale = V(8, 8, 1);
            }
            PostComposite pc = comp.AddComponent<PostComposite>();
            pc.post = MakePost(pId);
            pc.ActivateWhenPosting = onPost.gameObject;
            // What posting activates and the whole container both start inactive; the container is
            // returned so the caller can switch it on or keep it.
            onPost.gameObject.SetActive(false);
            container.SetActive(false);
            return container;
        }

        /// <summary>
        /// Creates the child under the StoryPosts root and returns the new component.
        /// </summary>
        private T OnPost<T>(string name) where T : Component, new() { return Child(posts, name).AddComponent<T>(); }

        #region Magpie

        private void BuildMagpie(GameScene g)
        {
            root = Root(g.roots, "Magpie", false);
            posts = Root(g.roots, "StoryPosts", false);
            bird = At(root, "Bird", V(0, 0.2f, 8));
            bird.AddComponent<Animator>();
            MagpieSound sound = bird.AddComponent<MagpieSound>();
            MagpieScript magpie = root.AddComponent<MagpieScript>();
            root.AddComponent<CheckIfLooking>().goToLook = bird;
            follow = root.AddComponent<FollowMagpie>();
            // talk is kept so the test can wait for the magpie's chatter.
            sound.asTalk = talk = Source(bird, "Talk", Clip("magpie_talk", 0.5f), 0.6f);
            Wire(sound, "asFly", Source(bird, "Fly", null, 0.5f), "fly", Clips("magpie_wing", 2, 0.2f), "magpieScript", magpie);
            Wire(magpie, "MagpieSound", sound, "_goMagpie", bird, "_goKey", Child(root, "Key"));

            GameObject bars = UIChild(g.canvas, "BlackBars");
            BlackBars blackBars = bars.AddComponent<BlackBars>();
            Wire(blackBars, "_rt1", UIChild(bars, "Top").GetComponent<RectTransform>(), "_rt2", UIChild(bars, "Bottom").GetComponent<RectTransform>(),
                "goPointer", g.pointer, "goPhoneIcon", g.smallPhone);
            // The bars start hidden and are given the pointer and the small phone icon; the first
            // magpie test sees the pointer hidden and the look axis off while the bird is
            // followed.
            bars.SetActive(false);
            Wire(follow, "_blackBars", blackBars, "_traMagpie", bird.transform);

            // Stops along +z: floor, wooden bar, front, middle, back yard; each path lands the bird ahead of the next.
            string[] trigs = { "_goTrigFloor", "_goTrigWoodenBar", "_goTrigFrontYard", "_goTrigMiddleYard", "_goTrigBackYard" };
            string[] paths = { "_p01_OnWoodBar", "_p02_OutOfHouse", "_p03_FrontToMiddleYard", "_p04_MiddleToBackYard", "_p05_FlyAway" };
            // Stop i has its trigger at z trigZ[i] and path i: stop 0 at z 6 sends the bird to (0,
            // 1.7, 12), three metres past stop 1 at z 9, where the first test checks it. The last
            // path climbs to (0, 20, 70).
            float[] trigZ = { 6, 9, 15, 21, 27 };
            Vector3[][] wps = { new[] { V(0, 1.7f, 12) }, new[] { V(0, 1.7f, 19) }, new[] { V(0, 1.7f, 25) }, new[] { V(0, 1.7f, 31) }, new[] { V(0, 10, 50), V(0, 20, 70) } };
            trig = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // Each trigger is a 20 × 2 × 1 slab across the way, so walking straight along x 0
                // crosses it.
                trig[i] = Box(root, "Trig" + i, V(0, 1, trigZ[i]), V(20, 2, 1)).gameObject;
                trig[i].AddComponent<MeshRenderer>();
                GameObject path = Child(root, "Path" + i);
                Transform[] wp = Array.ConvertAll(wps[i], p => At(path, "wp", p).transform);
                foreach (Transform t in wp) t.gameObject.AddComponent<MeshRenderer>();
                Wire(path.AddComponent<FlyPath>(), "wp", wp, "_magpie", bird, "MagpieSound", sound);
                // Each path starts inactive and is wired with its trigger into the magpie's i-th
                // trigger and path fields.
                path.SetActive(false);
                Wire(magpie, trigs[i], trig[i], paths[i], path);
            }
            Set(magpie, "trig1stIndoorSound", trig[0].GetComponent<Trigger>());

            // The indoor photo (its composer moves to z 13 at the first take-off), two outdoor photos at z 26, two texts.
            Magpie_PostedUpdateBool indoors = OnPost<Magpie_PostedUpdateBool>("PostedIndoors");
            Set(indoors, "_magpieScript", magpie);
            magpiePosts = new GameObject[5];
            // Only the indoor post's container starts active; moving the container after placing
            // its composer carries the composer with it.
            magpiePosts[0] = Spot("Post01", "post02_01", "tag_pic", Vector3.zero, indoors);
            magpiePosts[0].transform.position = V(-2.23f, 0.7f, 10.15f);
            magpiePosts[0].SetActive(true);
            string[] fields = { "_goPost01", "_goPost02After01", "_goPost02No01", "_goPost02After01txt", "_goPost02No01txt" };
            for (int i = 1; i < 5; i++)
            {
                Magpie_PostedUpdateBool outdoors = OnPost<Magpie_PostedUpdateBool>("PostedOutdoors" + i);
                Wire(outdoors, "_indoors", false, "_txt", i > 2, "_magpieScript", magpie);
                // Entries 1 and 2 are aimable photo posts (post02_02) that start hidden; 3 and 4
                // are untagged text posts (post02_03), with _txt set on their handlers, that start
                // active. All four composers sit at (0, 1.7, 26), between the stops at z 21 and
                // 27.
                magpiePosts[i] = Spot(fields[i], i > 2 ? "post02_03" : "post02_02", i > 2 ? null : "tag_pic", V(0, 1.7f, 26), outdoors);
                magpiePosts[i].SetActive(i > 2);
            }
            // Set by field name in the order of fields, so index i matches its field.
            for (int i = 0; i < 5; i++) Set(magpie, fields[i], magpiePosts[i]);
        }

        /// <summary>
        /// True while the player is inside that stop's trigger.
        /// </summary>
        private bool In(int stop) { return trig[stop].GetComponent<Trigger>().triggerActive; }

        private void Enter(int stop)
        {
            // Up to 15 s for the magpie to switch the stop's trigger on, since an inactive trigger
            // cannot report the player entering.
            Until(() => trig[stop].activeSelf, 15);
            // Then walks straight ahead, for up to 20 s, until the player is inside.
            Walk(1, 0, () => In(stop));
        }

        [Fact]
        public void MagpieFliesItsStopsAfterTheIndoorPostAndEndsWithTheTextPost()
        {
            GameScene g = Play(BuildMagpie);
            Enter(0);
            // Reaching stop 0 switches on stop 1, and the bird has landed at its first waypoint.
            Until(() => trig[1].activeSelf, 5);
            Assert.True(bird.transform.position == V(0, 1.7f, 12));
            PostAimed(g);
            // Posting the aimed indoor photo sets magpiePost01.
            Assert.True(g.plotSteps.magpiePost01);

            // In the bar's area looking away it stays and chatters; looking at it sends it out.
            Turn(90);
            // Facing +x, Horizontal −1 moves toward +z, so the player enters stop 1 while looking
            // away from the bird.
            Walk(0, -1, () => In(1));
            Until(() => talk.isPlaying, 16);
            Assert.True(trig[1].activeSelf);
            // Turning back faces the bird; one frame later the trigger is off, following has
            // begun, and the look axis and pointer are off.
            Turn(-90);
            Step();
            Assert.True(!trig[1].activeSelf && follow.looking && !g.lookX.enabled && !g.pointer.activeSelf);
            Until(() => !follow.looking, 5);
            Assert.True(g.lookX.enabled && g.pointer.activeSelf);
            // The posts of the branch without the indoor post, photo 2 and text 4, have been
            // destroyed.
            Assert.True(magpiePosts[2] == null && magpiePosts[4] == null);

            Enter(2);
            Enter(3);
            Until(() => magpiePosts[1].activeSelf, 10);
            Enter(4);
            // At the back yard the phone opens by itself with text post 3's composer current, and
            // photo post 1 is gone.
            Until(() => GameController.phoneOpen && !g.dialogCtrl.typing, 10);
            Assert.True(magpiePosts[1] == null);
            Assert.Same(magpiePosts[3].transform.GetChild(0).GetComponent<PostComposite>(), Player.currentPostComp);
            Share(g);
            Assert.True(g.plotSteps.magpiePost02After01 && g.plotSteps.magpiePost02txt && !g.plotSteps.magpiePost02No01);
            Until(() => !root.activeSelf, 15);
            Assert.Empty(errors);
        }

        [Fact]
        public void MagpieFliesAwayWhenPhotographedOutdoorsWithoutTheIndoorPost()
        {
            GameScene g = Play(BuildMagpie);
            Enter(0);
            Until(() => trig[1].activeSelf, 5);
            // The indoor composer is still shown when stop 1 is reached.
            Assert.True(magpiePosts[0].transform.GetChild(0).gameObject.activeSelf);
            // Entering stop 1 while facing the bird, without the indoor post, removes the indoor
            // post and ends the following within 5 s.
            Enter(1);
            Until(() => magpiePosts[0] == null && !follow.looking, 5);
            Enter(2);
            Enter(3);
            Until(() => magpiePosts[2].activeSelf, 10);
            PostAimed(g);
            // Posting the outdoor photo instead sets only the no-indoor flag.
            Assert.True(g.plotSteps.magpiePost02No01 && !g.plotSteps.magpiePost01 && !g.plotSteps.magpiePost02txt);
            // The text post and the last stop go, and the whole magpie group deactivates within 15
            // s.
            Assert.True(magpiePosts[4] == null && !trig[4].activeSelf);
            Until(() => !root.activeSelf, 15);
            Assert.Empty(errors);
        }

        #endregion

        #region Nix

        private void BuildNix(GameScene g)
        {
            // The player starts at (30, 1, 0); Nix01 stands 9 m ahead and Nix02 10 m behind, each
            // with a head 0.7 above it.
            g.player.transform.position = Away + V(0, 1, 0);
            root = Root(g.roots, "Nix", false);
            posts = Root(g.roots, "StoryPosts", false);
            nix = new[] { At(root, "Nix01", Away + V(0, 1, 9)).transform, At(root, "Nix02", Away + V(0, 1, -10)).transform };
            Transform[] heads = Array.ConvertAll(nix, n => At(n.gameObject, "Head", n.position + Vector3.up * 0.7f).transform);
            // The kitchen trigger lies 4 m ahead, before Nix01.
            kitchen = Box(root, "Kitchen", Away + V(0, 1, 4), V(20, 2, 1));
            PostedNix01 picDone = OnPost<PostedNix01>("PostedPic"), txtDone = OnPost<PostedNix01>("PostedTxt");
            // Both posts share the spot (30, 1.7, −6) behind the player, one a photo tagged
            // tag_pic and one a text tagged tag_write; each handler destroys the other post, and
            // the text handler has pic false.
            pic = Spot("PostPic", "post02_04", "tag_pic", Away + V(0, 1.7f, -6), picDone);
            txt = Spot("PostTxt", "post02_05", "tag_write", Away + V(0, 1.7f, -6), txtDone);
            Set(picDone, "goToDestroy", new[] { txt });
            Set(txtDone, "goToDestroy", new[] { pic });
            txtDone.pic = false;

            root.AddComponent<CheckIfLooking>();
            Wire(root.AddComponent<NixFirstTime>(), "_tNix", nix, "_headjoint", heads, "_animSide", nix[0].gameObject.AddComponent<Animator>(),
                "_tKitchen", kitchen, "_tPlayer", g.player.transform, "_goPostPic", pic, "_goPostTxt", txt,
                "_psNix01", new[] { pic.transform.GetChild(0).GetComponent<PostComposite>(), txt.transform.GetChild(0).GetComponent<PostComposite>() },
                "_goSaveIfNoPosts", Child(root, "SaveIfNoPosts"));

            // Walking past without posting: an area to the right, under its own parent.
            missed = Box(Child(root, "Missed"), "Trigger", Away + V(6, 1, 3), V(1, 2, 4));
            Wire(missed.gameObject.AddComponent<RemoveNixAndPost>(), "_goNix", nix[1].gameObject, "_goPostpic", pic, "_goPosttxt", txt, "_plotSteps", g.plotSteps);
        }

        /// <summary>Into the kitchen looking at Nix: it steps aside and goes, and comes back behind the player.</summary>
        private Behaviour NixSighting(GameScene g)
        {
            // The nature ambience starts disabled, and the first Nix test expects it back on once
            // Nix02 sinks.
            Behaviour animals = g.audioManager.transform.Find("Ambience/NatureSounds").GetComponent<NatureSounds>();
            Assert.False(animals.enabled);
            Walk(1, 0, () => kitchen.triggerActive);
            Until(() => !nix[0].gameObject.activeSelf, 3);
            Assert.True(nix[0].GetComponent<Animator>().enabled);
            Until(() => nix[1].gameObject.activeSelf, 1);
            // After the sighting the photo post is the one shown.
            Assert.True(pic.activeSelf);
            return animals;
        }

        [Fact]
        public void NixIsSeenThenLookedAtUntilItSinksAndTheTextPostIsPosted()
        {
            GameScene g = Play(BuildNix);
            Behaviour animals = NixSighting(g);
            // Turning 180° faces −z, toward Nix02 and the posts.
            Turn(180);
            Until(() => !nix[1].gameObject.activeSelf, 7);
            // Once Nix02 sinks, the text post replaces the photo post.
            Until(() => txt.activeSelf, 2);
            Assert.True(!pic.activeSelf && animals.enabled);

            PostAimed(g);
            Assert.True(g.plotSteps.postedNix01txt && !g.plotSteps.postedNix01pic);
            Until(() => pic == null && txt == null, 1);
            // Facing −z, Horizontal −1 heads toward +x, the Missed area; the walk ends once that
            // area's Trigger is destroyed, and the failure flag must stay false.
            Walk(0, -1, () => missed == null);
            Assert.False(g.plotSteps.faledToPostNix01);
            Assert.Empty(errors);
        }

        [Fact]
        public void WalkingPastNixWithoutPostingHidesItRemovesBothPostsAndSaves()
        {
            GameScene g = Play(BuildNix);
            NixSighting(g);
            // Still facing +z, Horizontal 1 heads toward +x into the Missed area.
            Walk(0, 1, () => missed.triggerActive);
            Step();
            Assert.True(!nix[1].gameObject.activeSelf && pic == null && txt == null && missed == null);
            Assert.True(g.plotSteps.faledToPostNix01 && g.saveLoadObjs.FaledToPostNix);
            // The save must finish within 5 s and leave the player file under dataPath.
            Until(() => !g.saveTheGame.saving, 5);
            Assert.True(System.IO.File.Exists(dataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.playerFile));
            Assert.Empty(errors);
        }

        #endregion

        #region Nakki

        private void AddNakki<T>(GameScene g) where T : Component, new()
        {
            nakki = Root(g.roots, "Nakki", false);
            nakki.AddComponent<Animator>();
            // The head joint is a child of the Nakki object.
            nakki.AddComponent<Nakki>().nHeadJoint = Child(nakki, "Head");
            nakki.AddComponent<T>();
        }

        /// <summary>
        /// Finds a named child of the scene's nakkiLocAndTrig object.
        /// </summary>
        private static Transform Place(GameScene g, string name) { return g.nakkiLocAndTrig.transform.Find(name); }

        [Fact]
        public void NakkiFirstWalksOffWhenSeenCloseAndStraightAhead()
        {
            GameScene g = Play(AddNakki<NakkiFirst>);
            Animator anim = nakki.GetComponent<Animator>();
            Turn(90);
            // Facing +x and sidestepping toward +z keeps Nakki out of straight-ahead view; after 1
            // s it still waits at FirstLoc.
            Walk(0, -1, () => g.player.transform.position.z > 6);
            RunSeconds(1);
            Assert.True(nakki.transform.position == Place(g, "FirstLoc").position && !anim.GetBool("isWalking"));
            // Facing +z again puts it straight ahead; it starts walking within 1 s and deactivates
            // within 10 s near FWalkDir.
            Turn(-90);
            Until(() => anim.GetBool("isWalking"), 1);
            Until(() => !nakki.activeSelf, 10);
            Assert.True(Vector3.Distance(nakki.transform.position, Place(g, "FWalkDir").position) < 1);
            Assert.Empty(errors);
        }

        [Fact]
        public void NakkiSecondRisesAfterTheViolinSlowsThePlayerAndGoesOnEscape()
        {
            GameScene g = Play(AddNakki<NakkiSecond>);
            NakkiSecond second = nakki.GetComponent<NakkiSecond>();
            Assert.True(Place(g, "grp_Violin").gameObject.activeSelf);
            // The first walk reaches the trigger; walking on brings up the Nakki effect, with
            // Nakki risen to y −0.7.
            Walk(1, 0, () => second.trigActivated);
            Walk(1, 0, () => g.fxNakki.enabled);
            Assert.Equal(-0.7f, nakki.transform.position.y);
            RunSeconds(0.5f);
            // Half a second later the player is slower than the 2.1 walk speed and the effect is
            // running.
            Assert.True(g.playerScript.speed < 2.1f && g.fxNakki.speed > 0);
            // Walking back until the NakkiSecond component is destroyed restores speed 2.1, turns
            // the effect off and sinks Nakki to y −3.
            Walk(-1, 0, () => second == null, 5);
            Assert.False(g.fxNakki.enabled);
            Assert.Equal(2.1f, g.playerScript.speed);
            Assert.Equal(-3f, nakki.transform.position.y);
            Assert.Empty(errors);
        }

        [Fact]
        public void NakkiThirdFollowsWithinRangeAndIsSentBackByTheCentreTrigger()
        {
            GameScene g = Play(AddNakki<NakkiThird>);
            Vector3 home = Place(g, "ThirdLoc").position;
            Animator anim = nakki.GetComponent<Animator>();
            Assert.True(nakki.transform.position == home && !anim.GetBool("isWalking"));
            Walk(1, 0, () => g.player.transform.position.z > 6.5f);
            RunSeconds(3);
            // After passing z 6.5 and 3 s more, Nakki has walked over 1.5 m from home toward −z.
            Assert.True(nakki.transform.position.z < home.z - 1.5f && anim.GetBool("isWalking"));
            Walk(1, 0, () => Place(g, "TTrigCenter").GetComponent<Trigger>().triggerActive);
            Step();
            // Entering the centre trigger sends it home within one frame, to within 0.1.
            Assert.True(Vector3.Distance(nakki.transform.position, home) < 0.1f);
            Assert.Empty(errors);
        }

        #endregion

        #region Small events

        [Fact]
        public void CuckooClockStartsHatchClosesWhenLookedAtAndDeerJumpsAwayAfterLookingUp()
        {
            // Filled inside the build lambda so the test body can reach the built parts.
            Animator on = null, off = null, lid = null, deer = null;
            AudioSource tick = null, cuckoo = null, door = null, grunt = null, leave = null;
            Trigger area = null;
            GameObject[] shown = new GameObject[3];
            Play(g =>
            {
                g.player.transform.position = Away + V(0, 1, 0);
                root = Root(g.roots, "Events", false);
                // Only Post2 starts active; the clock and hatch each switch one of the other two
                // on.
                for (int i = 0; i < 3; i++) (shown[i] = Child(root, "Post" + i)).SetActive(i == 2);

                // The clock's area ahead, the hatch to the right, the deer further ahead.
                area = Box(root, "Clock", Away + V(0, 1, 3), V(4, 2, 1));
                Wire(area.gameObject.AddComponent<CockooAction>(), "_animOn", on = Child(root, "On").AddComponent<Animator>(),
                    "_animOff", off = Child(root, "Off").AddComponent<Animator>(), "_animOff2", Child(root, "Off2").AddComponent<Animator>(),
                    "_asOff", tick = Source(root, "Tick", Clip("clock_tick", 600), 0.5f), "_as", cuckoo = Source(root, "Cuckoo", Clip("clock_cuckoo", 2), 0.5f),
                    "_goPostGrp", shown[0]);
                on.enabled = false;

                // The hatch lid sits 8 m to the right and 4 m ahead, watched through
                // CheckIfLooking.
                lid = At(root, "Lid", Away + V(8, 1, 4)).AddComponent<Animator>();
                CheckIfLooking look = root.AddComponent<CheckIfLooking>();
                look.goToLook = lid.gameObject;
                DoorMoveAudio audio = g.audioManager.transform.Find("DoorOpen").GetComponent<DoorMoveAudio>();
                door = audio.GetComponent<AudioSource>();
                Wire(root.AddComponent<CloseHatch>(), "_goPostToActivate", shown[1], "_audio", audio, "_animtor", lid, "ifLooking", look);

                // The deer stands at z 12 behind a 4-wide trigger at z 9, with its head 1.5 up.
                deer = At(root, "Deer", Away + V(0, 0, 12)).AddComponent<Animator>();
                Wire(Box(root, "Trigger", Away + V(0, 1, 9), V(4, 2, 1)).gameObject.AddComponent<DearJumpsAway>(), "_anim", deer, "_goDeerGrp", root,
                    "_audioS", grunt = Source(root, "Grunt", Clip("deer_grunt", 600), 0.5f), "_audioSLeave", leave = Source(root, "Leave", Clip("deer_leave", 1), 0.5f),
                    "_goPostA", shown[2], "_headjoint", At(deer.gameObject, "Head", Away + V(0, 1.5f, 12)).transform);
            });
            // The deer's grunt plays from the start, and the hatch is not yet in its DoorHatch
            // state.
            Assert.True(grunt.isPlaying && !lid.GetCurrentAnimatorStateInfo(0).IsName("DoorHatch"));

            Walk(1, 0, () => area.triggerActive);
            Step();
            // One frame after entering, the clock has swapped animators, hidden the tick and
            // started the cuckoo; its post shows and the area is removed within 1.5 s.
            Assert.True(on.enabled && !off.enabled && !tick.gameObject.activeSelf && cuckoo.isPlaying && !shown[0].activeSelf);
            Until(() => shown[0].activeSelf && area == null, 1.5f);

            // Mouse X 38 for one frame turns 76° to the right, onto the lid.
            Turn(76);
            Step();
            // Looking closes the hatch: DoorHatch state with Direction −1.5 and the door sound;
            // the clip becomes door_hatch within 1 s, and the post appears a second later.
            Assert.True(lid.GetCurrentAnimatorStateInfo(0).IsName("DoorHatch") && lid.GetFloat("Direction") == -1.5f && door.isPlaying);
            Until(() => door.clip.name == "door_hatch", 1);
            Assert.False(shown[1].activeSelf);
            Until(() => shown[1].activeSelf, 1);

            Turn(-76);
            // Back to facing ahead, the player walks until the deer looks up; its leave sound
            // starts only after that, within 4.5 s.
            Walk(1, 0, () => deer.GetBool("Looking"));
            Assert.False(leave.isPlaying);
            Until(() => leave.isPlaying, 4.5f);
            // The deer jumps away and hides its post, and the group deactivates within 3 s, with
            // the deer moved back from z 12.
            Assert.True(deer.GetBool("JumpAway") && !shown[2].activeSelf);
            Until(() => !root.activeSelf, 3);
            Assert.True(deer.transform.position.z < 12);
            Assert.Empty(errors);
        }

        #endregion
    }
}
