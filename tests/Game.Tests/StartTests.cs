/*
 * Checks the main menu and starting a new game. OpenMenu registers the scenes, loads the menu,
 * waits 3.5 s and returns the menu's references. The load-button test resets the host between two
 * menu loads so that a player save file written in between is seen; the new-game test checks that
 * an old save and a pending load are cleared before the opening runs.
 */
using System.IO;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The main menu, and a new game through the opening.</summary>
    public class StartTests : GameTest
    {
        private static Scenes.MenuScene OpenMenu()
        {
            Scenes.Register();
            UnityHost.LoadScene(Scenes.MainMenuIndex);
            UnityHost.RunSeconds(3.5f);
            return Scenes.Menu;
        }

        [Fact]
        public void MainMenuLoadButtonsFollowTheSaveAndPagesOpenAndClose()
        {
            Scenes.MenuScene menu = OpenMenu();
            // No saves folder yet, so the load button is not interactable and its first child is
            // hidden.
            Assert.False(menu.loadButton.interactable);
            Assert.False(menu.loadButton.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(menu.nixPlaying.isPlaying);

            UnityHost.Reset();
            Directory.CreateDirectory(dataPath + SaveLoadObjs.savesFolder);
            // Only the player file's existence matters to the menu here; it is written empty.
            File.WriteAllText(dataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.playerFile, "");
            menu = OpenMenu();
            Assert.True(menu.loadButton.interactable);
            Assert.True(menu.loadButton.transform.GetChild(0).gameObject.activeSelf);

            // Start shows the are-you-sure page in place of the main page, and its back button
            // brings the main page back.
            menu.startButton.onClick.Invoke();
            Assert.True(menu.pageAreYouSure.activeSelf);
            Assert.False(menu.pageMain.activeSelf);
            menu.aysBackButton.onClick.Invoke();
            Assert.True(menu.pageMain.activeSelf);

            menu.controlsButton.onClick.Invoke();
            Assert.True(menu.pageControls.activeSelf);
            menu.controlsBackButton.onClick.Invoke();
            Assert.False(menu.pageControls.activeSelf);
            menu.creditsButton.onClick.Invoke();
            Assert.True(menu.pageCredits.activeSelf);
            menu.creditsBackButton.onClick.Invoke();
            Assert.True(menu.pageMain.activeSelf);

            // Quit sets quitRequested within 2 s and the scene stays the main menu.
            menu.quitButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => UnityHost.quitRequested, 2));
            Assert.Equal(Scenes.MainMenuName, UnityHost.sceneName);
            Assert.Empty(errors);
        }

        [Fact]
        public void NewGameDeletesTheOldSaveAndRunsTheOpening()
        {
            // An old player file and LoadGame set to true: starting a new game must clear both.
            Directory.CreateDirectory(dataPath + SaveLoadObjs.savesFolder);
            File.WriteAllText(dataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.playerFile, "old");
            LoadOrNewGame.LoadGame = true;

            Scenes.GameScene game = NewGame();

            // The saves folder is kept but the old player file is deleted.
            Assert.False(LoadOrNewGame.LoadGame);
            Assert.True(Directory.Exists(dataPath + SaveLoadObjs.savesFolder));
            Assert.False(File.Exists(dataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.playerFile));
            Transform feed = game.panelPosts.transform;
            Assert.NotNull(feed.Find("ppost00_01"));
            Assert.NotNull(feed.Find("ppost00_02"));
            Assert.NotNull(game.panelPostComm.transform.Find("cpost00_01"));
            Assert.NotNull(game.panelPostComm.transform.Find("cpost00_02"));
            // The first two opening posts are shared and pending in postedPosts, while the third
            // waits in the open composer.
            Assert.Equal(2, game.saveLoadObjs.postedPosts.Count);
            Assert.True(GameController.phoneOpen);
            Assert.Equal("Opening post three", game.composerText01.text);
            Assert.False(game.gameController.noPause);
            Assert.Equal("Player One", game.panelPostComp.transform.Find("Content/User").GetComponent<TextMeshProUGUI>().text);
            Assert.Empty(errors);
        }
    }
}
