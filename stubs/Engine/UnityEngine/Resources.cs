// Stand-in for UnityEngine's Resources and TextAsset: files under Resources/ beside the game, loaded by
// path without extension; text files as TextAsset, images as Texture.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir, name + ".*"))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object found = null;
                if (ext == ".png" || ext == ".jpg")
                {
                    // Only .png, .jpg, .txt, .csv and .json files are matched, and an image gives
                    // an empty Texture without reading the file, unlike Unity, which imports many
                    // more types and loads the image's pixels.
                    found = new Texture();
                }
                else if (ext == ".txt" || ext == ".csv" || ext == ".json")
                {
                    found = new TextAsset { text = File.ReadAllText(file) };
                }
                if (found != null && systemTypeInstance.IsInstanceOfType(found))
                {
                    found.name = name;
                    return found;
                }
            }
            return null;
        }
    }
}
