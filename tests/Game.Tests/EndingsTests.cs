/*
 * Plays both endings from start to finish on the full game scene, and also the demo's end of the
 * road. BuildEnding is passed to NewGame as its extend hook, so the ending objects, the black
 * bars, the end panel with its diary and "The End" screen, and the last post's buttons are built
 * and wired before anything wakes. Play shares the opening post, sets the tallies, activates
 * EndScene and runs frames until the player is parented to the chosen ending. DiaryToMainMenu then
 * takes either path from the diary to the main menu, and the fields keep the built objects for the
 * asserts.
 */
using System.Collections.Generic;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Both endings from EndScene to the main menu, and the demo's end of the road.</summary>
    public class EndingsTests : GameTest
    {
        /// <summary>
        /// Filled by BuildEnding during NewGame, then read by Play and the tests; xUnit makes a new
        /// instance for each test, so every test sees its own build.
        /// </summary>
        private GameObject endScene, posEnd, negEnd, nix, splash, bars, endPost, mainPost, diary;
        private GameObject[] comments = new GameObject[2];
        private TextMeshProUGUI diaryText;
        private Button shareEnd, menuButton;

        private static GameObject At(GameObject parent, string name, float x, float y, float z)
        {
            GameObject go = Scenes.Child(parent, name);
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// Builds waypoints from (y, z) pairs at one shared x, named name0, name1 and so on. For
        /// example, Path(root, "PWp", 0, 1, 7, 1, 13) makes PWp0 at (0, 1, 7) and PWp1 at (0, 1,
        /// 13); an odd trailing value is dropped by the integer division.
        /// </summary>
        private static Transform[] Path(GameObject root, string name, float x, params float[] yzPairs)
        {
            Transform[] wp = new Transform[yzPairs.Length / 2];
            for (int i = 0; i < wp.Length; i++) wp[i] = At(root, name + i, x, yzPairs[2 * i], yzPairs[2 * i + 1]).transform;
            return wp;
        }

        private static AudioSource Sound(GameObject parent, string name) => Scenes.Source(parent, name, Scenes.Clip(name, 1f), 0.5f);

        /// <summary>Wires serialized fields: name, value, ..</summary>
        private static void Wire(object target, params object[] fields)
        {
            // Walks the arguments two at a time as a field name and its value; each name must be a
            // string, and an odd count indexes past the end on its last name.
            for (int i = 0; i < fields.Length; i += 2) Set(target, (string)fields[i], fields[i + 1]);
        }

        private static GameObject UI(GameObject parent, string name) => Scenes.UIChild(parent, name, 100, 40);

        /// <summary>Ending (EndScene, the endings ahead, Nix, the last post); Canvas/BlackBars, Panel_End.</summary>
        private void BuildEnding(Scenes.GameScene g)
        {
            // The player starts at z -2.9, behind both ending objects at z 6, so each ending's
            // walk starts from a known spot.
            g.player.transform.position = new Vector3(0, 1, -2.9f);
            GameObject root = Scenes.Root(g.roots, "Ending", false);
            endScene = Scenes.Child(root, "EndScene");
            posEnd = At(root, "PositiveEnd", 0, 1, 6);
            negEnd = At(root, "NegativeEnd", 4, 1, 6);
            posEnd.AddComponent<MeshRenderer>();
            negEnd.AddComponent<MeshRenderer>();
            // Its animator starts switched off; the negative test waits for it to be enabled as
            // the sign that the fall has begun.
            negEnd.AddComponent<Animator>().enabled = false;
            nix = At(root, "Nakki", 0, 0, 20);
            // Nix's body sits under the Nakki root. PositiveEnd gets the body's animator and
            // transform, and the positive test expects the root to be hidden by the time the
            // splash shows.
            GameObject nixBody = At(nix, "Nix", 0, 1, 20);
            splash = Scenes.Child(root, "Splash");
            splash.SetActive(false);
            AudioSource violin = Sound(root, "Violin"), splashSound = Sound(root, "SplashSound");
            GameObject lastPost = Scenes.Child(root, "LastPost");
            PostComposite endComp = Scenes.Child(lastPost, "PostComp02_end").AddComponent<PostComposite>();
            endComp.post = Scenes.MakePost("post02_end", true);
            lastPost.SetActive(false);

            bars = UI(g.canvas, "BlackBars");
            BlackBars bb = bars.AddComponent<BlackBars>();
            // BlackBars gets its top and bottom bars, the pointer and the phone icon; Play checks
            // that the pointer is hidden once EndScene starts.
            Wire(bb, "_rt1", UI(bars, "Top").GetComponent<RectTransform>(), "_rt2", UI(bars, "Bottom").GetComponent<RectTransform>(),
                "goPointer", g.pointer, "goPhoneIcon", g.smallPhone);
            bars.SetActive(false);

            GameObject panel = UI(g.canvas, "Panel_End");
            endPost = UI(panel, "EndScenePost");
            diary = UI(panel, "Diary");
            Scenes.AddImage(diary, Color.white);
            diaryText = Scenes.AddText(UI(UI(diary, "Book"), "Text"), "");
            GameObject theEnd = UI(panel, "TheEnd");
            Scenes.AddImage(theEnd, Color.black);
            UI(theEnd, "Close");
            Scenes.AddText(UI(theEnd, "Title"), "The End");
            Scenes.AddText(UI(theEnd, "Thanks"), "");
            menuButton = Scenes.AddButton(UI(theEnd, "Button_MainMenu"));
            BackToMainMenu back = menuButton.gameObject.AddComponent<BackToMainMenu>();
            Wire(back, "buttonSound", g.menuButtonSound, "blackScreen", g.blackScreen, "theEndScreen", theEnd);
            menuButton.onClick.AddListener(back.GoMainMenu_Button);

            shareEnd = Scenes.AddButton(UI(g.panelPostComp, "Button_ShareEnd"));
            shareEnd.gameObject.SetActive(false);
            // One main post and two comments are instanced from the game's prefabs under
            // EndScenePost; the positive test waits for the second comment to show and reads the
            // first one's text and like state.
            mainPost = Object.Instantiate(g.postPrefab);
            mainPost.transform.SetParent(endPost.transform);
            for (int i = 0; i < 2; i++)
            {
                comments[i] = Object.Instantiate(g.commentPrefab);
                comments[i].transform.SetParent(endPost.transform);
            }
            EndScenePost esp = endPost.AddComponent<EndScenePost>();
            // EndScenePost holds both the normal and the end share buttons, along with cancel and
            // close; with the last post up, the positive test expects only the end share button to
            // show.
            Wire(esp, "goShareButNormal", g.shareButton.gameObject, "goShareButEnd", shareEnd.gameObject, "goCancelBut", g.cancelButton.gameObject,
                "goCloseBut", g.phoneCloseButton.gameObject, "postComposite", endComp, "goMainPost", mainPost,
                "listComments", new List<GameObject>(comments), "asMessageSound", Sound(endPost, "Message"));
            shareEnd.onClick.AddListener(esp.SendLastPostButton);
            endPost.SetActive(false);

            Wire(diary.AddComponent<DiaryWritingTheEnd>(), "tmpField", diaryText, "asWrite", Sound(diary, "Write"),
                "acWrite", Scenes.Clips("write", 2, 0.1f), "goButtonToMainMenu", menuButton.gameObject, "goTheEndScreen", theEnd);
            // The audio manager must have Ambience/Lake, Ambience/Wind and FootstepsCutscenes
            // children; if one is missing, Find returns null and GetComponent throws.
            Transform am = g.audioManager.transform;
            Wire(diary.AddComponent<OpenDiary>(), "blackScreen", g.blackScreen.gameObject, "blackBars", bars, "asViolin", violin,
                "asLake", am.Find("Ambience/Lake").GetComponent<AudioSource>(), "asWind", am.Find("Ambience/Wind").GetComponent<AudioSource>(),
                "asOpenBook", Sound(diary, "OpenBook"), "asSplash", splashSound);
            diary.SetActive(false);
            panel.SetActive(false);

            // LookFocus is at eye height, 1.7, above Nix's root at z 20.
            Wire(endScene.AddComponent<EndScene>(), "goPositiveEnd", posEnd, "goNegativeEnd", negEnd, "goLookFocus", At(root, "LookFocus", 0, 1.7f, 20),
                "goNakki", nix, "goPunch", Scenes.Child(root, "Punch"), "blackBars", bb, "plotSteps", g.plotSteps, "asViolin", violin,
                "footSteps", am.Find("FootstepsCutscenes").GetComponent<FootstepsCutscenes>());
            // The player's positive path ends at PWp1, z 13, which the positive test checks with z
            // above 12.99; Nix's path runs through (0, 3, 21), (0, 4, 23) and (0, 0, 26).
            Wire(posEnd.AddComponent<PositiveEnd>(), "goSplash", splash, "asSplash", splashSound, "asPunch", Sound(root, "Punch"),
                "blackBars", bb, "wp", Path(root, "PWp", 0, 1, 7, 1, 13), "wpNix", Path(root, "NixWp", 0, 3, 21, 4, 23, 0, 26),
                "diaryPanel", diary, "blackScreen", g.blackScreen.gameObject, "animNix", nixBody.AddComponent<Animator>(),
                "transNix", nixBody.transform, "goEndScenePost", endPost);
            // The negative path at x 4 ends at NWp2, z 9, which the negative test checks with z
            // above 8.99; LookDown sits below eye height at (4, 0, 12).
            Wire(negEnd.AddComponent<NegativeEnd>(), "tLook2", At(root, "LookDown", 4, 0, 12).transform,
                "wp", Path(root, "NWp", 4, 1, 7, 1, 8, 1, 9), "diaryPanel", diary, "audioCtrl", g.audioCtrl);
        }

        /// <summary>Shares the opening post, sets the tally posts leave (a tie is negative), activates EndScene, walks.</summary>
        private Scenes.GameScene Play(bool positive)
        {
            Scenes.GameScene g = NewGame(BuildEnding);
            // None of the ending's objects may be active before EndScene starts.
            Assert.False(endScene.activeSelf || posEnd.activeSelf || negEnd.activeSelf || nix.activeSelf);
            g.shareButton.onClick.Invoke();
            // The share is finished only when the third opening post reports posted and
            // Player.Posting has cleared.
            Assert.True(UnityHost.RunUntil(() => g.startPost03.posted && !Player.Posting, 10));
            g.phoneCloseButton.onClick.Invoke();
            // Positive 2 against negative 1 picks the positive ending; 1 against 1 is the tie that
            // goes negative.
            g.dialogCtrl.posPosts = positive ? 2 : 1;
            g.dialogCtrl.negPosts = 1;

            endScene.SetActive(true);
            // One frame after activation, EndScene must have blocked pausing, set its plot step,
            // shown the bars and Nix, and taken away the pointer and the mouse look.
            UnityHost.Step();
            Assert.True(g.gameController.noPause && g.plotSteps.endScene && bars.activeSelf && nix.activeSelf);
            Assert.False(g.pointer.activeSelf || g.lookX.enabled);
            Transform goal = (positive ? posEnd : negEnd).transform;
            // Arrival at an ending shows as the player being parented to that ending's object.
            Assert.True(UnityHost.RunUntil(() => g.player.transform.parent == goal, 15));
            return g;
        }

        /// <summary>From the diary's opening to "The End", its button and the main menu.</summary>
        private void DiaryToMainMenu(Scenes.GameScene g, string end)
        {
            // The diary counts as open once it is active in the hierarchy and its image is
            // enabled.
            Assert.True(UnityHost.RunUntil(() => diary.activeInHierarchy && diary.GetComponent<Image>().enabled, 15));
            Assert.True(UnityHost.RunUntil(() => menuButton.gameObject.activeInHierarchy, 30));
            // The two paragraphs are named after the ending and joined by a TextMeshPro <br> tag;
            // Contains allows other text around them.
            Assert.Contains(end + " ending, first paragraph.<br>" + end + " ending, second paragraph.", diaryText.text);
            menuButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.MainMenuName, 3));
        }

        [Fact]
        public void PositiveEndingPostsTheLastPostOpensTheDiaryAndGoesBackToTheMenu()
        {
            Scenes.GameScene g = Play(true);
            Assert.True(UnityHost.RunUntil(() => splash.activeSelf && !nix.activeSelf, 15));
            // Reaching the last positive waypoint, z 13, within a hundredth.
            Assert.True(g.player.transform.position.z > 12.99f);

            Assert.True(UnityHost.RunUntil(() => shareEnd.gameObject.activeSelf && !g.dialogCtrl.typing && g.phone.activeSelf, 15));
            Assert.Equal("The last post of the game", g.composerText01.text);
            Assert.False(g.shareButton.gameObject.activeSelf || g.cancelButton.gameObject.activeSelf || g.phoneCloseButton.gameObject.activeSelf);
            shareEnd.onClick.Invoke();
            Assert.False(g.phone.activeSelf);
            Assert.True(mainPost.activeSelf);
            // Sharing the last post adds one positive post, so the 2 set in Play becomes 3.
            Assert.Equal(3, g.dialogCtrl.posPosts);

            Assert.True(UnityHost.RunUntil(() => comments[1].activeSelf, 10));
            UnityHost.RunSeconds(3);
            // The likes count is read three seconds after the last comment shows.
            Assert.Equal("100", mainPost.GetComponent<PostMain>().tmpLikesPost.text);
            Transform c = comments[0].transform.Find("Content");
            Assert.Equal("First comment on the last post", c.Find("Text").GetComponent<TextMeshProUGUI>().text);
            Assert.True(c.Find("Likes").GetComponent<LikeButton>().liked);
            DiaryToMainMenu(g, "Positive");
            Assert.Empty(errors);
        }

        [Fact]
        public void NegativeEndingOnATieFallsOpensTheDiaryAndGoesBackToTheMenu()
        {
            Scenes.GameScene g = Play(false);
            Assert.True(UnityHost.RunUntil(() => negEnd.GetComponent<Animator>().enabled, 15));
            Assert.True(g.player.transform.position.z > 8.99f);
            Assert.Equal(1, Player.ground);
            DiaryToMainMenu(g, "Negative");
            // On the negative path, neither the bars nor the end post are active once the main
            // menu is up.
            Assert.False(bars.activeSelf || endPost.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void ANewGameAfterAnEndingPlaysItsNotificationSound()
        {
            // Goes straight from an ending to a new game with no Restart in between, so statics
            // changed during the ending carry over, as in one run of the program; the 3.5 seconds
            // match NewGame's wait on the menu before Start.
            DiaryToMainMenu(Play(false), "Negative");
            UnityHost.RunSeconds(3.5f);
            Scenes.ClickStart();
            Assert.True(UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.TheGameName, 20));
            Scenes.GameScene g = Scenes.Game;
            Assert.True(UnityHost.RunUntil(() => g.notificationSound.isPlaying, 60), "no notification sound");
            Assert.Empty(errors);
        }

        [Fact]
        public void DemoKeepsItsPostsAndTheEndOfTheRoadTakesThePlayerBackToTheStart()
        {
            GameObject kept = null, hidden = null;
            PostComposite demoComp = null;
            Trigger end = null;
            Scenes.GameScene g = NewGame(s =>
            {
                // The demo object is switched on inside the hook, before the scene's objects wake.
                s.demo.SetActive(true);
                kept = Scenes.Child(s.posts, "DemoPost");
                demoComp = Scenes.Child(kept, "PostComp01_02").AddComponent<PostComposite>();
                demoComp.post = Scenes.MakePost("post01_02");
                hidden = Scenes.Child(s.posts, "FullGamePost");
                GameObject go = At(s.demo, "DemoEnd", 0, 1, 6);
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                // The end of the road is a 4 by 2 by 1 trigger box at z 6, straight in the path of
                // a player walking ahead.
                box.size = new Vector3(4, 2, 1);
                end = go.AddComponent<Trigger>();
                // Each opening post's holder is the parent of its component; these holders and the
                // kept post make up the keep-active list.
                GameObject Up(Component c) => c.transform.parent.gameObject;
                Wire(go.AddComponent<DemoEnd>(), "blackScreen", s.blackScreen, "postComposite", demoComp, "_goPostsGrps", new[] { s.posts },
                    "_goKeepActive", new[] { Up(s.startPost01), Up(s.startPost02), Up(s.startPost03), kept }, "_goRandomClose", new GameObject[0]);
            });
            // Once the demo check has run, the kept post is still active and the full-game post,
            // which is not on the list, is hidden.
            Assert.True(g.checkIfDemo.done && kept.activeSelf && !hidden.activeSelf);
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => g.startPost03.posted && !Player.Posting, 10));
            g.phoneCloseButton.onClick.Invoke();

            UnityHost.SetAxis("Vertical", 1);
            // The player walks ahead until inside the trigger, then stops.
            Assert.True(UnityHost.RunUntil(() => end.triggerActive, 5));
            UnityHost.SetAxis("Vertical", 0);
            UnityHost.Step();
            Assert.True(g.blackScreen.gameObject.activeSelf);
            // Behind the black screen, the player is put back at (0, 2, 0).
            Assert.True(UnityHost.RunUntil(() => g.player.transform.position == new Vector3(0, 2, 0), 2));
            // The phone then opens on the demo's own post composite, and once typing ends, the
            // trigger and the black screen are both cleared.
            Assert.True(UnityHost.RunUntil(() => Player.currentPostComp == demoComp && !g.dialogCtrl.typing && g.phone.activeSelf, 5));
            Assert.False(end.triggerActive || g.blackScreen.gameObject.activeSelf);
            Assert.Equal("Extra post two, text only", g.composerText01.text);
            Assert.Empty(errors);
        }
    }
}
