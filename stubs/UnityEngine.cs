// Stand-in for the Unity engine (UnityEngine): game objects, components, their lifecycle and the
// services the game's scripts call. No renderer, no physics, no real sound; EngineLoop, Input's
// PressMouse/ReleaseMouse and the settable paths and screen size are the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // a destroyed object compares equal to null, as in Unity
        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, null) || ReferenceEquals(b, null) ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroys at once and calls no OnDestroy; Unity waits until the end of the current frame
        /// and calls OnDestroy. A destroyed component also leaves its object's list immediately
        /// here.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        // one scene only: nothing to keep
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// The clone keeps the source's name, where Unity adds "(Clone)". Every instance field is
        /// copied, private unserialized ones included, while Unity copies only serialized fields.
        /// The clone's transform takes just position, scale and rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, clones);
            foreach (KeyValuePair<Object, Object> pair in clones)
                if (pair.Key is Component component && !(component is Transform))
                    CopyFields(component, pair.Value, clones);
            clone.transform.SetParent(parent);
            clone.SetActive(source.activeSelf);
            return (T)clones[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> clones)
        {
            GameObject clone = new GameObject(source.name, false, source.transform.GetType());
            clones[source] = clone;
            clones[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.rotation = source.transform.rotation;
            foreach (Component component in source.components)
                if (!(component is Transform))
                    clones[component] = clone.Attach(component.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, clones);
                childClone.transform.SetParent(clone.transform);
                childClone.SetActive(child.gameObject.activeSelf);
            }
            return clone;
        }

        // field by field, with references inside the copied hierarchy pointed at their clones
        private static void CopyFields(object source, object clone, Dictionary<Object, Object> clones)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(source);
                    field.SetValue(clone, value is Object o && clones.TryGetValue(o, out Object mapped) ? mapped : value);
                }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active;

        public Transform transform { get; }

        public GameObject(string name, params Type[] components) : this(name, true, components) { }

        internal GameObject(string name, bool active, params Type[] components)
        {
            this.name = name;
            this.active = active;
            EngineLoop.objects.Add(this);
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake runs here on activation; Unity also calls OnEnable, and OnDisable when
        /// deactivating, and this stub calls neither.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            EngineLoop.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type)
        {
            Component component = Attach(type);
            if (activeInHierarchy)
                EngineLoop.Awake(component);
            return component;
        }

        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                EngineLoop.behaviours.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() => activeInHierarchy
            ? GetComponents<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray()
            : new T[0];

        // calls the method, of any access, on every component that has it
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = EngineLoop.Find(component.GetType(), methodName);
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
        }

        internal void DestroyTree()
        {
            destroyed = true;
            foreach (Component component in components)
                component.destroyed = true;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopRoutine(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private float angle;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent; Unity's
        /// SetParent(parent) keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            EngineLoop.Wake(gameObject);
        }

        public Vector3 position
        {
            // Adds the parent positions only; Unity also applies each parent's rotation and scale.
            get => ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.position + localPosition;
            set => localPosition = ReferenceEquals(parentTransform, null) ? value : value - parentTransform.position;
        }

        // rotation about z is all the game uses
        public Quaternion rotation { get => Quaternion.AboutZ(angle); set => angle = value.eulerAngles.z; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => angle = value.z; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeAll = FreezePosition | FreezeRotation
    }

    // holds its constraints; nothing is simulated
    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// The length, channels and frequency arguments are ignored; the clip has only a name,
        /// unlike Unity, which creates a clip of that size.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    // plays nothing: a played clip is written as an [audio] line
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("[audio] " + clip?.name);
        }

        public void Stop() => isPlaying = false;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Abs(float f) => Math.Abs(f);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// Excludes max, like value below, which stays under 1; Unity's float Range and value both
        /// include their upper bounds.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
        public static float value => (float)generator.NextDouble();
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s, while Unity measures each frame's real duration.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // touches are not simulated; the host presses and releases the mouse button 0
    public static class Input
    {
        private static bool down;
        private static bool up;

        public static int touchCount => 0;
        public static Touch GetTouch(int index) => new Touch();
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static void PressMouse() => down = true;
        public static void ReleaseMouse() => up = true;
        internal static void Clear() => down = up = false;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Application
    {
        private static string persistentPath;

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string persistentDataPath
        {
            get
            {
                string path = persistentPath ?? Path.Combine(dataPath, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
            set => persistentPath = value;
        }
    }

    // reads <dataPath>/Resources: <path>.png gives a Sprite, <path>.json a ScriptableObject
    public static class Resources
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (typeof(Sprite).IsAssignableFrom(type) && File.Exists(file + ".png"))
                return new Sprite { name = Path.GetFileName(path) };
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
                return (Object)JsonSerializer.Deserialize(File.ReadAllText(file + ".json"), type, options);
            return null;
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
    }

    // the host's frame loop: Start, Update, coroutines and tweens in game time
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;

        // one frame of 1/60 s
        public static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.awoken && !behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.started && Runs(behaviour))
                    Call(behaviour, "Update");
            foreach (Coroutine routine in routines.ToArray())
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
                    routines.Remove(routine);
                else if (routine.frame <= frame && routine.time <= Time.time && routines.Contains(routine))
                    Advance(routine);
            Input.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / Time.deltaTime - 0.001f); i > 0; i--)
                Step();
        }

        // destroys every object and sets time, input and the plug-ins back
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                go.DestroyTree();
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            frame = 0;
            Time.time = 0;
            Input.Clear();
            Social.Active = null;
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            GooglePlayGames.PlayGamesPlatform.instance = null;
        }

        private static bool Runs(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            routines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopRoutine(MonoBehaviour owner, IEnumerator routine) => routines.RemoveAll(c => ReferenceEquals(c.owner, owner) && ReferenceEquals(c.routine, routine));

        // runs to the next yield: null waits a frame, WaitForSeconds that much game time
        private static void Advance(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                routines.Remove(coroutine);
                return;
            }
            coroutine.frame = frame + 1;
            // Only WaitForSeconds delays by time; any other yield, a nested coroutine included,
            // waits one frame, while Unity waits for a nested coroutine to finish.
            coroutine.time = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        // Awake for every component not yet awake once its object is active in the hierarchy
        internal static void Wake(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
                return;
            foreach (Component component in go.components.ToArray())
                if (!component.awoken && !component.destroyed && !go.destroyed)
                    Awake(component);
            foreach (Transform child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        internal static void Awake(Component component)
        {
            component.awoken = true;
            if (component is MonoBehaviour)
            {
                FillSerializedFields(component);
                Call(component, "Awake");
            }
        }

        // as Unity's serializer: null [Serializable] fields and array elements get new instances
        private static void FillSerializedFields(object target)
        {
            for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                        continue;
                    object value = field.GetValue(target);
                    if (value == null && Serialized(field.FieldType))
                        field.SetValue(target, Activator.CreateInstance(field.FieldType));
                    else if (value is Array array && Serialized(field.FieldType.GetElementType()))
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) == null)
                                array.SetValue(Activator.CreateInstance(field.FieldType.GetElementType()), i);
                }
        }

        private static bool Serialized(Type type) => type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type != typeof(string)
            && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;

        private static void Call(object target, string methodName) => Find(target.GetType(), methodName)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);

        // a method found by name on the class or its bases, of any access
        internal static MethodInfo Find(Type type, string methodName)
        {
            if (methods.TryGetValue((type, methodName), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName);
            return methods[(type, methodName)] = found;
        }
    }
}
