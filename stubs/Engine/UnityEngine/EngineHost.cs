// Stand-in for the engine's host side (the player that loads scenes and runs frames): what the start
// program and the tests call to drive the stand-in engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        // The builder makes the scene's objects; they wake (Awake, OnEnable) once it has returned.
        public static void RegisterScene(string name, Action builder)
        {
            Loop.scenes[name] = builder;
        }

        public static void LoadScene(string name)
        {
            Application.LoadLevel(name);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Loop.RunFrame();
            }
        }

        // Frames for that much simulated time, unscaled.
        public static void RunFor(float simulatedSeconds)
        {
            RunFrames((int)Math.Ceiling(simulatedSeconds * 30 - 1e-3));
        }

        // The loaded objects that have no parent, inactive ones included.
        public static GameObject[] Roots()
        {
            return Loop.objects.FindAll(go => !go.destroyed && go.transform.parent == null).ToArray();
        }

        // Makes a built hierarchy a prefab, as an asset is in Unity: outside every scene (no frame
        // calls, not found, kept across loads); Instantiate gives live copies. Call it once the
        // hierarchy is complete.
        public static GameObject MakePrefab(GameObject root)
        {
            Loop.objects.Remove(root);
            foreach (Transform child in root.transform.children)
            {
                MakePrefab(child.gameObject);
            }
            return root;
        }

        // The labels the script's OnGUI drew in the last frame.
        public static string[] Labels(MonoBehaviour script)
        {
            List<string> labels;
            return GUILayout.drawn.TryGetValue(script, out labels) ? labels.ToArray() : new string[0];
        }

        public static void Reset()
        {
            Loop.Reset();
        }
    }
}
