// Stand-in for the iTween plug-in (static tween helper: Hash, MoveTo, ColorTo, Stop, EaseType).
// A plain stand-in, nothing outside the process: the tweens of a GameObject run in one hidden iTween component
// added to it, whose Update moves them each frame by Time.deltaTime (linear), then at the end sends "oncomplete" to
// "oncompletetarget" (the tweened object itself if none) with SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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
        // move
        public bool isLocal;
        public Vector3 from, to;
        // colour: one (from, to) pair per coloured component found at the start
        public readonly List<Component> parts = new List<Component>();
        public readonly List<Color> fromColors = new List<Color>(), toColors = new List<Color>();
    }

    readonly List<Tween> tweens = new List<Tween>();

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    // "position" (Vector3), "speed" or "time", "delay", "islocal", "easetype", "oncomplete", "oncompletetarget".
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, new Tween { isColor = false, args = args, isLocal = args.Contains("islocal") && (bool)args["islocal"] });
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
            childArgs["ischild"] = true;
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
            if (!tweens.Contains(tween)) continue;   // stopped by an earlier callback this frame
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
            tween.from = tween.isLocal ? transform.localPosition : transform.position;
            tween.to = tween.args.Contains("position") ? (Vector3)tween.args["position"] : tween.from;
            if (tween.args.Contains("speed"))
                tween.time = Vector3.Distance(tween.from, tween.to) / Number(tween.args, "speed", 1f);
            return;
        }
        foreach (Component part in ColoredParts())
        {
            Color from = GetColor(part);
            Color to = tween.args.Contains("color") ? (Color)tween.args["color"] : from;
            if (tween.args.Contains("a")) to.a = Number(tween.args, "a", to.a);
            tween.parts.Add(part);
            tween.fromColors.Add(from);
            tween.toColors.Add(to);
        }
    }

    void Apply(Tween tween, float p)
    {
        if (!tween.isColor)
        {
            Vector3 position = Vector3.Lerp(tween.from, tween.to, p);
            if (tween.isLocal) transform.localPosition = position;
            else transform.position = position;
            return;
        }
        for (int i = 0; i < tween.parts.Count; i++)
            if (tween.parts[i] != null) SetColor(tween.parts[i], Color.Lerp(tween.fromColors[i], tween.toColors[i], p));
    }

    void Complete(Tween tween)
    {
        if (tween.args.Contains("ischild") || !tween.args.Contains("oncomplete")) return;
        GameObject receiver = tween.args.Contains("oncompletetarget") ? (GameObject)tween.args["oncompletetarget"] : gameObject;
        if (receiver != null) receiver.SendMessage((string)tween.args["oncomplete"]);
    }

    // The components whose colour iTween changes: a SpriteRenderer, a UI Graphic (Image, Text), else a renderer's material.
    List<Component> ColoredParts()
    {
        var parts = new List<Component>();
        foreach (Component c in GetComponents<Component>())
            if (c is SpriteRenderer || c is Graphic) parts.Add(c);
        if (parts.Count == 0)
            foreach (Component c in GetComponents<Component>())
                if (c is Renderer) parts.Add(c);
        return parts;
    }

    static Color GetColor(Component part)
    {
        if (part is SpriteRenderer) return ((SpriteRenderer)part).color;
        if (part is Graphic) return ((Graphic)part).color;
        return ((Renderer)part).material.color;
    }

    static void SetColor(Component part, Color color)
    {
        if (part is SpriteRenderer) ((SpriteRenderer)part).color = color;
        else if (part is Graphic) ((Graphic)part).color = color;
        else ((Renderer)part).material.color = color;
    }

    static float Number(Hashtable args, string key, float otherwise)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
    }
}
