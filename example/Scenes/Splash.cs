// The first scene "splash" (ZendaviaSplashControl fades its logo in and out, then goes to "login"
// or, on a first run, to "prologue") and "prologue", which holds no script of the game.
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

namespace Example.Scenes
{
    public static class SplashScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("splash", Build);
            EngineHost.RegisterScene("prologue", () => { });
        }

        static void Build()
        {
            ZendaviaSplashControl splash = Make("Splash").AddComponent<ZendaviaSplashControl>();
            splash.logo = Add<Image>("logo", splash.gameObject).gameObject;
            splash.logo.GetComponent<Image>().sprite = new Sprite { name = "logo" };
            splash.logo.AddComponent<NewGUIImageControl>();
        }
    }
}
