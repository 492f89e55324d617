// Stand-in for the iTween plug-in: ValueTo and ScaleTo tweens that the frame loop advances, with
// their update and complete messages. A tween is an iTween component on its target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Hashtable args;
    private bool scale;
    private float elapsed;

    // keys match ignoring case
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) => target.AddComponent<iTween>().args = args;

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = Hash("from", target.transform.localScale, "to", scale, "time", time);
        tween.scale = true;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            Destroy(tween);
    }

    // nothing to prepare
    public static void Init(GameObject target) { }

    private void Update()
    {
        float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        elapsed += Time.deltaTime;
        float t = Math.Min(elapsed / time, 1f);
        object value = Lerp(args["from"], args["to"], Ease(args["easetype"] as string, t));

        if (scale)
            transform.localScale = (Vector3)value;
        else if (args["onupdate"] is string onUpdate)
            Target("onupdatetarget").SendMessage(onUpdate, value);

        if (t < 1f)
            return;
        Destroy(this);
        if (args["oncomplete"] is string onComplete)
            Target("oncompletetarget").SendMessage(onComplete);
    }

    private GameObject Target(string key) => args[key] as GameObject ?? gameObject;

    private static float Ease(string easeType, float t)
    {
        switch (easeType)
        {
            case "linear":
                return t;
            case "easeOutElastic":
                // overshoots, then settles on 1
                return t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
            // Any other or missing ease type gives a quadratic ease-out. Unity's iTween defaults
            // to easeOutExpo.
            default:
                return 1f - (1f - t) * (1f - t);
        }
    }

    private static object Lerp(object from, object to, float t)
    {
        switch (from)
        {
            case float f:
                return f + (Convert.ToSingle(to) - f) * t;
            case Color c:
                return Color.Lerp(c, (Color)to, t);
            default:
                return (Vector3)from + ((Vector3)to - (Vector3)from) * t;
        }
    }
}
