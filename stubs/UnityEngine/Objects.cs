// Stands in for the Unity engine: objects, components, transforms, assets and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        private string m_Name;

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        public HideFlags hideFlags { get; set; }

        private static bool IsNull(Object o) => o is null || o.m_Destroyed;

        /// <summary>
        /// A destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed here and any other object is ignored; Unity also
            // destroys a component passed to it, removing it from its GameObject.
            if (obj is GameObject gameObject)
            {
                EngineHost.Destroy(gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A component passed here throws InvalidCastException, unlike Unity, which accepts a
            // component and applies the call to its GameObject.
            Transform transform = ((GameObject)target).transform;
            while (transform.parent != null)
            {
                transform = transform.parent;
            }
            transform.gameObject.m_DontDestroyOnLoad = true;
        }

        public static GameObject Instantiate(GameObject original) => EngineHost.Instantiate(original);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = EngineHost.Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.s_Objects.Add(this);
            // Every GameObject gets a RectTransform as its transform here, while Unity gives a
            // GameObject created by this constructor a plain Transform.
            transform = (Transform)EngineHost.Attach(this, typeof(RectTransform));
        }

        public Transform transform { get; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activating wakes the components that waited for it; deactivating ends the coroutines
        /// of the components it hides.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
            {
                return;
            }
            m_ActiveSelf = value;
            if (value)
            {
                EngineHost.WakeAll();
            }
            else
            {
                EngineHost.StopHiddenCoroutines();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)EngineHost.Attach(this, typeof(T));
            EngineHost.WakeAll();
            return component;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get => m_GameObject.name;
            set => m_GameObject.name = value;
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        /// <summary>
        /// This object's component, else the first in its active children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component =>
            EngineHost.Hierarchy(m_GameObject).SelectMany(g => g.m_Components).OfType<T>().FirstOrDefault();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => m_Children.Count;

        public Vector3 position
        {
            // No scale is applied here, unlike Unity, where the parent's scale also affects the
            // world position.
            get => parent == null ? m_LocalPosition : parent.position + parent.rotation * m_LocalPosition;
            set => m_LocalPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? m_LocalRotation : parent.rotation * m_LocalRotation;
            set => m_LocalRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.m_Children.Remove(this);
            parent = newParent;
            newParent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>
        /// Moves along this transform's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        /// <summary>
        /// Turns the forward axis toward the point, keeping up toward the world's up.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.magnitude > 0)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal
        }

        [SerializeField] private Rect m_Rect;

        public Rect rect => m_Rect;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            m_Rect.width = size;
        }
    }

    public class LineRenderer : Component
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, value);
        }

        public Vector3 GetPosition(int index) => m_Positions[index];

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }
    }

    /// <summary>
    /// Camera.main here returns any active camera, while Unity returns only an enabled camera
    /// tagged MainCamera.
    /// </summary>
    public class Camera : Component
    {
        /// <summary>
        /// The first active camera, in hierarchy order.
        /// </summary>
        public static Camera main => EngineHost.FindAll<Camera>().FirstOrDefault();
    }

    public static class Application
    {
        /// <summary>
        /// Stops the host: it runs no more frames.
        /// </summary>
        public static void Quit()
        {
            EngineHost.HasQuit = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal int m_YieldFrame;
        internal float m_ResumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal string m_SceneName;

        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Clear() => s_Loaded.Clear();

        /// <summary>
        /// Reads the asset from its JSON file in the host's resources folder, null when there is
        /// none. Keys are serialized field names; a reference to another asset is its name.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(typeof(T), path) as T;

        private static Object Load(Type type, string path)
        {
            if (s_Loaded.TryGetValue(path, out Object loaded))
            {
                return loaded;
            }
            string file = Path.Combine(EngineHost.ResourcesFolder, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            s_Loaded[path] = asset;
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(file));
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                FieldInfo field = EngineHost.FindField(type, property.Name);
                field.SetValue(asset, Read(property.Value, field.FieldType));
            }
            return asset;
        }

        private static object Read(JsonElement element, Type type)
        {
            if (type.IsArray)
            {
                object[] items = element.EnumerateArray().Select(e => Read(e, type.GetElementType())).ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Load(type, element.GetString());
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, element.GetString());
            }
            return element.Deserialize(type);
        }
    }
}
