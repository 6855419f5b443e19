// Stand-in for the iTween plug-in (static tween helper: Hash, MoveTo, ColorTo, Stop, EaseType).
// A plain stand-in, nothing outside the process: the tweens of a GameObject run in one hidden iTween component
// added to it, whose Update moves them each frame by Time.deltaTime (linear), then at the end sends "oncomplete" to
// "oncompletetarget" with SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    [Serializable]   // so that Instantiate gives a copied object its own tweens
    class Tween
    {
        public bool isColor;
        public Hashtable args;
        public float delay, time, elapsed;
        public bool started;   // the start values are taken once the delay is over
        // move (local position)
        public Vector3 from, to;
        // colour: one (from, to) pair per renderer found at the start
        public readonly List<Renderer> parts = new List<Renderer>();
        public readonly List<Color> fromColors = new List<Color>(), toColors = new List<Color>();
    }

    readonly List<Tween> tweens = new List<Tween>();

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    // "position" (Vector3; every caller sets "islocal"), "speed", "oncomplete", "oncompletetarget".
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, new Tween { args = args });
    }

    public static void ColorTo(GameObject target, Color color, float time)
    {
        ColorTo(target, Hash("color", color, "time", time));
    }

    // "color" or "a", "time", "delay", "oncomplete", "oncompletetarget"; children are tinted too, as iTween does
    // (without their own oncomplete).
    public static void ColorTo(GameObject target, Hashtable args)
    {
        for (int i = 0; i < target.transform.childCount; i++)
        {
            var childArgs = (Hashtable)args.Clone();
            childArgs.Remove("oncomplete");
            ColorTo(target.transform.GetChild(i).gameObject, childArgs);
        }
        Launch(target, new Tween { isColor = true, args = args });
    }

    // Ends every tween running on the object (not on its children), without oncomplete.
    public static void Stop(GameObject target)
    {
        iTween runner = target.GetComponent<iTween>();
        if (runner != null) runner.tweens.Clear();
    }

    static void Launch(GameObject target, Tween tween)
    {
        tween.delay = Number(tween.args, "delay", 0f);
        tween.time = Number(tween.args, "time", 1f);
        iTween runner = target.GetComponent<iTween>();
        if (runner == null) runner = target.AddComponent<iTween>();
        // A new tween of a kind replaces the one of that kind already there, as iTween's conflict check does.
        runner.tweens.RemoveAll(t => t.isColor == tween.isColor);
        runner.tweens.Add(tween);
    }

    void Update()
    {
        foreach (Tween tween in tweens.ToArray())
        {
            if (tween.delay > 0f)
            {
                tween.delay -= Time.deltaTime;
                if (tween.delay > 0f) continue;
            }
            if (!tween.started) Begin(tween);
            tween.elapsed += Time.deltaTime;
            float p = tween.time <= 0f ? 1f : Mathf.Clamp01(tween.elapsed / tween.time);
            Apply(tween, p);
            if (p < 1f) continue;
            tweens.Remove(tween);
            Complete(tween);
        }
    }

    void Begin(Tween tween)
    {
        tween.started = true;
        if (!tween.isColor)
        {
            tween.from = transform.localPosition;
            tween.to = (Vector3)tween.args["position"];
            tween.time = Vector3.Distance(tween.from, tween.to) / Convert.ToSingle(tween.args["speed"]);
            return;
        }
        foreach (Renderer part in GetComponents<Renderer>())
        {
            Color from = GetColor(part);
            Color to = tween.args.Contains("color") ? (Color)tween.args["color"] : from;
            if (tween.args.Contains("a")) to.a = Convert.ToSingle(tween.args["a"]);
            tween.parts.Add(part);
            tween.fromColors.Add(from);
            tween.toColors.Add(to);
        }
    }

    void Apply(Tween tween, float p)
    {
        if (!tween.isColor)
        {
            transform.localPosition = Vector3.Lerp(tween.from, tween.to, p);
            return;
        }
        for (int i = 0; i < tween.parts.Count; i++)
            if (tween.parts[i] != null) SetColor(tween.parts[i], Color.Lerp(tween.fromColors[i], tween.toColors[i], p));
    }

    void Complete(Tween tween)
    {
        if (!tween.args.Contains("oncomplete")) return;
        GameObject receiver = (GameObject)tween.args["oncompletetarget"];
        if (receiver != null) receiver.SendMessage((string)tween.args["oncomplete"]);
    }

    // The colour iTween changes: a SpriteRenderer's own, else the renderer's material's.
    static Color GetColor(Renderer part)
    {
        if (part is SpriteRenderer) return ((SpriteRenderer)part).color;
        return part.material.color;
    }

    static void SetColor(Renderer part, Color color)
    {
        if (part is SpriteRenderer) ((SpriteRenderer)part).color = color;
        else part.material.color = color;
    }

    static float Number(Hashtable args, string key, float otherwise)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
    }
}
