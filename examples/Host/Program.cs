// The start: plays Unity's part for a player. It builds scene 0 (the main menu), runs the loop,
// clicks "Start" as the button would, lets "TheGame" load and runs the opening while the game's
// log prints, and stops once the opening has handed the game to the player.
using Host;
using UnityEngine;

UnityHost.ScreenSize(1920, 1080);
Scenes.Register();
UnityHost.LoadScene(Scenes.MainMenuIndex);
UnityHost.RunSeconds(3.5f);

System.Console.WriteLine("[host] clicking Start");
Scenes.ClickStart();

UnityHost.RunUntil(() => UnityHost.sceneName == Scenes.TheGameName || UnityHost.quitRequested, 20);
System.Console.WriteLine("[host] scene loaded: " + UnityHost.sceneName);
Scenes.GameScene game = Scenes.Game;
bool handedOver = UnityHost.RunUntil(() => game.OpeningHandedOver, 60);

System.Console.WriteLine("[host] feed: " + game.panelPosts.transform.childCount + " children; composer text: \""
    + game.composerText01.text + "\"");
System.Console.WriteLine(handedOver ? "[host] the opening has handed the game to the player" : "[host] the opening did not finish");
return handedOver ? 0 : 1;
