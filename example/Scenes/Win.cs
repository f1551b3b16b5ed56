// The win scene "win" (WinSceneControl: Rematch loads "battlelauncher", Done "worldmap") and those two
// scenes, which hold no script of the game.
using UnityEngine;
using static Scenes;

namespace Example.Scenes
{
    public static class WinScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("win", Build);
            EngineHost.RegisterScene("battlelauncher", () => { });
            EngineHost.RegisterScene("worldmap", () => { });
        }

        static void Build()
        {
            WinSceneControl win = Make("WinScene").AddComponent<WinSceneControl>();
            win.WinnerHolder = Make("WinnerHolder", win.gameObject);
            win.LoserHolder = Make("LoserHolder", win.gameObject);
            win.imgWin = Make("imgWin", win.gameObject);
            win.imgLose = Make("imgLose", win.gameObject);
        }
    }
}
