// Host part of the engine stand-in: a new start of the program in the same process (tests load the scene again)
// begins with the scripts' static fields as they were before the first start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Statics
    {
        static Dictionary<FieldInfo, object> initial;

        static bool UsesEngine(Assembly a) => a != typeof(Engine).Assembly && a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine");

        static IEnumerable<FieldInfo> Fields()
        {
            // The scripts' assembly may not be loaded yet when the first scene starts loading.
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(UsesEngine).ToList())
                foreach (var r in a.GetReferencedAssemblies())
                    try { Assembly.Load(r); } catch (Exception) { }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(UsesEngine)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral);
        }

        static object Copy(object v)
        {
            if (v is Array a) return a.Clone();
            if (v is IEnumerable && v.GetType().IsGenericType && v.GetType().GetConstructor(new[] { v.GetType() }) is ConstructorInfo copy)
                return copy.Invoke(new[] { v });
            return v;
        }

        /// <summary>The first call remembers the initial values; every later call puts them back.</summary>
        internal static void Reset()
        {
            if (initial == null)
            {
                initial = new Dictionary<FieldInfo, object>();
                foreach (var f in Fields())
                    try { initial[f] = Copy(f.GetValue(null)); } catch (Exception) { }
                return;
            }
            foreach (var pair in initial)
                try { pair.Key.SetValue(null, Copy(pair.Value)); } catch (Exception) { }
        }
    }
}
