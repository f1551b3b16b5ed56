// Stand-in for the engine's player loop: lifecycle calls, Invoke, coroutines, Destroy at the end of
// the frame, scene loads, simulated time, and the logging of exceptions thrown by scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal sealed class InvokeEntry
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double time;
        internal float repeat;
    }

    internal static class Loop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        internal static string activeScene = "";
        internal static bool inFrame;
        static bool building;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly bool realtime = Environment.GetEnvironmentVariable("GAME_REALTIME") == "1";
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double nextFrameAt;

        static Loop()
        {
            try
            {
                System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e =>
                {
                    LogException(e);
                    return true;
                });
            }
            catch (InvalidOperationException)
            {
            }
        }

        internal static void LogException(Exception e)
        {
            string where = e.TargetSite == null ? "" : " (" + e.TargetSite.DeclaringType?.Name + "." + e.TargetSite.Name + ")";
            Debug.LogError(e.GetType().Name + ": " + e.Message.Replace('\n', ' ').Replace('\r', ' ') + where);
        }

        // A method of that name with no parameter or one; with an argument given, one parameter is preferred.
        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            string key = type.FullName + ":" + name + ":" + withArgument;
            MethodInfo found;
            lock (methods)
            {
                if (methods.TryGetValue(key, out found))
                {
                    return found;
                }
            }
            MethodInfo other = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.Name == name ? m.GetParameters().Length : 2;
                    if (count == (withArgument ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
                    if (count < 2 && other == null)
                    {
                        other = m;
                    }
                }
            }
            found = found ?? other;
            lock (methods)
            {
                methods[key] = found;
            }
            return found;
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        // A lifecycle message (Awake, Start, Update...): a method of that name without parameters.
        static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, false);
            if (m != null && m.GetParameters().Length == 0)
            {
                // Any lifecycle method that returns an IEnumerator is started as a coroutine here,
                // Awake and Update included; Unity runs only some messages, such as Start, as
                // coroutines and documents that Awake and Update cannot be.
                IEnumerator routine = Call(mb, m, null) as IEnumerator;
                if (routine != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
        }

        internal static void WakeComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (building || mb == null || mb.destroyed || !mb.holder.activeInHierarchy)
            {
                return;
            }
            if (!mb.hasAwoken)
            {
                mb.hasAwoken = true;
                Message(mb, "Awake");
            }
            Enable(mb);
        }

        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                WakeComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        internal static void Sleep(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Sleep(child.gameObject);
                }
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.hasAwoken && !mb.isLive && mb.enabled && !mb.destroyed && mb.holder.activeInHierarchy)
            {
                mb.isLive = true;
                Message(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.isLive)
            {
                mb.isLive = false;
                Message(mb, "OnDisable");
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.now + time, repeat = repeat });
        }

        // Runs a coroutine up to its next yield, and notes what it waits for.
        internal static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.frame = Time.frameCount + 1;
                c.waitFor = y;
                c.until = y is WaitForSeconds ? Time.now + ((WaitForSeconds)y).seconds : 0;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.frame || Time.now + 1e-4 < c.until)
            {
                return false;
            }
            if (c.waitFor is AsyncOperation)
            {
                return ((AsyncOperation)c.waitFor).isDone;
            }
            if (c.waitFor is Coroutine)
            {
                return ((Coroutine)c.waitFor).done;
            }
            if (c.waitFor is WWW)
            {
                // A request takes one frame of simulated time: the frame waits for its reply.
                ((WWW)c.waitFor).Wait();
            }
            return true;
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.isLive)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        internal static void RunFrame()
        {
            if (realtime)
            {
                double now = clock.Elapsed.TotalSeconds;
                if (nextFrameAt > now)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
                }
                nextFrameAt = Math.Max(nextFrameAt, now) + 1.0 / 30;
            }
            Time.Advance();
            inFrame = true;
            StartFresh();
            // No FixedUpdate step runs in this frame, unlike Unity, which calls FixedUpdate on its
            // fixed physics steps before Update.
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.hasStarted && mb.isLive)
                {
                    Message(mb, "Update");
                }
            }
            StartFresh();
            RunInvokes();
            StartFresh();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && !c.owner.destroyed && Ready(c))
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            StartFresh();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (!(c is Behaviour) || ((Behaviour)c).enabled)
                        {
                            c.Tick();
                        }
                    }
                }
            }
            StartFresh();
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.hasStarted && mb.isLive)
                {
                    Message(mb, "LateUpdate");
                }
            }
            GUILayout.drawn.Clear();
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.hasStarted && mb.isLive)
                {
                    GUILayout.drawing = mb;
                    // OnGUI is called once per frame here, while Unity calls it at least twice a
                    // frame, for the layout and repaint events, and again for each input event.
                    Message(mb, "OnGUI");
                }
            }
            GUILayout.drawing = null;
            ProcessDestroy();
            KeyValuePair<string, AsyncOperation>[] loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (KeyValuePair<string, AsyncOperation> load in loads)
            {
                LoadScene(load.Key, load.Value != null && load.Value.additive, load.Value);
            }
            Input.EndFrame();
            inFrame = false;
        }

        // Start for the scripts enabled since the last step of the frame, before the next step runs.
        static void StartFresh()
        {
            List<MonoBehaviour> fresh;
            while ((fresh = Live().FindAll(mb => !mb.hasStarted)).Count > 0)
            {
                foreach (MonoBehaviour mb in fresh)
                {
                    if (mb.isLive && !mb.hasStarted)
                    {
                        mb.hasStarted = true;
                        Message(mb, "Start");
                    }
                }
            }
        }

        static void RunInvokes()
        {
            List<InvokeEntry> due = invokes.FindAll(i => i.time <= Time.now + 1e-4);
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (InvokeEntry i in due)
            {
                if (!invokes.Contains(i))
                {
                    continue;
                }
                if (i.repeat >= 0)
                {
                    i.time = Math.Max(i.time + i.repeat, Time.now + 1e-3);
                }
                else
                {
                    invokes.Remove(i);
                }
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, false);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    continue;
                }
                Call(i.owner, m, null);
            }
        }

        internal static void ProcessDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    if (o.destroyed)
                    {
                        continue;
                    }
                    if (o is GameObject)
                    {
                        DestroyObject((GameObject)o);
                    }
                    else if (o is Component && !(o is Transform))
                    {
                        Component c = (Component)o;
                        Drop(c);
                        c.holder.components.Remove(c);
                    }
                    else
                    {
                        // A Transform lands here and is only flagged destroyed, staying in its
                        // object's component list; Unity instead logs an error that a Transform
                        // cannot be destroyed and leaves it as it was.
                        o.destroyed = true;
                    }
                }
                objects.RemoveAll(go => go.destroyed);
            }
        }

        /// <summary>
        /// A script that is dropped gets OnDisable if it is live but never an OnDestroy message,
        /// unlike Unity, which calls OnDestroy on each destroyed script that had awoken.
        /// </summary>
        static void Drop(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb);
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.owner == (object)mb);
            }
            c.destroyed = true;
        }

        static void DestroyObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Sleep(go);
            }
            Transform parent = go.transform.parent;
            if (parent != null)
            {
                parent.children.Remove(go.transform);
            }
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.components)
            {
                Drop(c);
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (inFrame || op != null)
            {
                pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            }
            else
            {
                LoadScene(name, false, null);
            }
        }

        // Replaces the loaded objects (but those kept on load) with the scene's, or adds them. The
        // builder's objects are woken once it has set them all up, as a scene's are.
        static void LoadScene(string name, bool additive, AsyncOperation op)
        {
            Action builder;
            if (name == null || !scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (!additive)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                    {
                        DestroyObject(go);
                    }
                }
                objects.RemoveAll(go => go.destroyed);
                activeScene = name;
            }
            int start = objects.Count;
            building = true;
            try
            {
                builder();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.GetRange(start, objects.Count - start))
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        WakeComponent(c);
                    }
                }
            }
            if (op != null)
            {
                op.isDone = true;
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            activeScene = "";
            Time.Reset();
            Input.Reset();
        }
    }
}
