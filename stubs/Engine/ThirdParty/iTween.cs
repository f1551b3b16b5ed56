// Stand-in for the iTween tweening script: real tweens run by the frame loop.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds one iTween component, which waits out its delay, eases from 0 to 1 over time each
/// frame, and removes itself at the end unless it ping-pongs. Unlike iTween, only the keys read in
/// Launch take effect, so callbacks such as oncomplete and onstart are never sent.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeInQuint,
        easeOutCirc,
        easeOutCubic,
        easeOutExpo,
        easeOutElastic
    }

    /// <summary>
    /// Only these two loop kinds exist here, while iTween also has loop. A looptype or easetype
    /// name not listed makes Enum.Parse throw in Launch.
    /// </summary>
    public enum LoopType
    {
        none,
        pingPong
    }

    enum Kind
    {
        Value,
        MoveTo,
        MoveBy,
        MoveAdd
    }

    Kind kind;
    Hashtable args;
    GameObject receiver;
    string onUpdate;
    // A call that names no easetype gets easeOutExpo, iTween's default curve.
    EaseType easeType = EaseType.easeOutExpo;
    LoopType loopType = LoopType.none;
    float time = 1f;
    float delay;
    bool ignoreTimeScale;
    bool started;
    bool reverse;
    bool stopped;
    float waited;
    float run;
    float lastEase;
    Vector3 fromVector, toVector;
    float fromFloat, toFloat;
    bool isVector;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd last argument is dropped here, whereas iTween logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveTo);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveBy);
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveAdd);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.receiver = args["onupdatetarget"] as GameObject ?? target;
        tween.onUpdate = args["onupdate"] as string;
        if (args.ContainsKey("time")) tween.time = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("delay")) tween.delay = Convert.ToSingle(args["delay"]);
        if (args.ContainsKey("ignoretimescale")) tween.ignoreTimeScale = (bool)args["ignoretimescale"];
        if (args.ContainsKey("easetype")) tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString());
        if (args.ContainsKey("looptype")) tween.loopType = (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString());
        if (kind == Kind.Value)
        {
            tween.isVector = args["from"] is Vector3;
            if (tween.isVector)
            {
                tween.fromVector = (Vector3)args["from"];
                tween.toVector = (Vector3)args["to"];
            }
            else
            {
                tween.fromFloat = Convert.ToSingle(args["from"]);
                tween.toFloat = Convert.ToSingle(args["to"]);
            }
        }
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            waited += dt;
            if (waited < delay)
            {
                return;
            }
            started = true;
            dt = waited - delay;
            Begin();
        }
        run += dt;
        float t = time > 0f ? MathF.Min(run / time, 1f) : 1f;
        Apply(Ease(reverse ? 1f - t : t));
        if (t >= 1f)
        {
            if (loopType == LoopType.none)
            {
                stopped = true;
                Destroy(this);
                return;
            }
            run = 0f;
            reverse = !reverse;
        }
    }

    // A move starts, when its delay has passed, from where the object then is; MoveBy and MoveAdd
    // carry amounts, MoveTo a destination (position, or x, y, z alone).
    void Begin()
    {
        if (kind == Kind.Value)
        {
            return;
        }
        fromVector = kind == Kind.MoveTo ? transform.position : Vector3.zero;
        toVector = args.ContainsKey("position") ? (Vector3)args["position"] : fromVector;
        if (args.ContainsKey("x")) toVector.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) toVector.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) toVector.z = Convert.ToSingle(args["z"]);
    }

    void Apply(float e)
    {
        switch (kind)
        {
            case Kind.Value:
                if (onUpdate != null)
                {
                    if (isVector)
                    {
                        receiver.SendMessage(onUpdate, fromVector + (toVector - fromVector) * e);
                    }
                    else
                    {
                        receiver.SendMessage(onUpdate, fromFloat + (toFloat - fromFloat) * e);
                    }
                }
                break;
            case Kind.MoveTo:
                transform.position = fromVector + (toVector - fromVector) * e;
                break;
            case Kind.MoveBy:
                transform.Translate(toVector * (e - lastEase));
                break;
            case Kind.MoveAdd:
                transform.position += toVector * (e - lastEase);
                break;
        }
        lastEase = e;
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeInQuint:
                return t * t * t * t * t;
            case EaseType.easeOutCirc:
                return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
            default:
                return t;
        }
    }
}
