// Stand-in for the Unity engine: game objects with components, transforms, colours and events.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// This only unparents the object; Unity destroys it after the frame.
        /// </summary>
        public static void Destroy(Object obj) => (obj as GameObject)?.transform.SetParent(null);
    }

    public class GameObject : Object
    {
        readonly List<Component> components = [];
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(transform = new Transform { gameObject = this });
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // Both run at once here; Unity runs Awake inside AddComponent but holds Start until
            // before the first Update.
            foreach (var message in new[] { "Awake", "Start" })
                typeof(T).GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = [];
        Transform parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            (parent = newParent)?.children.Add(this);
        }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color green => new Color(0, 1, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        public UnityAction<bool> onValueChanged;
        /// <summary>
        /// This fires even when the value is unchanged; Unity's Toggle skips the event then.
        /// </summary>
        public bool isOn { get; set => onValueChanged?.Invoke(field = value); }
    }
}
