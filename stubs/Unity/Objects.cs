// Stand-in for Unity's object model (UnityEngine): objects, components, transforms, time, cursor,
// preferences and the other small services the game calls. Plays and draws nothing; written here,
// not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of what the engine keeps; Destroy, Instantiate and the object searches live here.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Destroys a GameObject and its children at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy((GameObject) obj);
        }

        /// <summary>
        /// Copies original as a child of parent, keeping its local pose.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent) =>
            Engine.Copy(original, parent, original.transform.localPosition, original.transform.localRotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Copy(original, null, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// An object of the scene: a name, a layer, a tag, a Transform and components.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live;
        internal bool destroyed;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T) Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour) Engine.Sync(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches this object and then its children, active ones only.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy) return null;
            return GetComponent<T>() ?? transform.children
                .Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        internal bool awoken;
        internal bool started;
        internal bool on;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Engine.Sync(this);
            }
        }
    }

    /// <summary>
    /// A script: the engine sends it messages by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Position, rotation and scale, local to the parent.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the world pose, as SetParent does.
        /// </summary>
        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            var (worldPosition, worldRotation, worldScale) = (position, rotation, lossyScale);
            Attach(newParent);
            position = worldPosition;
            rotation = worldRotation;
            localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
        }

        internal void Attach(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point) =>
            Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);

        public void Rotate(Vector3 eulers)
        {
            localRotation *= Quaternion.Euler(eulers);
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    /// <summary>
    /// The main camera is the first active one tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    /// <summary>
    /// Draws nothing; holds the material that gives the colour.
    /// </summary>
    public class Renderer : Component
    {
        public Material material;
    }

    /// <summary>
    /// A named colour.
    /// </summary>
    public class Material : Object
    {
        public Color color;
    }

    /// <summary>
    /// A data asset.
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// A coroutine yields this to wait in scaled time.
    /// </summary>
    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Time scaled by timeScale; deltaTime is the fixed step inside FixedUpdate.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    /// <summary>
    /// Writes to the console; rays are not drawn.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color = default)
        {
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    /// <summary>
    /// The cursor's state; it stays at the screen centre.
    /// </summary>
    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    /// <summary>
    /// Quit tells those listening to quitting, and the start ends the run.
    /// </summary>
    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    /// <summary>
    /// Preferences, kept in memory.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, float> Values = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue = 0) => Values.GetValueOrDefault(key, defaultValue);

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }
    }

    public enum KeyCode
    {
        LeftShift
    }

    /// <summary>
    /// The legacy input manager, reading the same controls as the Input System.
    /// </summary>
    public static class Input
    {
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => InputSystem.InputSystem.Read("<Gamepad>/leftStick").x,
            "Vertical" => InputSystem.InputSystem.Read("<Gamepad>/leftStick").y,
            "Mouse X" => InputSystem.InputSystem.Read("<Mouse>/delta").x,
            "Mouse Y" => InputSystem.InputSystem.Read("<Mouse>/delta").y,
            _ => 0
        };

        public static bool GetKey(KeyCode key)
        {
            var name = key.ToString();
            return InputSystem.InputSystem.Read("<Keyboard>/" + char.ToLower(name[0]) + name.Substring(1)) != Vector2.zero;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(params Type[] types)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }
}
