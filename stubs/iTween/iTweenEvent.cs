// Stand-in for iTween's iTweenEvent component: a named tween kept as data (type, delay, values) that
// Play starts with iTween on its own object, or once on the object given by SetObjectTarget.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public enum TweenType
    {
        ValueTo,
        MoveTo,
        ScaleTo,
        ShakeRotation
    }

    /// <summary>The tween's values as saved data: a view gives them as a JSON object, kept as its text.</summary>
    [Serializable]
    public class SavedValues : IViewValue
    {
        public string json = "{}";

        public void FromView(JToken value, Func<JToken, Type, object> convert) { json = value.ToString(Formatting.None); }
    }

    public string tweenName = "";
    public TweenType type = TweenType.MoveTo;
    public float delay;
    public SavedValues values = new SavedValues();

    Dictionary<string, object> valuesTable;
    GameObject objectTarget;

    public Dictionary<string, object> Values
    {
        get
        {
            if (valuesTable == null)
            {
                valuesTable = new Dictionary<string, object>();
                foreach (JProperty p in JObject.Parse(values.json).Properties()) valuesTable[p.Name] = ValueOf(p.Value);
            }
            return valuesTable;
        }
    }

    static object ValueOf(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Integer:
            case JTokenType.Float:
                return (float)t;
            case JTokenType.Boolean:
                return (bool)t;
            case JTokenType.Array:
                return new Vector3((float)t[0], (float)t[1], ((JArray)t).Count > 2 ? (float)t[2] : 0f);
            default:
                return (string)t;
        }
    }

    /// <summary>Points the next Play at another object; its callbacks then go to that object.</summary>
    public void SetObjectTarget(GameObject target)
    {
        objectTarget = target;
    }

    public void Play()
    {
        GameObject target = objectTarget ? objectTarget : gameObject;
        objectTarget = null;
        var args = new Hashtable();
        foreach (var pair in Values) args[pair.Key] = pair.Value;
        args["delay"] = delay + (args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f);
        switch (type)
        {
            case TweenType.ValueTo: iTween.ValueTo(target, args); break;
            case TweenType.MoveTo: iTween.MoveTo(target, args); break;
            case TweenType.ScaleTo: iTween.ScaleTo(target, args); break;
            case TweenType.ShakeRotation: iTween.ShakeRotation(target, args); break;
        }
    }
}
