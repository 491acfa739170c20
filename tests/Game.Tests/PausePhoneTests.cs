/*
 * Exercises the pause menu, the trip back to the main menu and the phone by driving a running game
 * through UnityHost key presses, axes and frame steps. Each test builds a scene with NewGame, or
 * loads the main menu and starts from it, then compares the scene's objects and the game's static
 * flags after each input. Most tests first share the opening's third post, because the phone is
 * open on it at the start and blocks pausing. The constructor records every Unity log message so
 * that a test can check for a refusal that is only logged.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Pause, the pause menu and back to the main menu; the phone.</summary>
    public class PausePhoneTests : GameTest
    {
        /// <summary>
        /// Every message Unity logs while this test instance exists, filled by the handler added in
        /// the constructor; the first test looks in it for the refused-pause message.
        /// </summary>
        private readonly List<string> logs = new List<string>();

        public PausePhoneTests()
        {
            Application.logMessageReceived += (msg, stack, type) => logs.Add(msg);
        }

        /// <summary>
        /// Finds a button under the pause menu panel by a slash-separated child path such as
        /// "MainButtons/Button_Controls"; a wrong path makes Find return null and the GetComponent
        /// call throws.
        /// </summary>
        private static Button PauseButton(Scenes.GameScene g, string path)
        {
            return g.pauseMenuPanel.transform.Find(path).GetComponent<Button>();
        }

        /// <summary>
        /// Same lookup as PauseButton, rooted at the phone's scroll panel instead.
        /// </summary>
        private static Button PhoneButton(Scenes.GameScene g, string path)
        {
            return g.panelScroll.transform.Find(path).GetComponent<Button>();
        }

        /// <summary>
        /// Reports whether the phone's blur is on by reading the DepthOfField override of the
        /// PostProcessPhone volume; TryGet leaves dof null when the profile has no such override,
        /// and the next line then throws.
        /// </summary>
        private static bool BlurOn(Scenes.GameScene g)
        {
            g.gameSystem.transform.Find("PostProcessPhone").GetComponent<Volume>().profile.TryGet(out DepthOfField dof);
            return dof.active;
        }

        /// <summary>Shares the opening's third post, the one the player has to post, and waits for the feed.</summary>
        private static void ShareOpeningPost(Scenes.GameScene g)
        {
            // Pressing share both publishes the post and leaves the composer; the wait ends only
            // when posting has finished and the feed panel is showing, with a 10 second limit.
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => !Player.Posting && g.panelPostFeed.activeSelf, 10), "the third post was not shared");
        }

        /// <summary>
        /// Checks every side of the paused state together: the controller flag, a time scale of 0
        /// against 1, the menu panel, paused audio, interaction, both look components, movement,
        /// footsteps, the UI cursor image and the cursor lock. Passing false checks the full
        /// running state.
        /// </summary>
        private static void AssertPaused(Scenes.GameScene g, bool paused)
        {
            Assert.Equal(paused, g.gameController.gameIsPaused);
            Assert.Equal(paused ? 0f : 1f, Time.timeScale);
            Assert.Equal(paused, g.pauseMenuPanel.activeSelf);
            Assert.Equal(paused, AudioListener.pause);
            Assert.Equal(!paused, Player.canInterract);
            Assert.Equal(!paused, g.lookX.enabled);
            Assert.Equal(!paused, g.lookY.enabled);
            Assert.Equal(!paused, g.playerScript.move);
            Assert.Equal(!paused, g.player.GetComponent<Footsteps>().enabled);
            Assert.Equal(paused, g.cursorUI.img.enabled);
            Assert.Equal(paused ? CursorLockMode.None : CursorLockMode.Locked, Cursor.lockState);
        }

        [Fact]
        public void EscapePausesAndResumesWithTheMenuAndItsControlsPage()
        {
            Scenes.GameScene g = NewGame();
            // At the start the phone is open on the opening post, so Escape must not pause, and
            // the refusal is seen only in the log.
            UnityHost.Press(KeyCode.Escape);
            UnityHost.Step();
            Assert.False(g.gameController.gameIsPaused);
            Assert.Contains("You cannot pause while phone is open", logs);

            ShareOpeningPost(g);
            // After sharing, the phone is still open, so this Tab closes it and leaves the game
            // running.
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.False(GameController.phoneOpen);
            AssertPaused(g, false);

            UnityHost.Press(KeyCode.Escape);
            AssertPaused(g, true);
            // Nothing that runs on scaled time moves while paused.
            Vector3 at = g.player.transform.position;
            // With time scale at 0, half a second of forward input must leave the position exactly
            // equal, not merely close.
            UnityHost.SetAxis("Vertical", 1);
            UnityHost.RunSeconds(0.5f);
            UnityHost.SetAxis("Vertical", 0);
            Assert.Equal(at, g.player.transform.position);
            // Tab does not open the phone while paused.
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.False(g.phone.activeSelf);

            // The pause menu holds two sibling pages; Controls and Back swap which of them is
            // active.
            GameObject mainButtons = g.pauseMenuPanel.transform.Find("MainButtons").gameObject;
            GameObject ctrlPage = g.pauseMenuPanel.transform.Find("CtrlPage").gameObject;
            PauseButton(g, "MainButtons/Button_Controls").onClick.Invoke();
            Assert.True(ctrlPage.activeSelf);
            Assert.False(mainButtons.activeSelf);
            PauseButton(g, "CtrlPage/Button_Back").onClick.Invoke();
            Assert.False(ctrlPage.activeSelf);
            Assert.True(mainButtons.activeSelf);

            // Closing the menu on the controls page puts it back on the main buttons.
            PauseButton(g, "MainButtons/Button_Controls").onClick.Invoke();
            UnityHost.Step();
            // Escape with the controls page showing resumes the game, and the menu must come back
            // on its main buttons the next time it opens.
            UnityHost.Press(KeyCode.Escape);
            UnityHost.Step();
            AssertPaused(g, false);
            Assert.True(mainButtons.activeSelf);
            Assert.False(ctrlPage.activeSelf);

            UnityHost.Press(KeyCode.Escape);
            UnityHost.Step();
            AssertPaused(g, true);
            PauseButton(g, "MainButtons/Button_Continue").onClick.Invoke();
            UnityHost.Step();
            AssertPaused(g, false);
            // Continue plays the menu button sound while it resumes.
            Assert.True(g.menuButtonSound.isPlaying);

            // Reuses the position taken before pausing: walking forward again must raise z, which
            // shows movement came back with the time scale.
            UnityHost.SetAxis("Vertical", 1);
            UnityHost.RunSeconds(0.5f);
            Assert.True(g.player.transform.position.z > at.z);
            Assert.Empty(errors);
        }

        [Fact]
        public void MainMenuFromThePauseMenuLoadsSceneZeroAndTheNextGameWithSound()
        {
            Scenes.GameScene g = NewGame();
            ShareOpeningPost(g);
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            // Escape pauses here; the test only checks the audio pause, which must be undone once
            // the main menu scene loads.
            UnityHost.Press(KeyCode.Escape);
            Assert.True(AudioListener.pause);

            // Main Menu first shows the black screen; half a second later the game scene is still
            // loaded, so the scene change is delayed rather than done on the click.
            PauseButton(g, "MainButtons/Button_MainMenu").onClick.Invoke();
            Assert.True(g.blackScreen.gameObject.activeSelf);
            UnityHost.RunSeconds(0.5f);
            Assert.Equal(Scenes.TheGameName, UnityHost.sceneName);
            Assert.True(UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.MainMenuName, 2), "the main menu did not load");
            UnityHost.Step();
            // Loading the menu must undo the pause: audio no longer paused and time scale back to
            // 1.
            Assert.False(AudioListener.pause);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Scenes.Menu.pageMain.activeSelf);
            UnityHost.RunSeconds(1.5f);
            // After 1.5 more seconds the menu's music must be playing, which needs unpaused audio.
            Assert.True(Scenes.Menu.nixPlaying.isPlaying);

            // The next game starts from this menu with its sound on.
            StartFromMenu();
            Assert.False(AudioListener.pause);
            Assert.Empty(errors);
        }

        [Fact]
        public void EndScreenClosesAndGoesBackToTheMainMenu()
        {
            // Filled by the setup callback, which runs inside NewGame before the test body goes
            // on, so both are set by the time they are used.
            BackToMainMenu back = null;
            GameObject endScreen = null;
            Scenes.GameScene g = NewGame(s =>
            {
                // Builds a black end screen and a BackToMainMenu component on the canvas, and
                // fills the component's sound, black screen and end screen fields by name through
                // Set.
                endScreen = Scenes.UIChild(s.canvas, "Panel_TheEnd");
                Scenes.AddImage(endScreen, Color.black);
                endScreen.SetActive(false);
                back = Scenes.UIChild(s.canvas, "BackToMainMenu").AddComponent<BackToMainMenu>();
                Set(back, "buttonSound", s.menuButtonSound);
                Set(back, "blackScreen", s.blackScreen);
                Set(back, "theEndScreen", endScreen);
            });

            endScreen.SetActive(true);
            // The close button only hides the end screen and leaves the scene loaded.
            back.CloseThis_Button();
            Assert.False(endScreen.activeSelf);

            // The main menu button shows the black screen and plays the button sound at once, then
            // the main menu loads within two seconds.
            back.GoMainMenu_Button();
            Assert.True(g.blackScreen.gameObject.activeSelf);
            Assert.True(g.menuButtonSound.isPlaying);
            Assert.True(UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.MainMenuName, 2), "the main menu did not load");
            UnityHost.Step();
            Assert.True(Scenes.Menu.pageMain.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void TabOpensNavigatesAndClosesThePhoneWithTheOpeningPosts()
        {
            Scenes.GameScene g = NewGame();
            ShareOpeningPost(g);
            AudioSource pocket = g.pocketSound.GetComponent<AudioSource>();

            // The phone is still open after sharing, so the first Tab closes it: no blur, the
            // camera icon and the small phone show, the pocket sound plays and the player can
            // interact again.
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.False(g.phone.activeSelf);
            Assert.False(GameController.phoneOpen);
            Assert.False(BlurOn(g));
            Assert.True(g.iconCamera.activeSelf);
            Assert.True(g.smallPhone.activeSelf);
            Assert.True(pocket.isPlaying);
            Assert.True(Player.canInterract);

            // The second Tab comes a second later and opens the phone: blur on, the icon and small
            // phone hidden, interaction and looking off, and the feed showing rather than the
            // composer.
            UnityHost.RunSeconds(1);
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.True(g.phone.activeSelf);
            Assert.True(GameController.phoneOpen);
            Assert.True(BlurOn(g));
            Assert.False(g.iconCamera.activeSelf);
            Assert.False(g.smallPhone.activeSelf);
            Assert.True(pocket.isPlaying);
            Assert.False(Player.canInterract);
            Assert.False(g.lookX.enabled);
            Assert.True(g.panelPostFeed.activeSelf);
            Assert.False(g.panelPostComp.activeSelf);

            // A feed card's "view comments" opens its thread with the back button.
            PostMain card = g.panelPosts.transform.Find("ppost00_01").GetComponent<PostMain>();
            card.OpenComments();
            GameObject thread = g.panelPostComm.transform.Find("cpost00_01").gameObject;
            GameObject backButton = g.panelScroll.transform.Find("BottomNavBar/Button_Back").gameObject;
            Assert.True(thread.activeSelf);
            Assert.True(g.panelPostComm.activeSelf);
            Assert.False(g.panelPostFeed.activeSelf);
            Assert.True(backButton.activeSelf);
            Assert.Same(thread.GetComponent<RectTransform>(), g.phoneScript.nowViewCont);
            UnityHost.RunSeconds(0.5f);

            // Back hides the thread and its panel, shows the feed again, hides itself, and points
            // nowViewCont back at the feed.
            PhoneButton(g, "BottomNavBar/Button_Back").onClick.Invoke();
            Assert.False(thread.activeSelf);
            Assert.False(g.panelPostComm.activeSelf);
            Assert.True(g.panelPostFeed.activeSelf);
            Assert.False(backButton.activeSelf);
            Assert.Same(g.panelPosts.GetComponent<RectTransform>(), g.phoneScript.nowViewCont);

            // Scrolled down the feed, the top button shows and brings it back to the top.
            GameObject topButton = g.panelScroll.transform.Find("BottomNavBar/Button_Top").gameObject;
            // Setting the feed 350 units up stands in for scrolling; one frame later the top
            // button must show.
            g.panelPosts.transform.localPosition = new Vector3(0, 350, 0);
            UnityHost.Step();
            Assert.True(topButton.activeSelf);
            topButton.GetComponent<Button>().onClick.Invoke();
            // The scroll back is animated over several frames; the wait needs y to reach exactly 0
            // within two seconds, and the button hides on the frame after.
            Assert.True(UnityHost.RunUntil(() => g.panelPosts.transform.localPosition.y == 0, 2), "the feed did not scroll to the top");
            UnityHost.Step();
            Assert.False(topButton.activeSelf);

            // The phone's close button undoes everything the second Tab set: phone hidden, blur
            // off, small phone back, and interaction and looking on again.
            g.phoneCloseButton.onClick.Invoke();
            UnityHost.Step();
            Assert.False(g.phone.activeSelf);
            Assert.False(GameController.phoneOpen);
            Assert.False(BlurOn(g));
            Assert.True(g.smallPhone.activeSelf);
            Assert.True(Player.canInterract);
            Assert.True(g.lookX.enabled);
            Assert.Empty(errors);
        }

        [Fact]
        public void TabDoesNotCloseThePhoneWhileThePostIsBeingTyped()
        {
            // Goes through the real main menu rather than NewGame, so the opening sequence runs
            // until the phone types the third post; the limits of 3.5, 20 and 60 seconds cover the
            // menu, the scene load and that sequence.
            Scenes.Register();
            UnityHost.LoadScene(Scenes.MainMenuIndex);
            UnityHost.RunSeconds(3.5f);
            Scenes.Menu.startButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.TheGameName, 20));
            Scenes.GameScene g = Scenes.Game;
            Assert.True(UnityHost.RunUntil(() => g.phone.activeSelf && g.dialogCtrl.typing, 60), "the third post was not typed");

            // While the composer is still typing, Tab must leave the phone open.
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.True(g.phone.activeSelf);
            Assert.True(GameController.phoneOpen);

            // Once typed, Tab closes it, and opens it again on the unfinished post.
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 20));
            // Once typing ends, one Tab closes the phone and the next reopens it on the composer,
            // with the typed post still there and Player.Posting still true because the post was
            // never shared.
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.False(g.phone.activeSelf);
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.True(g.panelPostComp.activeSelf);
            Assert.False(g.panelPostFeed.activeSelf);
            Assert.Equal("Opening post three", g.composerText01.text);
            Assert.True(Player.Posting);
            Assert.Empty(errors);
        }
    }
}
