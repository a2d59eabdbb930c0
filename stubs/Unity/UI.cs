// Stand-in for Unity's UI, events and scene manager (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement). Draws nothing: the start shows in text what they hold.
// Written here, not Unity's code.
using System;

namespace UnityEngine.Events
{
    /// <summary>
    /// A list of calls, run in turn.
    /// </summary>
    public class UnityEvent
    {
        private Action _calls;

        public void AddListener(Action call)
        {
            _calls += call;
        }

        public void Invoke()
        {
            _calls?.Invoke();
        }
    }

    /// <summary>
    /// A list of calls that take a value.
    /// </summary>
    public class UnityEvent<T>
    {
        private Action<T> _calls;

        public void AddListener(Action<T> call)
        {
            _calls += call;
        }

        public void Invoke(T value)
        {
            _calls?.Invoke(value);
        }
    }
}

namespace UnityEngine.UI
{
    using Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    /// <summary>
    /// A value kept between minValue and maxValue; a change tells onValueChanged.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1;
        public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();

        private float _value;

        public float value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (value == _value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Button : MonoBehaviour
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads a scene of the build's list at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.SceneToLoad = sceneBuildIndex;
        }
    }
}
