// Stand-in for UnityEngine's Animator, AnimatorStateInfo and RuntimeAnimatorController. Clips are art
// and are not here: the scene gives each trigger, bool or state its clip's animation events with
// AddEvent, and setting it sends them to the object at their times, one clip at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Empty here: it carries no states or transitions, so the Animator plays only the clips that
    /// AddEvent describes.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public sealed class Animator : Behaviour
    {
        sealed class AnimationEvent
        {
            internal string parameter;
            internal float time;
            internal string function;
            internal object argument;
        }

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, List<AnimationEvent>> events = new Dictionary<string, List<AnimationEvent>>();
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] List<KeyValuePair<float, AnimationEvent>> pending = new List<KeyValuePair<float, AnimationEvent>>();
        [NonSerialized] float clock;
        [NonSerialized] string state = "";

        public void AddEvent(string parameter, float time, string function, object argument = null)
        {
            if (!events.ContainsKey(parameter))
            {
                events[parameter] = new List<AnimationEvent>();
            }
            events[parameter].Add(new AnimationEvent { parameter = parameter, time = time, function = function, argument = argument });
        }

        // Starts the clip of that parameter or state, in place of the one playing.
        bool Run(string parameter)
        {
            List<AnimationEvent> list;
            if (!events.TryGetValue(parameter, out list))
            {
                return false;
            }
            pending.Clear();
            foreach (AnimationEvent e in list)
            {
                pending.Add(new KeyValuePair<float, AnimationEvent>(clock + e.time, e));
            }
            pending.Sort((a, b) => a.Key.CompareTo(b.Key));
            return true;
        }

        public void SetTrigger(string name)
        {
            if (!Run(name))
            {
                triggers.Add(name);
            }
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was)
            {
                Run(name);
            }
        }

        public bool GetBool(string name)
        {
            object v;
            return (parameters.TryGetValue(name, out v) && v is bool && (bool)v) || triggers.Contains(name);
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void Play(string stateName)
        {
            state = stateName;
            Run(stateName);
        }

        /// <summary>
        /// Layer and normalizedTime are ignored here, so the clip always starts from its beginning,
        /// unlike Unity, which starts at the normalized time given.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(stateName);
        }

        /// <summary>
        /// The layer is ignored, and the name is only the one last given to Play, never a state
        /// reached by a trigger or bool, unlike Unity, which reports the state actually playing.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = state };
        }

        // Sends the events that are due; when no clip plays, a bool that is still true plays its own again.
        internal override void Tick()
        {
            clock += Time.deltaTime * speed;
            foreach (KeyValuePair<float, AnimationEvent> due in pending.ToArray())
            {
                if (due.Key > clock + 1e-4f || !pending.Contains(due))
                {
                    continue;
                }
                pending.Remove(due);
                gameObject.SendMessage(due.Value.function, due.Value.argument);
            }
            if (pending.Count == 0)
            {
                foreach (KeyValuePair<string, object> p in parameters)
                {
                    if (p.Value is bool && (bool)p.Value && Run(p.Key))
                    {
                        break;
                    }
                }
            }
        }
    }
}
