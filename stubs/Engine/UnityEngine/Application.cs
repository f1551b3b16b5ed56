// Stand-in for UnityEngine's Application (scene loads, persistentDataPath), AsyncOperation, Screen,
// SleepTimeout, QualitySettings and GUILayout.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Exposes no isDone, progress or allowSceneActivation, unlike Unity's AsyncOperation; its
    /// flags are internal here.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool additive;

        internal bool isDone;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        // GAME_DATA, else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name)
        {
            Loop.RequestLoad(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Loop.RequestLoad(name, op);
            return op;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            op.additive = true;
            Loop.RequestLoad(name, op);
            return op;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size is reported here, unlike Unity, which gives the real window or display
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        /// <summary>
        /// Setting this changes nothing here, while on Unity it controls whether the device's
        /// screen dims.
        /// </summary>
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    // Immediate-mode GUI draws nothing here: there is no screen. The labels each script's OnGUI drew in
    // the last frame are kept for the host to show.
    public static class GUILayout
    {
        internal static readonly Dictionary<MonoBehaviour, List<string>> drawn = new Dictionary<MonoBehaviour, List<string>>();
        internal static MonoBehaviour drawing;

        public static void Label(string text)
        {
            if (drawing != null)
            {
                if (!drawn.ContainsKey(drawing))
                {
                    drawn[drawing] = new List<string>();
                }
                drawn[drawing].Add(text);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
