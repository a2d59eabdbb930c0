// Stand-in for Unity's player loop (UnityEngine): keeps the loaded scene's objects, sends their
// messages frame by frame, runs coroutines, copies prefabs and loads scenes. The start sets the
// project up here and drives the frames. Written here, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: project settings, the scene list and the frames.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// A frame and a physics step both last 0.02 s.
        /// </summary>
        public const float Step = 0.02f;

        /// <summary>
        /// Layer names by number, Unity's built-in ones first; the start names the game's own.
        /// </summary>
        public static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>
        /// The build's scenes: each builds its objects in code.
        /// </summary>
        public static Action[] Scenes;

        public static int Scene { get; private set; } = -1;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static int? SceneToLoad;

        private static readonly List<GameObject> ToDestroy = new List<GameObject>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double wake)> Coroutines =
            new List<(MonoBehaviour, IEnumerator, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool _building;
        private static double _time;
        private static double _physicsDue;

        static Engine()
        {
            Array.Resize(ref Layers, 32);
        }

        /// <summary>
        /// Runs one frame: Start, the physics steps that are due with FixedUpdate, Update, coroutines,
        /// OnMouseOver, then destruction and a pending scene load.
        /// </summary>
        public static void Frame()
        {
            var deltaTime = Step * Time.timeScale;
            _time += deltaTime;
            Time.time = (float) _time;
            Time.deltaTime = deltaTime;
            StartScripts();
            for (_physicsDue += deltaTime; _physicsDue >= Step - 1e-6; _physicsDue -= Step)
            {
                Time.deltaTime = Step;
                foreach (var script in Scripts().Where(s => s.started)) Send(script, "FixedUpdate");
                Physics.Simulate();
                Time.deltaTime = deltaTime;
            }
            foreach (var script in Scripts().Where(s => s.started)) Send(script, "Update");
            foreach (var coroutine in Coroutines.ToList().Where(c => c.wake <= _time))
            {
                Coroutines.Remove(coroutine);
                if (!coroutine.owner.gameObject.destroyed) StartCoroutine(coroutine.owner, coroutine.routine);
            }
            var eye = Camera.main?.transform;
            if (eye != null && Physics.Raycast(eye.position, eye.forward, out var hit, float.PositiveInfinity, ~0))
            {
                SendMessage(hit.collider.gameObject, "OnMouseOver", null);
            }
            foreach (var gameObject in ToDestroy.ToList()) DestroyNow(gameObject);
            ToDestroy.Clear();
            if (SceneToLoad is int index) Load(index);
        }

        private static void StartScripts()
        {
            foreach (var script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
        }

        /// <summary>
        /// Keeps an object, with its children, out of the scene, as a prefab to copy.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            Objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children) Prefab(child.gameObject);
            return gameObject;
        }

        internal static void Add(GameObject gameObject)
        {
            gameObject.live = !_building;
            Objects.Add(gameObject);
        }

        private static IEnumerable<MonoBehaviour> Scripts() =>
            Objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(s => s.on);

        /// <summary>
        /// Awake when the object is first active, then OnEnable or OnDisable as the script turns on or off.
        /// </summary>
        internal static void Sync(Behaviour behaviour)
        {
            var gameObject = behaviour.gameObject;
            var active = gameObject.live && gameObject.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
                active = gameObject.live && gameObject.activeInHierarchy;
            }
            var on = active && behaviour.isEnabled;
            if (on == behaviour.on) return;
            behaviour.on = on;
            Send(behaviour, on ? "OnEnable" : "OnDisable");
        }

        internal static void Sync(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<Behaviour>().ToList()) Sync(behaviour);
            foreach (var child in gameObject.transform.children.ToList()) Sync(child.gameObject);
        }

        /// <summary>
        /// Calls the script's method of that name, private ones too; an exception is logged and the
        /// frame goes on.
        /// </summary>
        private static void Send(Behaviour behaviour, string message, object argument = null)
        {
            var key = (behaviour.GetType(), message);
            if (!Methods.TryGetValue(key, out var method))
            {
                Methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log($"{e.InnerException?.GetType().Name}: {e.InnerException?.Message} ({key.Item1.Name}.{message})");
            }
        }

        /// <summary>
        /// Sends a message to every script of an active object, disabled ones too.
        /// </summary>
        internal static void SendMessage(GameObject gameObject, string message, object argument)
        {
            if (!gameObject.live || !gameObject.activeInHierarchy) return;
            foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList()) Send(script, message, argument);
        }

        /// <summary>
        /// Runs a coroutine to its next yield; it resumes after a WaitForSeconds in scaled time, else
        /// next frame, and ends with its object.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            Coroutines.Add((owner, routine, _time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
        }

        internal static void Destroy(GameObject gameObject)
        {
            ToDestroy.Add(gameObject);
        }

        private static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed) return;
            foreach (var child in gameObject.transform.children.ToList()) DestroyNow(child.gameObject);
            gameObject.live = false;
            Sync(gameObject);
            foreach (var behaviour in gameObject.components.OfType<Behaviour>().Where(b => b.awoken).ToList())
            {
                Send(behaviour, "OnDestroy");
            }
            gameObject.destroyed = true;
            gameObject.transform.Attach(null);
            Objects.Remove(gameObject);
            Coroutines.RemoveAll(c => c.owner.gameObject == gameObject);
        }

        /// <summary>
        /// Unloads the scene (OnDisable, OnDestroy), builds scene index, wakes its objects and starts its
        /// scripts.
        /// </summary>
        private static void Load(int index)
        {
            SceneToLoad = null;
            foreach (var gameObject in Objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(gameObject);
            Scene = index;
            _building = true;
            Scenes[index]();
            _building = false;
            foreach (var gameObject in Objects) gameObject.live = true;
            foreach (var gameObject in Objects.Where(o => o.transform.parent == null).ToList()) Sync(gameObject);
            StartScripts();
        }

        /// <summary>
        /// Copies an object tree: each component's fields, with references into the tree pointed at the
        /// copy. The copy wakes at once.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            var building = _building;
            _building = true;
            var copy = Clone(original, copies);
            _building = building;
            foreach (var (from, to) in copies.Where(c => c.Key is Component && c.Key is not Transform))
            {
                for (var type = from.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(from);
                        field.SetValue(to, value is Object o && copies.TryGetValue(o, out var mapped) ? mapped : value);
                    }
                }
                if (from is Behaviour behaviour) ((Behaviour) to).isEnabled = behaviour.isEnabled;
            }
            copy.name = original.name + "(Clone)";
            copy.transform.Attach(parent);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            foreach (var gameObject in copies.Values.OfType<GameObject>()) gameObject.live = !_building;
            Sync(copy);
            return copy;
        }

        private static GameObject Clone(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { layer = original.layer, tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                copies[component] = copy.Add((Component) Activator.CreateInstance(component.GetType()));
            }
            foreach (var child in original.transform.children)
            {
                Clone(child.gameObject, copies).transform.Attach(copy.transform);
            }
            return copy;
        }
    }
}
