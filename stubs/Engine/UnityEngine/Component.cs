// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Invoke, coroutines, print).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A component forwards name, transform and lookups to its holder object; unlike Unity, no
    /// StopCoroutine, CompareTag or SendMessage is offered on components here.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject holder;

        public GameObject gameObject
        {
            get { return holder; }
            internal set { holder = value; }
        }

        public Transform transform { get { return holder.transform; } }

        public override string name
        {
            get { return holder.name; }
            set { holder.name = value; }
        }

        public T GetComponent<T>() { return holder.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return holder.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return holder.GetComponentsInChildren<T>(includeInactive); }

        // Per-frame work of the engine's own components (animation events, agents).
        internal virtual void Tick()
        {
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null)
                {
                    if (value)
                    {
                        Loop.Enable(mb);
                    }
                    else
                    {
                        Loop.Disable(mb);
                    }
                }
            }
        }

        /// <summary>
        /// Internal here, while Unity's isActiveAndEnabled is public.
        /// </summary>
        internal bool isActiveAndEnabled { get { return isEnabled && holder.activeInHierarchy; } }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object waitFor;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool hasAwoken;
        [NonSerialized] internal bool hasStarted;
        [NonSerialized] internal bool isLive;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void Invoke(string methodName, float time)
        {
            Loop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Loop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Loop.invokes.RemoveAll(i => i.owner == (object)this);
        }

        public void CancelInvoke(string methodName)
        {
            Loop.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!holder.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = this;
            c.stack.Push(routine);
            Loop.coroutines.Add(c);
            Loop.Step(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Loop.FindMethod(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { Loop.Convert(value, m.GetParameters()[0].ParameterType) };
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }

        /// <summary>
        /// Internal here, so scripts can't call it, unlike Unity's public StopAllCoroutines; it
        /// marks the object's coroutines done rather than removing them from the list.
        /// </summary>
        internal void StopAllCoroutines()
        {
            foreach (Coroutine c in Loop.coroutines)
            {
                if (c.owner == (object)this)
                {
                    c.done = true;
                }
            }
        }
    }
}
