// Stands in for UnityEngine.Object: names, instance ids, Unity's "fake null" (a destroyed object,
// or a component made with new and on no GameObject, equals null), deferred Destroy, Instantiate
// (a deep copy with Unity-like serialization) and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61
    }

    /// <summary>Unity's exception for an unassigned serialized reference.</summary>
    public partial class UnassignedReferenceException : SystemException
    {
        public UnassignedReferenceException(string message) : base(message) { }
    }

    public partial class Object
    {
        static int s_NextInstanceID;

        readonly int m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextInstanceID);
        internal bool m_Destroyed;
        internal string m_Name;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get
            {
                var c = this as Component;
                return c != null && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
            }
            set
            {
                var c = this as Component;
                if (c != null && c.m_GameObject != null) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, (Object)other);
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed || a is Component ac && ac.m_GameObject is null;
            bool bNull = b is null || b.m_Destroyed || b is Component bc && bc.m_GameObject is null;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

        // ---- Destruction ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>Destroys at the end of the frame (or t seconds later); until then the object is usable.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.m_Destroyed) return;
            StandIn.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { StandIn.DestroyNow(obj); }

        /// <summary>
        /// Does nothing in this stub, whereas Unity keeps the target alive when a new scene is
        /// loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return StandInClone.Clone(original, null, true, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)StandInClone.Clone(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)StandInClone.Clone(original, null, true, true, position, rotation);
        }

        // ---- Find ----

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in StandIn.FindLive(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    /// <summary>Not Unity API: the copy that Instantiate makes, and which fields Unity's serializer keeps.</summary>
    internal static class StandInClone
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_PlainStructs = new Dictionary<Type, bool>();
        const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (original is null || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null) return CloneAsset(original);

            var remap = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            StandIn.s_SuspendLifecycle++;
            try
            {
                root = CloneTree(source, remap, pairs);
                foreach (var p in pairs)
                    CopyFields(p.Key, p.Value, remap);
                root.m_Name = source.m_Name + "(Clone)";
                Transform rt = root.m_Transform, st = source.m_Transform;
                if (parent != null) rt.SetParent(parent, false);
                if (hasPose)
                {
                    rt.position = pos;
                    rt.rotation = rot;
                }
                else if (parent == null || worldStays)
                {
                    rt.position = st.position;
                    rt.rotation = st.rotation;
                }
            }
            finally
            {
                StandIn.s_SuspendLifecycle--;
            }
            if (root.activeInHierarchy) StandIn.ActivateTree(root);
            return remap[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> remap, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.m_Name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            if (src.m_Transform is RectTransform) go.ReplaceTransform(new RectTransform());
            go.m_Transform.CopyLocalFrom(src.m_Transform);
            remap[src] = go;
            remap[src.m_Transform] = go.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var copy = (Component)Create(c.GetType());
                go.Attach(copy);
                remap[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, remap, pairs);
                cc.m_Transform.AttachTo(go.m_Transform);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Create(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object> { { original, copy } });
            copy.m_Name = original.m_Name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            return copy;
        }

        internal static object Create(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Returned by CopyValue for a value that is not copied (the copy keeps its own).</summary>
        static readonly object Keep = new object();

        static void CopyFields(object src, object dst, Dictionary<Object, Object> remap)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), remap, 0);
                if (v != Keep) f.SetValue(dst, v);
            }
        }

        /// <summary>A type of the engine stand-in: its whole state is copied, as Unity copies native state.</summary>
        internal static bool IsEngineType(Type t)
        {
            string ns = t.Namespace;
            return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        /// <summary>The fields a copy keeps: for game types, Unity's serialized fields (public or
        /// [SerializeField], not [NonSerialized], of a serializable type); for engine types every
        /// field but delegates. Never readonly fields nor the bookkeeping of Object/Component/Behaviour/Transform.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                FieldInfo[] result;
                if (s_Fields.TryGetValue(type, out result)) return result;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !typeof(Transform).IsAssignableFrom(t); t = t.BaseType)
                {
                    bool engine = IsEngineType(t);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || HoldsDelegates(f.FieldType)) continue;
                        if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))) continue;
                        list.Add(f);
                    }
                }
                result = list.ToArray();
                s_Fields[type] = result;
                return result;
            }
        }

        static bool HoldsDelegates(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            return e != null && typeof(Delegate).IsAssignableFrom(e);
        }

        /// <summary>Element type of an array or List&lt;T&gt;, else null.</summary>
        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        /// <summary>Unity's rule for a field type of a game script.</summary>
        internal static bool IsSerializable(Type t)
        {
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializable(e);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            if (t.IsValueType && IsEngineType(t)) return true;
            return IsMarkedSerializable(t);
        }

        static bool IsMarkedSerializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        internal static object CopyValue(object value, Dictionary<Object, Object> remap, int depth)
        {
            if (value == null) return null;
            Object o = value as Object;
            if (!(o is null))
            {
                Object mapped;
                return remap.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (depth > MaxDepth) return Keep;
            if (t.IsArray)
            {
                var src = (Array)value;
                Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    arr.SetValue(CopyElement(src.GetValue(i), remap, depth + 1), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    list.Add(CopyElement(item, remap, depth + 1));
                return list;
            }
            if (t.IsValueType)
            {
                if (IsPlainStruct(t)) return value;
                object copy = Activator.CreateInstance(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CopyElement(f.GetValue(value), remap, depth + 1));
                return copy;
            }
            if (t.Assembly == typeof(object).Assembly || !(IsEngineType(t) || IsMarkedSerializable(t)))
                return Keep;
            object result = Create(t);
            foreach (FieldInfo f in SerializedFields(t))
            {
                object v = CopyValue(f.GetValue(value), remap, depth + 1);
                if (v != Keep) f.SetValue(result, v);
            }
            return result;
        }

        // Inside an array, list or struct a value that is not copied stays shared.
        static object CopyElement(object value, Dictionary<Object, Object> remap, int depth)
        {
            object v = CopyValue(value, remap, depth);
            return v == Keep ? value : v;
        }

        // A struct with no reference inside (Vector3, Color, ...) is copied as it is.
        static bool IsPlainStruct(Type t)
        {
            lock (s_PlainStructs)
            {
                bool plain;
                if (s_PlainStructs.TryGetValue(t, out plain)) return plain;
                s_PlainStructs[t] = true;
                plain = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type ft = f.FieldType;
                    if (ft.IsPrimitive || ft.IsEnum) continue;
                    if (ft.IsValueType && ft != t && IsPlainStruct(ft)) continue;
                    plain = false;
                    break;
                }
                s_PlainStructs[t] = plain;
                return plain;
            }
        }
    }
}
