// The scene "loadingGame": LoadingScreen (on its own object: the battle hides CanvasLoading as it
// starts, which would stop the loading coroutine) shows one of CanvasLoading's sets, turns their texts
// and the loading text, and loads the battle scene beside it; LoadingIconControl walks the robot and
// spins the loading sign; the loading camera goes off then.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

namespace Example.Scenes
{
    public static class LoadingScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("loadingGame", Build);
        }

        static void Build()
        {
            GameObject canvas = Make("CanvasLoading");
            LoadingScreen screen = Add<LoadingScreen>("LoadingControl");
            screen.camera = Make("LoadingCamera");
            screen.camera.AddComponent<Camera>();
            screen.sets = new List<LoadingSet>();
            for (int i = 0; i < 3; i++)
            {
                GameObject set = Make("set" + i, canvas);
                LoadingSet ls = new LoadingSet { imgMain = Add<Image>("imgMain", set), texts = new Text[3] };
                ls.imgMain.sprite = new Sprite { name = "loading_set" + i };
                for (int t = 0; t < 3; t++)
                    ls.texts[t] = Label("text" + t, set, "set " + i + " text " + t);
                set.SetActive(false);
                screen.sets.Add(ls);
            }
            screen.txtLoading = Label("txtLoading", canvas);
            screen.loadingText = new[] { "Loading", "Loading.", "Loading..", "Loading..." };

            LoadingIconControl icon = Make("LoadingIcon", canvas).AddComponent<LoadingIconControl>();
            icon.imgRoboWalk = Add<Image>("imgRoboWalk", icon.gameObject);
            icon.imgLoading = Add<Image>("imgLoading", icon.gameObject);
            icon.loadingSprite = new Sprite { name = "loading" };
            icon.robotWalkSprites = new Sprite[4];
            for (int i = 0; i < 4; i++)
                icon.robotWalkSprites[i] = new Sprite { name = "robo_walk" + i };
        }
    }
}
