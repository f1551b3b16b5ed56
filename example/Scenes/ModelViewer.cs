// The model viewer "modelviewer" (002_part): a robot model with its Animator and a skinned mesh of three
// materials, a button for each of ControlScript's actions (clicked: OnMouseDown), the camera zooming in
// (ZoomIn) with the Follow_UI and NavMesh_UI labels, a fire spark swinging left and right (FireSpark),
// a stalker following it (StalkerControl) and the robot's shadow (ShadowScript).
using UnityEngine;
using static Scenes;

namespace Example.Scenes
{
    public static class ModelViewerScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("modelviewer", Build);
        }

        static void Build()
        {
            GameObject robot = Make("Robot");
            robot.AddComponent<Animator>();
            robot.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material { name = "body" }, new Material { name = "arms" }, new Material { name = "legs" } };
            Make("Bip001", robot).transform.localPosition = new Vector3(0, 1, 0);
            Make("Shadow").AddComponent<ShadowScript>().robo = robot;

            GameObject buttons = Make("Buttons");
            string[] actions = { "ready", "attack", "attack2", "attack3", "attack4", "attack5", "skin_skeleton", "skin_goku" };
            foreach (string action in actions)
            {
                ControlScript button = Add<ControlScript>("btn_" + action, buttons);
                button.@object = robot;
                button.action = action;
            }

            GameObject cam = Make("Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 2, -8);
            cam.AddComponent<Camera>();
            cam.AddComponent<ZoomIn>();
            cam.AddComponent<Follow_UI>();
            cam.AddComponent<NavMesh_UI>();

            FireSpark spark = Make("FireSpark").AddComponent<FireSpark>();
            spark.start = -5;
            spark.end = 5;
            Make("Stalker").AddComponent<StalkerControl>().target = spark.gameObject;
        }
    }
}
