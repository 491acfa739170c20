/*
 * Plays the game through UnityHost, which steps frames and feeds mouse and axis input, then checks
 * the save files in the saves folder and what a game loaded from the main menu rebuilds from them.
 * World adds the same test objects to both the played and the reloaded TheGame, so object paths
 * stored in a save still resolve after loading. Turn and Hold turn the view and press on whatever
 * is aimed at. The round-trip test records positions, lists and file names before Restart,
 * registers both scenes again, loads through the menu and compares.
 */
using System.IO;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Saving the game, and loading it from the main menu.</summary>
    public class SaveLoadTests : GameTest
    {
        /// <summary>
        /// Folder the save files are written to and read from; file names are appended straight
        /// onto it, as in Saves + "post_3.fun".
        /// </summary>
        private string Saves { get { return dataPath + SaveLoadObjs.savesFolder; } }

        /// <summary>
        /// Test objects, in both the played and the loaded TheGame: a post on the table ahead (post01_01,
        /// photo and two options; posting it runs a story step that notes it and shows a note), the
        /// sauna's area and, past it, a save point that saves when the player walks in.
        /// </summary>
        private static void World(Scenes.GameScene g)
        {
            // The StorySteps root holds the note and the PostedP01 step, and both start inactive;
            // the post's ActivateWhenPosting turns PostedP01 on when the post is shared.
            GameObject steps = Scenes.Root(g.roots, "StorySteps", false);
            GameObject note = Scenes.Child(steps, "Note");
            note.SetActive(false);
            GameObject posted = Scenes.Child(steps, "PostedP01");
            posted.SetActive(false);
            // Set returns the component, so destroy can be set after the private flag; the round
            // trip later expects postedP01Note true and StorySteps/PostedP01 gone.
            Scenes.Set(posted.AddComponent<UpdatePlotSteps>(), "_postedP01Note", true).destroy = true;
            Scenes.Set(posted.AddComponent<ShowAndHideGOs>(), "_goShow", new[] { note });
            // An empty hide list, so only the note changes when the step runs.
            Scenes.Set(posted.GetComponent<ShowAndHideGOs>(), "_goHide", new GameObject[0]);

            GameObject table = Scenes.Root(g.roots, "Table", false);
            GameObject comp = Scenes.Child(Scenes.Child(table, "PostP01"), "PostComp01_01");
            // At z 4 and eye height, straight ahead of the start, so the second Hold reaches it
            // once key 1 in front of it has been picked up.
            comp.transform.position = new Vector3(0, 1.7f, 4);
            Scenes.Aimable(comp, "tag_pic", true);
            PostComposite pc = comp.AddComponent<PostComposite>();
            // post01_01 has a photo and two options; the round trip rewrites to option two and
            // expects that text and the C2 thread after loading.
            pc.post = Scenes.MakePost("post01_01");
            pc.ActivateWhenPosting = posted;

            GameObject sauna = Scenes.Root(g.roots, "Sauna", false);
            sauna.transform.position = new Vector3(0, 1, 6);
            // A trigger 2 deep centred at z 6, so walking forward enters it between z 5 and 7,
            // before the save point box at z 7.5 to 8.5.
            Area(sauna, 2);
            // Crossing this area is what the loaded game must restore as location 3 with the sauna
            // reverb zone active.
            Scenes.Set(sauna.AddComponent<AudioTrigger>(), "sauna", true);

            GameObject savePoint = Scenes.Root(g.roots, "SavePoint", false);
            savePoint.transform.position = new Vector3(0, 1, 8);
            Area(savePoint, 1);
            savePoint.AddComponent<Trigger>();
            savePoint.AddComponent<FirstSave>();
            SaveProgress sp = savePoint.AddComponent<SaveProgress>();
            sp.waitTime = 0.5f;
            // Starts disabled; the test waits for the Trigger to report the player inside before
            // expecting the saving overlay, and the whole SavePoint object is gone once the save
            // ends.
            sp.enabled = false;
        }

        private static void Area(GameObject go, float depth)
        {
            // A trigger box of 2 by 2 by depth centred on the object, so the player walks through
            // it and only trigger events are raised.
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2, 2, depth);
        }

        /// <summary>Mouse look: LookX turns newRot.y by 2 degrees a frame at "Mouse X" 1.</summary>
        private static void Turn(float degrees)
        {
            UnityHost.SetAxis("Mouse X", 1);
            // Runs (int)(degrees / 2) frames of input, so 90 gives 45 frames and 88 gives 44; an
            // odd degree count rounds down.
            for (int i = 0; i < (int)(degrees / 2); i++) UnityHost.Step();
            // The axis is zeroed and one more frame run so the turn has stopped before the
            // caller's next action.
            UnityHost.SetAxis("Mouse X", 0);
            UnityHost.Step();
        }

        /// <summary>Holds the left mouse button on what the player aims at.</summary>
        private static void Hold(float seconds)
        {
            UnityHost.MouseDown(0);
            UnityHost.RunSeconds(seconds);
            UnityHost.MouseUp(0);
            // One frame after release lets the release be seen before the caller continues.
            UnityHost.Step();
        }

        /// <summary>
        /// One full session: shares posts, likes, picks keys, opens the door, turns the radio off,
        /// sets evening and saves at the save point, then loads from the menu and checks every one
        /// of these came back.
        /// </summary>
        [Fact]
        public void ARoundTripRestoresThePlayedGame()
        {
            Scenes.GameScene g = NewGame(World);
            // The opening's third post, shared as typed; a like on post one; the phone closed.
            g.shareButton.onClick.Invoke();
            // startPost03 equals null once the third opening post has been shared and its composer
            // removed.
            Assert.True(UnityHost.RunUntil(() => g.startPost03 == null, 5));
            // The like on the first opening post must come back as liked and in playerLikes after
            // loading.
            g.panelPosts.transform.Find("ppost00_01/Likes").GetComponent<LikeButton>().AddYourLike();
            g.phoneCloseButton.onClick.Invoke();
            UnityHost.Step();

            // Key01 must be in listKeysFound straight after the 1.1 s hold, before any more frames
            // run.
            Hold(1.1f); // key 1, ahead
            Assert.Contains("Key01", g.plotSteps.listKeysFound);
            UnityHost.Step();
            Hold(1.1f); // the post on the table behind it
            // Holding on the post opens the phone; the dialog has to finish typing before rewrite
            // is pressed.
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen && !g.dialogCtrl.typing, 10));
            // Rewrite switches to the post's second option, the text the loaded feed is expected
            // to show.
            g.rewriteButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 10));
            g.shareButton.onClick.Invoke();
            // Sharing removes Table/PostP01 as a whole, which the loaded game must also leave
            // absent.
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Table/PostP01") == null, 5));
            g.phoneCloseButton.onClick.Invoke();
            UnityHost.Step();

            // Two 90 degree turns: right to key 2, then on to face behind, where the door is.
            Turn(90);
            Hold(1.1f); // key 2, right
            Turn(90);
            UnityHost.MouseDown(0); // the door's lock, behind
            UnityHost.Step();
            UnityHost.MouseUp(0);
            // 1.6 s pass after the single-frame click on the lock before the handle is grabbed.
            UnityHost.RunSeconds(1.6f);
            UnityHost.MouseDown(0); // its handle, pulled
            // One frame of Mouse X 1 while the button is held pulls the handle and also turns the
            // view 2 degrees, which is why the next turn is Turn(88).
            UnityHost.SetAxis("Mouse X", 1);
            UnityHost.Step();
            UnityHost.SetAxis("Mouse X", 0);
            UnityHost.MouseUp(0);
            UnityHost.Step();
            Assert.True(g.door01.pulled);
            Turn(88); // the pull turned 2 degrees
            Hold(1.1f); // the radio, left
            UnityHost.RunSeconds(1.5f);
            // Holding on the radio switches it off; it is checked 1.5 s later, and the loaded game
            // must show it off with its screen hidden.
            Assert.False(Radio.on);
            // Evening, as the garden cutscene sets it.
            g.audioCtrl.SetTimeOfTheDay(1);
            // Time and sky are set directly here; the loaded game must report time 1 and
            // timeOfTheDay 21.
            g.skydomeCtrl.Sky21();
            Turn(90);

            // Walks forward through the sauna area on to the save point at z 8.
            UnityHost.SetAxis("Vertical", 1); // into the sauna, on to the save point
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SavePoint").GetComponent<Trigger>().triggerActive, 10));
            UnityHost.SetAxis("Vertical", 0);
            // Once the save starts, the saving overlay is up and pausing is blocked.
            Assert.True(UnityHost.RunUntil(() => g.savingAnim.gameObject.activeSelf, 2));
            Assert.True(g.gameController.noPause);
            // The save point removes itself after saving; by then the overlay is gone and pausing
            // is allowed again.
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SavePoint") == null, 5));
            Assert.False(g.savingAnim.gameObject.activeSelf);
            Assert.False(g.gameController.noPause);
            // The pending post list is empty after the save, so nothing waits to be written.
            Assert.Empty(g.saveLoadObjs.postedPosts);
            // Four post files, numbered from 1: the three opening posts and post01_01; post_5 must
            // not exist.
            foreach (string f in new[] { "player.fun", "general.fun", "post_1.fun", "post_2.fun", "post_3.fun", "post_4.fun", "likes.fun", "unseenComments.fun" })
            {
                Assert.True(File.Exists(Saves + f), f);
            }
            Assert.False(File.Exists(Saves + "post_5.fun"));
            // Kept for after loading: the loaded player stands 0.3 higher than this and has the
            // same yaw.
            Vector3 saved = g.player.transform.position;
            float yaw = g.lookX.newRot.y;
            SaveLoadObjs slo = g.saveLoadObjs;
            // The four comment lists are copied as arrays so the later comparison checks contents
            // and order.
            string[][] lists = { slo.postWithUnseenComms.ToArray(), slo.unseenComm.ToArray(), slo.notComComm.ToArray(), slo.notSentAnswers.ToArray() };
            // unseenComm must have entries, so the later equality check is not comparing empty
            // lists.
            Assert.NotEmpty(lists[1]);
            Assert.Empty(errors);

            // After Restart both scenes are registered again, TheGame with World, so the rebuilt
            // scene holds the objects whose paths the save refers to.
            Restart();
            UnityHost.RegisterScene(Scenes.MainMenuIndex, Scenes.MainMenuName, Scenes.BuildMainMenu);
            UnityHost.RegisterScene(Scenes.TheGameIndex, Scenes.TheGameName, () => Scenes.BuildTheGame(World));
            UnityHost.LoadScene(Scenes.MainMenuIndex);
            // 3.5 s for the menu to come up, the same wait OpenMenu uses.
            UnityHost.RunSeconds(3.5f);
            g = LoadFromMenu();
            slo = g.saveLoadObjs;
            // All four comment lists come back equal, element for element and in the same order.
            Assert.Equal(lists, new[] { slo.postWithUnseenComms.ToArray(), slo.unseenComm.ToArray(), slo.notComComm.ToArray(), slo.notSentAnswers.ToArray() });
            // Standing in the save point, the loaded game saves again meanwhile.
            UnityHost.RunSeconds(6f);

            // The player: saved position + 0.3 y, the look, free to move again.
            Assert.Equal(saved.x, g.player.transform.position.x, 3);
            // Only y differs: the loaded player is 0.3 higher, while x, z and the yaw match to 3
            // decimals.
            Assert.Equal(saved.y + 0.3f, g.player.transform.position.y, 3);
            Assert.Equal(saved.z, g.player.transform.position.z, 3);
            Assert.Equal(yaw, g.lookX.newRot.y, 3);
            Assert.True(g.playerScript.enabled && g.player.GetComponent<CharacterController>().enabled && g.lookX.enabled);
            // Keys picked again (key 1 then used in the door), door unlocked and pulled.
            Assert.Equal(new[] { "Key01", "Key02" }, g.plotSteps.listKeysFound);
            // Key01 was used in the door, so only key id 2 stays in the inventory while both keys
            // count as found and both key groups are gone.
            Assert.Equal(new[] { 2 }, g.inventory.listKeysId);
            Assert.Null(GameObject.Find("Keys/grpKey01"));
            Assert.Null(GameObject.Find("Keys/grpKey02"));
            // Compared with == rather than Assert.Null because a destroyed UnityEngine.Object
            // equals null only through Unity's overloaded operator.
            Assert.True(g.door01 == null);
            Assert.True(g.openingItems.transform.Find("Door01/Key").gameObject.activeSelf);
            // Evening, in the sauna on wood, the radio off.
            Assert.Equal(1, SaveLoadObjs.time);
            // 21 is the sky hour for time 1, as Sky21 set before saving.
            Assert.Equal(21, g.skydomeCtrl.timeOfTheDay);
            // Location 3 and the sauna reverb zone come from the area crossed before the save
            // point.
            Assert.Equal(3, SaveLoadObjs.location);
            Assert.True(g.audioManager.transform.Find("ReverbZones/rzSauna").gameObject.activeSelf);
            Assert.Equal(1, Player.ground);
            Assert.False(Radio.on);
            Assert.False(g.radio.transform.Find("Screen").gameObject.activeSelf);
            // The posts, newest first, their threads and likes; the composers gone.
            Transform feed = g.panelPosts.transform;
            // Space stays the first child, and the posts follow newest first: post01_01, then the
            // opening posts from three down to one.
            Assert.Equal(new[] { "Space", "ppost01_01", "ppost00_03", "ppost00_02", "ppost00_01" },
                Enumerable.Range(0, feed.childCount).Select(i => feed.GetChild(i).name));
            // totalPosts counts the four shared posts; the composers for the third opening post
            // and the table post are both absent.
            Assert.Equal(4, SaveLoadObjs.totalPosts);
            Assert.Null(GameObject.Find("Posts/StartPost03"));
            Assert.Null(GameObject.Find("Table/PostP01"));
            Transform p01 = feed.Find("ppost01_01");
            Assert.Equal("Extra post one, option two", p01.Find("TextImg").GetComponent<TextMeshProUGUI>().text);
            // The photo comes back as a texture whose width equals Screen.height.
            Assert.Equal(Screen.height, p01.Find("PostImg").GetComponent<RawImage>().texture.width);
            Transform c01 = g.panelPostComm.transform.Find("cpost01_01");
            // Only the thread for option two (C2) exists, matching the rewrite before sharing.
            Assert.NotNull(c01.Find("post01_01_C2_1_0_0"));
            Assert.Null(c01.Find("post01_01_C1_1_0_0"));
            Assert.True(feed.Find("ppost00_01/Likes").GetComponent<LikeButton>().liked);
            Assert.Contains("ppost00_01", g.saveLoadObjs.playerLikes);
            // The post's story step replayed, then removed.
            Assert.True(g.plotSteps.postedP01Note);
            // The story step ran again on load, shown by the flag and the visible note, and then
            // removed itself.
            Assert.True(GameObject.Find("StorySteps/Note") != null);
            Assert.Null(GameObject.Find("StorySteps/PostedP01"));
            // Faded in, pausing allowed.
            Assert.False(g.gameController.noPause);
            // The loading overlay has faded out and pausing is allowed.
            Assert.False(g.loadingAnim.gameObject.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void ASaveBegunAsTheLastOneFadesOutKeepsTheSavingOverlayUp()
        {
            // Two story steps saving about a second apart.
            GameObject steps = null;
            // Save runs as soon as the root is activated and SaveLater 1.05 s after, so the second
            // save begins while the first one's overlay is fading out.
            Scenes.GameScene g = NewGame(s =>
            {
                // Root with null, so the root is activated by the test rather than by NewGame.
                steps = Scenes.Root(null, "SaveSteps", false);
                Scenes.Child(steps, "Save").AddComponent<SaveProgress>();
                Scenes.Child(steps, "SaveLater").AddComponent<SaveProgress>().waitTime = 1.05f;
            });
            Image overlay = g.savingAnim.GetComponent<Image>();
            steps.SetActive(true);
            Assert.True(UnityHost.RunUntil(() => overlay.gameObject.activeSelf, 1));
            // The fade-in takes its 0.2 s.
            UnityHost.RunSeconds(0.18f);
            // 0.18 s is short of the 0.2 s fade-in, so alpha is still below 1.
            Assert.True(overlay.color.a < 1);
            // 1.4 s more runs past the second save's start; the overlay must still be up at full
            // alpha instead of finishing the first fade-out.
            UnityHost.RunSeconds(1.4f);
            Assert.True(overlay.gameObject.activeSelf);
            Assert.Equal(1f, overlay.color.a);
            // The overlay goes away within a second once the later save ends.
            Assert.True(UnityHost.RunUntil(() => !overlay.gameObject.activeSelf, 1));
            Assert.Empty(errors);
        }

        [Fact]
        public void ASecondNewGameInOneRunSavesAndLoadsOnlyItsOwnPosts()
        {
            // The first game shares the third opening post but never reaches the save point, so
            // nothing from it is saved.
            Scenes.GameScene g = NewGame(World);
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => g.startPost03 == null, 5));
            PauseToMainMenu(g);

            // A second new game in the same process; its save must count only its own three
            // opening posts.
            g = StartFromMenu();
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => g.startPost03 == null, 5));
            g.phoneCloseButton.onClick.Invoke();
            // Walks forward into World's save point at z 8; 15 s allows for the walk and the save.
            UnityHost.SetAxis("Vertical", 1);
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SavePoint") == null, 15));
            UnityHost.SetAxis("Vertical", 0);
            // Three posts saved: the second game's opening posts only.
            Assert.Equal(3, SaveSystem.LoadGeneral().postedPosts);
            PauseToMainMenu(g);

            g = LoadFromMenu();
            Transform feed = g.panelPosts.transform;
            // The loaded feed holds just those three posts under Space, with a comment thread for
            // the third.
            Assert.Equal(new[] { "Space", "ppost00_03", "ppost00_02", "ppost00_01" },
                Enumerable.Range(0, feed.childCount).Select(i => feed.GetChild(i).name));
            Assert.NotNull(g.panelPostComm.transform.Find("cpost00_03"));
            Assert.Empty(errors);
        }

        [Fact]
        public void ASecondSaveNumbersItsPostsOnAndWritesEachPostOnce()
        {
            GameObject save1 = null, save2 = null, comp = null;
            // Two saves in one game: the first writes three posts, the second adds post 4 and
            // leaves post_3.fun unchanged.
            Scenes.GameScene g = NewGame(s =>
            {
                // Opening post two and a text-only post on a table just ahead without comments
                // (post01_31, post01_30); two save steps.
                s.startPost02.post = Scenes.MakePost("post01_31");
                // The second opening post becomes post01_31, a post without comments.
                comp = Scenes.Child(Scenes.Child(Scenes.Root(s.roots, "Table", false), "PostP30"), "PostComp01_30");
                // At z 1 and eye height, straight ahead, so Hold reaches it without walking.
                comp.transform.position = new Vector3(0, 1.7f, 1);
                Scenes.Aimable(comp, "tag_write", true);
                comp.AddComponent<PostComposite>().post = Scenes.MakePost("post01_30");
                GameObject steps = Scenes.Root(s.roots, "StorySteps", false);
                save1 = Scenes.Child(steps, "Save1");
                save2 = Scenes.Child(steps, "Save2");
                foreach (GameObject save in new[] { save1, save2 })
                {
                    save.AddComponent<SaveProgress>();
                    // Both save steps stay inactive until the test turns each one on.
                    save.SetActive(false);
                }
            });
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => g.startPost03 == null, 5));
            save1.SetActive(true);
            // save1 equals null once the step has saved and removed itself.
            Assert.True(UnityHost.RunUntil(() => save1 == null, 5));
            // After the first save only post_1 to post_3 exist; post_3.fun's bytes are kept to
            // compare after the second save.
            Assert.False(File.Exists(Saves + "post_4.fun"));
            byte[] post3 = File.ReadAllBytes(Saves + "post_3.fun");
            g.phoneCloseButton.onClick.Invoke();
            UnityHost.Step();

            Hold(1.1f);
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen && !g.dialogCtrl.typing, 10));
            g.shareButton.onClick.Invoke();
            // The same post handed in again before the next save (as a second submit would).
            g.saveTheGame.AddToPostedPostsList(comp, 0, null, 0);
            // A second hand-in of the same post before the next save leaves a single entry in the
            // pending list.
            Assert.Single(g.saveLoadObjs.postedPosts);
            Assert.True(UnityHost.RunUntil(() => comp == null, 5));
            save2.SetActive(true);
            Assert.True(UnityHost.RunUntil(() => save2 == null, 5));

            // The second save continues the numbering: the new post becomes post 4, saved with its
            // object path beginning with a slash.
            Assert.Equal(4, SaveSystem.LoadGeneral().postedPosts);
            Assert.Equal("/Table/PostP30/PostComp01_30", SaveSystem.LoadPost(4).psGoPath);
            // post_3.fun is byte for byte the same, so the second save did not write already saved
            // posts again.
            Assert.Equal(post3, File.ReadAllBytes(Saves + "post_3.fun"));
            Assert.Equal("/Posts/StartPost03/PostComp00_03", SaveSystem.LoadPost(3).psGoPath);
            Assert.False(File.Exists(Saves + "post_5.fun"));

            // The posts without comments come back with their empty threads.
            PauseToMainMenu(g);
            g = LoadFromMenu();
            Assert.Equal("Extra post five, no comments", g.panelPosts.transform.Find("ppost01_30/TextOnly").GetComponent<TextMeshProUGUI>().text);
            // Both posts without comments come back with a thread panel of two children.
            Assert.Equal(2, g.panelPostComm.transform.Find("cpost01_30").childCount);
            Assert.Equal(2, g.panelPostComm.transform.Find("cpost01_31").childCount);
            Assert.Empty(errors);
        }
    }
}
