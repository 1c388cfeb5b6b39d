// Stand-in for the iTween library: a component added to the tweened GameObject that runs one tween
// (value, move, scale, shake rotation) over frames with Time.deltaTime, calls its onupdate/oncomplete
// methods by name (SendMessage) and removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutExpo
    }

    string method;
    Hashtable args;
    float time = 1f;
    float delay;
    float runningTime;
    float percentage;
    EaseType easeType = EaseType.easeOutExpo;
    bool isLocal;
    bool running;
    bool disposed;
    float fromValue, toValue;
    Vector3 fromVector, toVector;
    Quaternion startRotation;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "valueto"); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "moveto"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scaleto"); }
    public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "shakerotation"); }

    static void Launch(GameObject target, Hashtable args, string method)
    {
        // As iTween does: keys are case-insensitive and whole numbers become floats.
        var clean = new Hashtable();
        foreach (DictionaryEntry e in args)
            clean[e.Key.ToString().ToLowerInvariant()] = e.Value is int || e.Value is double ? Convert.ToSingle(e.Value) : e.Value;
        iTween tween = target.AddComponent<iTween>();
        tween.method = method;
        tween.args = clean;
        if (clean.Contains("time")) tween.time = Convert.ToSingle(clean["time"]);
        if (clean.Contains("delay")) tween.delay = Convert.ToSingle(clean["delay"]);
        if (clean.Contains("islocal")) tween.isLocal = (bool)clean["islocal"];
        object ease = clean["easetype"];
        if (ease is EaseType) tween.easeType = (EaseType)ease;
        else if (ease is string && !Enum.TryParse((string)ease, true, out tween.easeType))
        {
            Debug.LogWarning("iTween: Unsupported easeType supplied! Default will be used.");
            tween.easeType = EaseType.easeOutExpo;
        }
    }

    void Update()
    {
        if (disposed) return;
        if (!running)
        {
            delay -= Time.deltaTime;
            if (delay > 0) return;
            TweenStart();
        }
        if (percentage < 1f)
        {
            Apply();
            CallBack("onupdate");
            runningTime += Time.deltaTime;
            percentage = time > 0 ? runningTime / time : 1f;
        }
        else
        {
            running = false;
            Apply();
            if (method == "valueto") CallBack("onupdate");
            Dispose();
            CallBack("oncomplete");
        }
    }

    void TweenStart()
    {
        running = true;
        // A newer tween of the same kind on the object replaces the running one (values run side by side).
        if (method != "valueto")
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.running && !other.disposed && other.method == method) other.Dispose();
        switch (method)
        {
            case "valueto":
                fromValue = Convert.ToSingle(args["from"]);
                toValue = Convert.ToSingle(args["to"]);
                break;
            case "moveto":
                fromVector = isLocal ? transform.localPosition : transform.position;
                toVector = args.Contains("position") ? (Vector3)args["position"] : Axes(fromVector);
                break;
            case "scaleto":
                fromVector = transform.localScale;
                toVector = args.Contains("scale") ? (Vector3)args["scale"] : Axes(fromVector);
                break;
            case "shakerotation":
                startRotation = transform.localRotation;
                toVector = args.Contains("amount") ? (Vector3)args["amount"] : Axes(Vector3.zero);
                break;
        }
    }

    Vector3 Axes(Vector3 v)
    {
        if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    float Ease(float t)
    {
        if (t >= 1f) return 1f;
        return easeType == EaseType.easeOutExpo ? 1f - (float)Math.Pow(2, -10 * t) : t;
    }

    void Apply()
    {
        float e = Ease(percentage);
        switch (method)
        {
            case "valueto":
                args["onupdateparams"] = fromValue + (toValue - fromValue) * e;
                break;
            case "moveto":
                Vector3 p = fromVector + (toVector - fromVector) * e;
                if (isLocal) transform.localPosition = p; else transform.position = p;
                break;
            case "scaleto":
                transform.localScale = fromVector + (toVector - fromVector) * e;
                break;
            case "shakerotation":
                // A random turn within the amount, dying away to the start rotation; the first frame adds the full amount.
                float d = 1f - percentage;
                var shake = new Vector3(UnityEngine.Random.Range(-toVector.x * d, toVector.x * d),
                    UnityEngine.Random.Range(-toVector.y * d, toVector.y * d), UnityEngine.Random.Range(-toVector.z * d, toVector.z * d));
                if (percentage == 0) shake += toVector;
                transform.localRotation = startRotation * Quaternion.Euler(shake);
                break;
        }
    }

    void CallBack(string kind)
    {
        if (!args.Contains(kind)) return;
        GameObject target = args.Contains(kind + "target") ? (GameObject)args[kind + "target"] : gameObject;
        target.SendMessage((string)args[kind], args[kind + "params"], SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        disposed = true;
        Destroy(this);
    }
}
