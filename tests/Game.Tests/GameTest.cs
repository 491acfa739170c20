using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts as a fresh run of the game: the engine reset, the scripts' statics back to
    /// their first values, and an empty temporary persistentDataPath.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private static readonly Dictionary<FieldInfo, object> firstStatics = typeof(GameController).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));

        protected readonly string dataPath;
        protected readonly List<string> errors = new List<string>();

        protected GameTest()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Restart();
        }

        /// <summary>
        /// A new run of the program on the same persistentDataPath, as when the player quits and
        /// starts the game again: the engine reset and the statics back to their first values.
        /// </summary>
        protected void Restart()
        {
            UnityHost.Reset();
            UnityHost.logToConsole = false;
            foreach (var f in firstStatics) f.Key.SetValue(null, f.Value);
            UnityHost.persistentDataPath = dataPath;
            Application.logMessageReceived += (msg, stack, type) =>
            {
                if (type == LogType.Exception || type == LogType.Error) errors.Add(msg + "\n" + stack);
            };
        }

        public void Dispose()
        {
            UnityHost.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }

        /// <summary>
        /// Starts the game as a player does: the main menu, "Start" (and "New game" when a save
        /// exists), the scene load and the opening, until it hands the game to the player.
        /// extend adds a test's objects to TheGame before its objects wake.
        /// </summary>
        protected static Scenes.GameScene NewGame(Action<Scenes.GameScene> extend = null)
        {
            UnityHost.RegisterScene(Scenes.MainMenuIndex, Scenes.MainMenuName, Scenes.BuildMainMenu);
            UnityHost.RegisterScene(Scenes.TheGameIndex, Scenes.TheGameName, () => Scenes.BuildTheGame(extend));
            UnityHost.LoadScene(Scenes.MainMenuIndex);
            UnityHost.RunSeconds(3.5f);
            return StartFromMenu();
        }

        /// <summary>"Start" on the main menu that is up, the scene load and the opening, until it hands the game over.</summary>
        protected static Scenes.GameScene StartFromMenu()
        {
            Scenes.ClickStart();
            Assert.True(UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.TheGameName, 20), "TheGame did not load");
            Scenes.GameScene game = Scenes.Game;
            Assert.True(UnityHost.RunUntil(() => game.OpeningHandedOver, 60), "the opening did not finish");
            return game;
        }

        /// <summary>"Load" on the main menu that is up, the scene load, until the load has finished.</summary>
        protected static Scenes.GameScene LoadFromMenu()
        {
            Scenes.Menu.loadButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.TheGameName, 20));
            Scenes.GameScene g = Scenes.Game;
            Assert.True(UnityHost.RunUntil(() => LoadTheGame.loaded && !g.startFade.enabled, 30), "the load did not finish");
            return g;
        }

        /// <summary>Closes the phone, pauses and takes the pause menu's "Main menu".</summary>
        protected static void PauseToMainMenu(Scenes.GameScene g)
        {
            g.phoneCloseButton.onClick.Invoke();
            UnityHost.Step();
            UnityHost.Press(KeyCode.Escape);
            g.pauseMenuPanel.transform.Find("MainButtons/Button_MainMenu").GetComponent<Button>().onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.MainMenuName, 3));
            UnityHost.RunSeconds(3.5f);
        }

        /// <summary>Wires a serialized field as the Inspector would.</summary>
        protected static T Set<T>(T target, string field, object value)
        {
            return Scenes.Set(target, field, value);
        }
    }
}
