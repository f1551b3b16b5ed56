using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts in the chosen language. They are read once from Resources/Localization.txt,
/// tab-separated: the first row is "key", then the language codes (EN, ID, KR, JP); every other
/// row is a key and its text in each language. A key that the file lacks comes back as the key.
/// </summary>
public static class LocalizationText
{
    static string language = "EN";
    static string[] languages;
    static Dictionary<string, string[]> texts;

    public static void SetLanguage(string code)
    {
        language = code;
    }

    public static string GetLanguage()
    {
        return language;
    }

    public static string GetText(string key)
    {
        if (texts == null)
        {
            Load();
        }

        string[] row;
        int column = System.Array.IndexOf(languages, language);
        if (column > 0 && texts.TryGetValue(key, out row) && column < row.Length)
        {
            return row[column];
        }
        return key;
    }

    static void Load()
    {
        texts = new Dictionary<string, string[]>();
        TextAsset file = (TextAsset)Resources.Load("Localization", typeof(TextAsset));
        string[] lines = file.text.Split('\n');
        languages = lines[0].TrimEnd('\r').Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] row = lines[i].TrimEnd('\r').Split('\t');
            if (row[0].Length > 0)
            {
                texts[row[0]] = row;
            }
        }
    }
}
