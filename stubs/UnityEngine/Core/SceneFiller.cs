// Stand-in for what Unity's scene and prefab files hold (Unity engine): since no scene file exists,
// a scene object's serialized fields are filled as its scene would fill them, and Instantiate copies
// serialized fields with references inside the copied hierarchy re-pointed to the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Marks a stand-in's field that its scene object always has set (other stand-in fields are left as they are).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class SetInSceneAttribute : Attribute
    {
    }

    internal static class SceneFiller
    {
        private const int MaxDepth = 12;

        // Engine and plugin stand-ins keep their state in fields of their own: all of them are copied, none filled.
        private static bool IsStandIn(Type type)
        {
            return type.Assembly == typeof(Object).Assembly || type.Assembly.GetName().Name == "Plugins";
        }

        private static object NewInstance(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false);
        }

        #region Copy

        private static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    if (IsStandIn(t) ? !field.IsInitOnly : JsonUtility.IsSerializedField(field) && IsCopiedType(field.FieldType)) yield return field;
                }
            }
        }

        private static bool IsCopiedType(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) || JsonUtility.IsSerializableType(type)
                || (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsCopiedType(type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0]);
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var field in CopiedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object obj) return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            if (map.TryGetValue(value, out var done)) return done;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (IsSerializableClass(type) || IsStandIn(type) && type.IsClass)
            {
                var copy = NewInstance(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        #endregion

        #region Fill

        internal static void FillObject(GameObject go)
        {
            FillObject(go, 0);
        }

        private static void FillObject(GameObject go, int depth)
        {
            for (int i = 0; i < go.ComponentList.Count; i++)
            {
                var type = go.ComponentList[i].GetType();
                if (IsStandIn(type)) continue;
                ScriptExpectations.Provide(go, type, null);
            }
            foreach (var component in go.ComponentList.ToArray()) FillFields(component, go, depth);
        }

        private static void FillFields(object target, GameObject owner, int depth)
        {
            foreach (var field in JsonUtility.SerializedFields(target.GetType()))
            {
                if (field.IsDefined(typeof(NonSerializedAttribute))) continue;
                if (IsStandIn(field.DeclaringType) && !field.IsDefined(typeof(SetInSceneAttribute))) continue;
                var value = field.GetValue(target);
                var filled = FillValue(field.FieldType, value, field.Name.TrimStart('_'), owner, depth);
                field.SetValue(target, filled);
                if (value == null && filled != null && IsPlace(field.FieldType) && target is Component script)
                {
                    var place = filled as GameObject ?? ((Component)filled).gameObject;
                    if (place.transform.parent == owner.transform)
                    {
                        ScriptExpectations.Provide(place, script.GetType(), field.Name);
                        FillObject(place, depth + 1);
                    }
                }
            }
        }

        private static bool IsPlace(Type type)
        {
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        private static object FillValue(Type type, object value, string name, GameObject owner, int depth)
        {
            if (type == typeof(string)) return value ?? "";
            // A mask left at 0 is set to -1, which is every layer. Unity loads a mask that the
            // scene leaves at 0 as 0, which matches no layer.
            if (type == typeof(LayerMask)) return ((LayerMask)value).value == 0 ? (LayerMask)(-1) : value;
            if (type == typeof(AnimationCurve)) return value ?? new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            // A null GameObject or component field gets a component of its type from the owner or
            // one of its parents, or else a new child made by MakePlace. In Unity, a reference
            // that the scene leaves unset stays null.
            if (IsPlace(type)) return value ?? MakePlace(type, name, owner, depth);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (value != null || type.IsAbstract) return value;
                // A null field of a concrete ScriptableObject type gets a new instance, and that
                // instance's own fields are then filled. Unity leaves such a field null.
                var asset = ScriptableObject.CreateInstance(type);
                FillFields(asset, owner, depth + 1);
                return asset;
            }
            // A null field of a concrete asset type, or of Texture, gets a placeholder from
            // EngineHost. Unity leaves an unset asset reference null.
            if (typeof(Object).IsAssignableFrom(type)) return value ?? (type.IsAbstract && type != typeof(Texture) ? null : EngineHost.CreatePlaceholder(type));
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return FillCollection(type, (IList)value, name, owner, depth);
            }
            if (IsSerializableClass(type) && !IsStandIn(type) && depth < MaxDepth)
            {
                value = value ?? NewInstance(type);
                FillFields(value, owner, depth + 1);
            }
            return value;
        }

        // Places and art get two elements when the code leaves none; serializable elements are filled.
        private static object FillCollection(Type type, IList list, string name, GameObject owner, int depth)
        {
            var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var items = list == null ? new List<object>() : list.Cast<object>().ToList();
            bool twoOfThem = IsPlace(element) && !IsOnBranch(element, owner) || typeof(Object).IsAssignableFrom(element) && !typeof(ScriptableObject).IsAssignableFrom(element);
            // A null or empty array or list of places or assets gets two elements, and each is
            // then filled. Unity loads it as an empty collection.
            if (items.Count == 0 && twoOfThem && depth < MaxDepth && !element.IsAbstract) items.AddRange(new object[] { null, null });
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] == null || IsSerializableClass(element)) items[i] = FillValue(element, items[i], name + "[" + i + "]", owner, depth);
            }
            if (type.IsArray)
            {
                var array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var filled = (IList)Activator.CreateInstance(type);
            foreach (var item in items) filled.Add(item);
            return filled;
        }

        private static bool IsOnBranch(Type type, GameObject owner)
        {
            if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform)) return false;
            for (var t = owner.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent(type) != null) return true;
            }
            return false;
        }

        // A component field reuses a component of its type higher up the same branch, else gets a new child.
        private static object MakePlace(Type type, string name, GameObject owner, int depth)
        {
            if (type != typeof(GameObject) && type != typeof(Transform) && type != typeof(RectTransform))
            {
                for (var t = owner.transform; t != null; t = t.parent)
                {
                    var found = t.gameObject.GetComponent(type);
                    if (found != null) return found;
                }
            }
            if (depth >= MaxDepth || type.IsAbstract || type.IsInterface) return null;

            var child = new GameObject(name);
            if (owner.transform is RectTransform || type == typeof(RectTransform)) child.AddComponent<RectTransform>();
            child.transform.SetParentSilently(owner.transform);
            if (type == typeof(GameObject)) return child;
            var component = EngineHost.AddSceneComponent(child, type);
            FillObject(child, depth + 1);
            return component;
        }

        #endregion
    }
}
