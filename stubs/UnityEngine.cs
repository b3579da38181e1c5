// Stand-in for Unity: the engine core that the scripts call (objects, hierarchy, components,
// coroutines, math, screen and input state). The frame loop that drives it is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        // A destroyed object tests false and equals null, as in the engine
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = a, bAlive = b;
            if (!aAlive || !bAlive)
            {
                return aAlive == bAlive;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Unity's Object.ToString appends the type in parentheses; this stub gives the bare name.
        /// A component's name is never set here, so it reads null, whereas in Unity it is its
        /// GameObject's name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        // Destroy takes effect at the end of the frame
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        // Clones the whole hierarchy; fields pointing inside the original point at the clone's counterparts
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    CopyFields(source, (Component)pair.Value, map);
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent);
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.activeSelf = source.activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parent = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour behaviour)
            {
                ((Behaviour)target).enabledField = behaviour.enabledField;
            }
            // Only public fields are copied, so a private field marked SerializeField keeps its
            // default, unlike Unity. An array field ends up sharing the original's array, whereas
            // Unity's clone gets its own copy.
            foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Listeners added at run time are not copied: the clone keeps its own event
                if (typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType))
                {
                    continue;
                }
                field.SetValue(target, MapValue(field.GetValue(source), map));
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out Object mapped))
            {
                return mapped;
            }
            if (value is IList list && !(value is Array))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            if (component is Behaviour behaviour)
            {
                Engine.Refresh(behaviour);
            }
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.RefreshTree(this);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, whereas Unity throws.
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // The object itself first, then its nearest parents
        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            // Unlike Unity's default, components on inactive objects are returned here too.
            for (Transform t = transform; t != null; t = t.parent)
            {
                found.AddRange(t.gameObject.components.OfType<T>());
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentsInParent<T>().FirstOrDefault();
        }

        // Depth first, the object itself first; inactive objects are skipped
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found);
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return gameObject.GetComponentsInParent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        // Host input as the event system delivers it; true when this component handles the event type
        internal virtual bool OnEvent(EventSystems.EventTriggerType type, EventSystems.PointerEventData data)
        {
            return false;
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; internal set; }
        internal List<Transform> children = new List<Transform>();

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            Engine.RefreshTree(gameObject);
        }

        public void SetAsLastSibling()
        {
            // A root transform has no parent, so this throws here, while Unity reorders it among
            // the scene's root objects.
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken, started, onEnableCalled;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                enabledField = value;
                Engine.Refresh(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && !destroyed && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Advance(coroutine);
            if (!coroutine.finished)
            {
                Engine.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Engine.coroutines.Where(c => c.owner == this))
            {
                coroutine.finished = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool finished;
        internal int lastFrame = -1;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> handlers;
        public bool isDone { get; private set; }

        // A handler added after completion runs at once
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else handlers += value;
            }
            remove { handlers -= value; }
        }

        internal void Complete()
        {
            isDone = true;
            handlers?.Invoke(this);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            // Unity also logs the stack trace; this stub prints only the type name and message.
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            // Unity's Vector3 equality is approximate and treats very close vectors as equal; this
            // stub compares exactly.
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }
    }

    public static class Application
    {
        // The data folder that the start is given
        public static string streamingAssetsPath;
    }

    public static class Resources
    {
        // Inactive objects too
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            // Unity's version also returns assets and other objects outside the scene; here only
            // components of live GameObjects are found.
            return Engine.objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            // Newtonsoft also writes public properties, which Unity's JsonUtility leaves out.
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public byte[] data;
    }

    public class Material : Object
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        internal Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            ints = new Dictionary<string, int>(source.ints);
        }

        public void SetInt(string property, int value)
        {
            ints[property] = value;
        }

        public int GetInt(string property)
        {
            return ints.TryGetValue(property, out int value) ? value : 0;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string parameter)
        {
            return bools.TryGetValue(parameter, out bool value) && value;
        }

        public void SetBool(string parameter, bool value)
        {
            bools[parameter] = value;
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public struct Resolution
    {
        public int width, height;

        public override string ToString()
        {
            return width + " x " + height;
        }
    }

    // The window and the monitor, set by the host
    public static class Screen
    {
        public static int width, height;
        public static Resolution currentResolution;
        public static bool fullScreen;
        public static FullScreenMode fullScreenMode = FullScreenMode.Windowed;

        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            // Unity applies a new resolution when the frame ends; here width and height change at
            // once.
            width = newWidth;
            height = newHeight;
            fullScreen = fullscreen;
        }
    }

    public static class Input
    {
        // Set by the host
        public static Vector3 mousePosition;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        Disabled,
        Never,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }
}
