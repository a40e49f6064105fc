// Part of the stand-in for UnityEngine's script messages: finds message methods by reflection as Unity does (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        // All overloads named name on the most-derived type that declares one (public or private).
        internal static MethodInfo[] FindAll(Type type, string name)
        {
            lock (s_Cache)
            {
                MethodInfo[] found;
                if (s_Cache.TryGetValue((type, name), out found)) return found;
                found = Array.Empty<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    List<MethodInfo> list = null;
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                        if (list == null) list = new List<MethodInfo>();
                        list.Add(m);
                    }
                    if (list != null) { found = list.ToArray(); break; }
                }
                s_Cache[(type, name)] = found;
                return found;
            }
        }

        // The overload that takes no argument (or, for message calls with an argument, the one that accepts it).
        internal static MethodInfo FindOne(Type type, string name, object arg)
        {
            MethodInfo noArg = null;
            foreach (MethodInfo m in FindAll(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) noArg = m;
                else if (arg != null ? ps[0].ParameterType.IsInstanceOfType(arg) : !ps[0].ParameterType.IsValueType) return m;
            }
            if (noArg != null) return noArg;
            foreach (MethodInfo m in FindAll(type, name))
                if (m.GetParameters().Length == 1 && arg == null) return m;
            return null;
        }

        internal static bool Has(MonoBehaviour target, string name)
        {
            foreach (MethodInfo m in FindAll(target.GetType(), name))
                if (m.GetParameters().Length == 0) return true;
            return false;
        }

        // Calls target.name() (or name(arg)); exceptions are logged as Unity does, never thrown to the caller.
        internal static bool Send(Object target, string name, object arg, out object result)
        {
            result = null;
            MethodInfo m = FindOne(target.GetType(), name, arg);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1) args = new object[] { arg != null ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return true;
        }

        internal static bool Send(Object target, string name, object arg)
        {
            object result;
            return Send(target, name, arg, out result);
        }
    }
}
