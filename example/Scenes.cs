// The start's scene registry and the small helpers its scene builders share: each scene class in
// example/Scenes has a static Register() that hands its builders to EngineHost.RegisterScene.
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void RegisterAll()
    {
        // Only public static parameterless Register methods on types in the Example.Scenes
        // namespace are invoked. GetTypes gives no fixed order, so the scene classes register in
        // no particular order.
        foreach (Type t in typeof(Scenes).Assembly.GetTypes())
        {
            MethodInfo m = t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (t != typeof(Scenes) && m != null && t.Namespace == "Example.Scenes")
                m.Invoke(null, null);
        }
    }

    /// <summary>A new object under parent (or at the root), active.</summary>
    public static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false, so the child keeps its local values and sits at its
        // parent's origin.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    public static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>Finds by path or name, inactive objects included (GameObject.Find sees active ones only).</summary>
    public static GameObject Find(string path)
    {
        // Three steps, in order. First GameObject.Find, which sees active objects only. Then a
        // root whose name equals the first path segment, with the rest of the path handed to
        // transform.Find. Last, a depth-first search of every root for the last segment's name.
        // E.g. "Canvas/pnlPause/popup" while pnlPause is inactive fails the first step and is
        // found by the second.
        GameObject go = GameObject.Find(path);
        if (go != null)
            return go;
        string[] parts = path.Trim('/').Split('/');
        foreach (GameObject root in EngineHost.Roots())
        {
            if (root.name != parts[0])
                continue;
            // A path of one segment matches the root itself.
            Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
            if (t != null)
                return t.gameObject;
        }
        // The first match in depth-first order wins, so a repeated name such as the "icon" child
        // of every quest row resolves to the first row found.
        foreach (GameObject root in EngineHost.Roots())
        {
            Transform t = FindDeep(root.transform, parts[parts.Length - 1]);
            if (t != null)
                return t.gameObject;
        }
        // Main catches this and prints "command failed: no object ...".
        throw new ArgumentException("no object " + path);
    }

    static Transform FindDeep(Transform t, string name)
    {
        // The node is checked before its children, so a parent with the wanted name wins over a
        // child of the same name.
        if (t.name == name)
            return t;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform found = FindDeep(t.GetChild(i), name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>What `show` prints: active flag, children, and each component's public fields and UI values.</summary>
    public static string Show(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(go.name + " active=" + go.activeSelf + " (in hierarchy " + go.activeInHierarchy + ")");
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject c = go.transform.GetChild(i).gameObject;
            // Children are marked by their own active flag only, not by whether a parent hides
            // them.
            sb.AppendLine("  child " + i + ": " + c.name + (c.activeSelf ? "" : " (inactive)"));
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            sb.AppendLine("  [" + c.GetType().Name + "]");
            if (c is Text)
                sb.AppendLine("    text = " + ((Text)c).text);
            if (c is Image)
                sb.AppendLine("    sprite = " + Name(((Image)c).sprite) + ", fillAmount = " + ((Image)c).fillAmount);
            // Text and Image are Graphics too, so those components also print their colour after
            // their own line.
            if (c is Graphic)
                sb.AppendLine("    color = " + ((Graphic)c).color);
            if (c is CanvasGroup)
                sb.AppendLine("    alpha = " + ((CanvasGroup)c).alpha + ", interactable = " + ((CanvasGroup)c).interactable);
            if (c is Selectable)
                sb.AppendLine("    interactable = " + ((Selectable)c).interactable);
            if (c is Transform)
                sb.AppendLine("    position = " + ((Transform)c).position + ", scale = " + ((Transform)c).localScale);
            if (c is Camera)
                sb.AppendLine("    fieldOfView = " + ((Camera)c).fieldOfView);
            if (c is Renderer)
                sb.AppendLine("    materials = " + string.Join(", ", Array.ConvertAll(((Renderer)c).materials, m => m == null ? "null" : m.name + " (" + Name(m.mainTexture) + ")")));
            if (c is MonoBehaviour && EngineHost.Labels((MonoBehaviour)c).Length > 0)
                sb.AppendLine("    labels = " + string.Join(" | ", EngineHost.Labels((MonoBehaviour)c)));
            // Components whose type sits in any namespace, such as UnityEngine's types, stop here.
            // Only types declared in no namespace get their public fields listed.
            if (c.GetType().Namespace != null)
                continue;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                sb.AppendLine("    " + f.Name + " = " + Value(f.GetValue(f.IsStatic ? null : c)));
        }
        return sb.ToString();
    }

    static string Name(UnityEngine.Object o)
    {
        return o == null ? "null" : o.name;
    }

    static string Value(object v)
    {
        if (v is UnityEngine.Object)
            return Name((UnityEngine.Object)v);
        // A string is IEnumerable, so it is caught here first; otherwise it would print as a list
        // of characters.
        if (v is string || v == null || !(v is IEnumerable))
            return v == null ? "null" : v.ToString();
        StringBuilder sb = new StringBuilder("[");
        foreach (object o in (IEnumerable)v)
            sb.Append((sb.Length > 1 ? ", " : "") + Value(o));
        return sb.Append("]").ToString();
    }
}
