// Stand-in for Unity's engine (UnityEngine): GameObjects, components and the transform
// hierarchy, with no rendering, physics or raycasting. The host drives it a frame at a time
// through Engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        internal bool Destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object ? this == (Object)other : other == null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.Destroyed;

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Destruction takes effect during this call here, with OnDestroy run at once, while
            // Unity destroys the object at the end of the current frame.
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.transform.SetParent(null);
                gameObject.DestroyTree();
            }
            else ((Component)obj).gameObject.Remove((Component)obj);
        }

        /// A deep copy of the hierarchy. Events keep their persistent calls and lose their
        /// runtime listeners, as in Unity.
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent, worldPositionStays);
            return copy;
        }

        internal Object MemberwiseCopy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type type in components.Where(type => type != typeof(RectTransform))) AddComponent(type);
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here, while Unity also calls OnEnable or OnDisable on the object's
        /// active behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            // Awake comes at once on an active object, else when the frame loop first finds it
            // active.
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy) Engine.Wake(behaviour);
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null) return;
            // A copy made by Instantiate gets its own Awake.
            behaviour.Awoken = false;
            Engine.Behaviours.Add(behaviour);
        }

        internal void Remove(Component component)
        {
            component.Destroyed = true;
            _components.Remove(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null) Engine.Call(behaviour, "OnDestroy");
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.Children.ToList()) child.gameObject.DestroyTree();
            foreach (Component component in _components.ToList()) Remove(component);
            Destroyed = true;
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelf = activeSelf;
            copy.transform.position = transform.position;
            foreach (Component component in _components.Where(component => !(component is Transform)))
                copy.Attach(component.CopyFor(copy));
            foreach (Transform child in transform.Children) child.gameObject.Copy().transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// The copy Instantiate gives this component; components holding events deepen it.
        internal virtual Component CopyFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseCopy();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        /// World position; a parent's move doesn't carry its children here.
        public Vector3 position { get; set; }

        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// worldPositionStays is ignored here and position never changes; in Unity, false keeps the
        /// local position, which moves the object in the world under a parent placed elsewhere.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (_parent != null) _parent.Children.Remove(this);
            _parent = parent;
            if (parent != null) parent.Children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled only stores the flag here, where Unity calls OnEnable or OnDisable on a
        /// MonoBehaviour.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
    }

    public sealed class ParticleSystem : Component
    {
    }

    public sealed class SkinnedMeshRenderer : Component
    {
    }
}
