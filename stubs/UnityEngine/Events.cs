// Stand-in for UnityEngine.Events: UnityEvent with the persistent calls a view wires and the
// listeners added in code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call wired in a view: a method by name on an object, with an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
        public object argument;
        public bool hasArgument;

        internal void Invoke(object dynamicArg, bool hasDynamic)
        {
            if (!target) return;
            object arg = hasArgument ? argument : dynamicArg;
            bool hasArg = hasArgument || hasDynamic;
            // Unity calls a persistent call on the one component and method chosen for it. This
            // stub calls the first component on the target that has a method of that name and a
            // fitting parameter count. It falls back to the GameObject's own methods, so two
            // components with the same method name resolve to the earlier one.
            foreach (Component c in target.GetComponents<Component>())
            {
                MethodInfo m = Find(c.GetType(), hasArg);
                if (m != null) { Call(c, m, arg); return; }
            }
            MethodInfo go = Find(typeof(GameObject), hasArg);
            if (go != null) { Call(target, go, arg); return; }
            Debug.LogError("Persistent call target has no method " + method);
        }

        MethodInfo Find(Type type, bool hasArg)
        {
            var ms = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.Name == method).ToArray();
            return ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault(x => x.GetParameters().Length <= 1);
        }

        static void Call(object target, MethodInfo m, object arg)
        {
            Type pt = m.GetParameters().Length == 0 ? null : m.GetParameters()[0].ParameterType;
            if (arg is GameObject && typeof(Component).IsAssignableFrom(pt)) arg = ((GameObject)arg).GetComponent(pt);
            object[] args = pt == null ? new object[0]
                : new[] { arg == null || pt.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, pt) };
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Host.ReportException(e.InnerException); }
        }
    }

    [Serializable]
    public abstract class UnityEventBase : IViewValue
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>A view gives [ { "target": "@path", "method": "Name", "arg": value } ]; an "@path" arg is that object.</summary>
        public void FromView(JToken value, Func<JToken, Type, object> convert)
        {
            persistentCalls.Clear();
            foreach (JObject call in value)
                persistentCalls.Add(new PersistentCall
                {
                    target = (GameObject)convert(call["target"], typeof(GameObject)),
                    method = (string)call["method"],
                    argument = call["arg"] == null ? null : ((string)call["arg"] ?? "").StartsWith("@") ? convert(call["arg"], typeof(Object)) : ((JValue)call["arg"]).Value,
                    hasArgument = call["arg"] != null
                });
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { Listeners.Add(call); }
        List<UnityAction> Listeners { get { return listeners ?? (listeners = new List<UnityAction>()); } }

        public void Invoke()
        {
            foreach (PersistentCall c in persistentCalls.ToArray()) c.Invoke(null, false);
            foreach (UnityAction a in Listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        List<UnityAction<T0>> Listeners { get { return listeners ?? (listeners = new List<UnityAction<T0>>()); } }

        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall c in persistentCalls.ToArray()) c.Invoke(arg0, true);
            foreach (UnityAction<T0> a in Listeners.ToArray()) a(arg0);
        }
    }
}
