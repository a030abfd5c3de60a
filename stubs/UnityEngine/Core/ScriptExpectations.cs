// Stand-in for what Unity's scene files put on an object (Unity engine): the components a script
// fetches with GetComponent<T>() / GetComponentInChildren<T>() from its own object, or from the
// object of one of its fields, were on that object in the scene. They are read from the scripts'
// compiled code, so that a filled scene object carries them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    internal static class ScriptExpectations
    {
        private static readonly Dictionary<short, OpCode> Codes = typeof(OpCodes)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (OpCode)f.GetValue(null))
            .ToDictionary(o => o.Value);

        // Marks the types fetched with GetComponentInChildren: a child of the object holds them.
        private const string InChildren = "/children";

        // Per script type: field name (or "" for the script's own object), with InChildren when fetched
        // from the children -> the component types fetched there.
        private static readonly Dictionary<Type, Dictionary<string, HashSet<Type>>> Scanned = new Dictionary<Type, Dictionary<string, HashSet<Type>>>();

        /// <summary>Gives the object the components a script fetches from it (field null: the script's own object).</summary>
        internal static void Provide(GameObject go, Type script, string field)
        {
            // Unity adds no components for a script's GetComponent calls, and those calls give
            // null when the scene object lacks the component. Here each type that Scan found is
            // added to the object. A child is made for each type fetched from the children, unless
            // a component of that type is already under the object.
            var found = Scan(script);
            if (found.TryGetValue(field ?? "", out var types))
            {
                foreach (var type in types) EngineHost.AddSceneComponent(go, type);
            }
            if (found.TryGetValue((field ?? "") + InChildren, out types))
            {
                foreach (var type in types)
                {
                    if (go.GetComponentsInChildren(type, true).Length > 0) continue;
                    var child = new GameObject(type.Name);
                    if (go.transform is RectTransform) child.AddComponent<RectTransform>();
                    child.transform.SetParentSilently(go.transform);
                    EngineHost.AddSceneComponent(child, type);
                }
            }
        }

        private static Dictionary<string, HashSet<Type>> Scan(Type script)
        {
            if (Scanned.TryGetValue(script, out var found)) return found;
            found = new Dictionary<string, HashSet<Type>>();
            Scanned[script] = found;
            for (var t = script; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ScanMethod(method, found);
                }
            }
            return found;
        }

        // Looks for: this.GetComponent<T>(), this.gameObject.GetComponent<T>(), this._field.GetComponent<T>()
        // and this._field.gameObject.GetComponent<T>() (and GetComponentInChildren<T>).
        private static void ScanMethod(MethodInfo method, Dictionary<string, HashSet<Type>> found)
        {
            var instructions = Read(method);
            for (int i = 0; i + 1 < instructions.Count; i++)
            {
                // A fetch is matched only when made directly on this, on this.gameObject or on a
                // field of this. A fetch through a local, a parameter or a property adds nothing.
                if (instructions[i].Key != OpCodes.Ldarg_0) continue;
                int next = i + 1;
                string field = "";
                if (instructions[next].Key == OpCodes.Ldfld)
                {
                    field = Resolve(method, m => m.ResolveField(instructions[next].Value))?.Name;
                    if (field == null) continue;
                    next++;
                }
                if (next < instructions.Count && IsCall(method, instructions[next], "get_gameObject")) next++;
                if (next >= instructions.Count) continue;
                var fetch = CalledMethod(method, instructions[next]);
                if (fetch == null || !fetch.IsGenericMethod || (fetch.Name != "GetComponent" && fetch.Name != "GetComponentInChildren")) continue;
                var type = fetch.GetGenericArguments()[0];
                // Transform is skipped because every GameObject already has one.
                if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) continue;
                if (fetch.Name == "GetComponentInChildren") field += InChildren;
                if (!found.TryGetValue(field, out var types)) found[field] = types = new HashSet<Type>();
                types.Add(type);
            }
        }

        private static bool IsCall(MethodInfo method, KeyValuePair<OpCode, int> instruction, string name)
        {
            var called = CalledMethod(method, instruction);
            return called != null && called.Name == name;
        }

        private static MethodBase CalledMethod(MethodInfo method, KeyValuePair<OpCode, int> instruction)
        {
            if (instruction.Key != OpCodes.Call && instruction.Key != OpCodes.Callvirt) return null;
            return Resolve(method, m => m.ResolveMethod(instruction.Value, method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null, null)) as MethodBase;
        }

        private static MemberInfo Resolve(MethodInfo method, Func<Module, MemberInfo> resolve)
        {
            try
            {
                return resolve(method.Module);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        // The method's instructions: each opcode with its 4-byte operand (a token), or 0.
        private static List<KeyValuePair<OpCode, int>> Read(MethodInfo method)
        {
            var list = new List<KeyValuePair<OpCode, int>>();
            var il = method.GetMethodBody()?.GetILAsByteArray();
            if (il == null) return list;
            int pos = 0;
            while (pos < il.Length)
            {
                short value = il[pos++];
                if (value == 0xFE && pos < il.Length) value = (short)(0xFE00 | il[pos++]);
                if (!Codes.TryGetValue(value, out var code)) break;
                int operand = 0;
                switch (code.OperandType)
                {
                    case OperandType.InlineNone:
                        break;
                    case OperandType.ShortInlineBrTarget:
                    case OperandType.ShortInlineI:
                    case OperandType.ShortInlineVar:
                        pos += 1;
                        break;
                    case OperandType.InlineVar:
                        pos += 2;
                        break;
                    case OperandType.InlineI8:
                    case OperandType.InlineR:
                        pos += 8;
                        break;
                    case OperandType.InlineSwitch:
                        pos += 4 + 4 * BitConverter.ToInt32(il, pos);
                        break;
                    default:
                        operand = BitConverter.ToInt32(il, pos);
                        pos += 4;
                        break;
                }
                list.Add(new KeyValuePair<OpCode, int>(code, operand));
            }
            return list;
        }
    }
}
