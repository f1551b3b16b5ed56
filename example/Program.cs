// The start: does the host's part that Unity would do. It registers every scene builder, loads the
// first scene (splash) and then reads the player's typed commands, one a line, until quit or the end
// of input (README.md has the command table).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Blank lines and lines starting with "#" are skipped. An exception from one command prints
    /// its message and the loop reads the next line, so one bad command does not end the session.
    /// </summary>
    public static void Main(string[] args)
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene("splash");
        string line;
        // ReadLine returns null at the end of input, which ends the loop the same way quit does.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            if (line == "quit")
                break;
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + e.Message);
            }
        }
    }

    public static void Run(string line)
    {
        // Empty entries are removed, so repeated spaces make no empty words. A command missing an
        // argument throws IndexOutOfRangeException, which Main catches and prints.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "load":
                Application.LoadLevel(w[1]);
                EngineHost.RunFrames(1);
                break;
            case "wait":
                EngineHost.RunFor(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                GameObject target = Scenes.Find(w[1]);
                // Words from index 3 on are joined back with single spaces and become one argument
                // through ParseArg; e.g. "tap x SetScore 3" sends the int 3, and "tap x Say hi
                // there" sends the string "hi there".
                if (w.Length > 3)
                    target.SendMessage(w[2], ParseArg(string.Join(" ", w, 3, w.Length - 3)));
                else
                    target.SendMessage(w[2]);
                EngineHost.RunFrames(1);
                break;
            case "click":
                Scenes.Find(w[1]).GetComponent<Button>().onClick.Invoke();
                EngineHost.RunFrames(1);
                break;
            case "input":
                SetInput(w);
                break;
            case "show":
                // Takes everything after "show " rather than w[1], so a path that contains spaces
                // survives.
                Console.Write(Scenes.Show(Scenes.Find(line.Substring(5).Trim())));
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    static void SetInput(string[] w)
    {
        // Any word other than "down" means released; an unknown device name does nothing.
        switch (w[1])
        {
            case "button":
                Input.SetButton(w[2], w[3] == "down");
                break;
            case "key":
                // The key name is parsed case-sensitively, while the touch phase below is parsed
                // ignoring case.
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[2]), w[3] == "down");
                break;
            case "mouse":
                Input.SetMouse(ParseFloat(w[2]), ParseFloat(w[3]), 0, w[4] == "down");
                break;
            case "touch":
                Input.SetTouch(int.Parse(w[2]), ParseFloat(w[3]), ParseFloat(w[4]), (TouchPhase)Enum.Parse(typeof(TouchPhase), w[5], true));
                break;
        }
    }

    static float ParseFloat(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The order decides the type: "3" becomes an int and never a float, "3.5" a float, "true" or
    /// "False" a bool, and anything else stays a string.
    /// </summary>
    public static object ParseArg(string s)
    {
        int i;
        float f;
        bool b;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            return f;
        if (bool.TryParse(s, out b))
            return b;
        return s;
    }
}
