// Stand-in for UnityEngine.Events, UnityEngine.UI.Button and UnityEngine.EventSystems.EventTrigger:
// events with persistent calls (target, method name, argument; switchable off) and runtime
// listeners. Nothing raycasts here: the host invokes them as a pointer would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    public abstract class UnityEventBase
    {
        private sealed class PersistentCall
        {
            public Object Target;
            public string Method;
            public object Argument;
            public UnityEventCallState State = UnityEventCallState.RuntimeOnly;
        }

        private List<PersistentCall> _calls = new List<PersistentCall>();
        internal List<Delegate> Listeners = new List<Delegate>();

        public int GetPersistentEventCount() => _calls.Count;

        public string GetPersistentMethodName(int index) => _calls[index].Method;

        public Object GetPersistentTarget(int index) => _calls[index].Target;

        public void SetPersistentListenerState(int index, UnityEventCallState state) => _calls[index].State = state;

        /// What the scene file holds in Unity: a call saved with the event.
        public void AddPersistentCall(Object target, string method, object argument) =>
            _calls.Add(new PersistentCall { Target = target, Method = method, Argument = argument });

        /// Persistent calls come first, each with its saved argument, then the listeners.
        protected void InvokeAll(object[] arguments)
        {
            // Persistent calls and listeners both run through reflection here, so an exception
            // they throw comes out wrapped in a TargetInvocationException, unlike Unity, which
            // calls them directly.
            foreach (PersistentCall call in _calls.ToList())
            {
                if (call.State == UnityEventCallState.Off || call.Target == null) continue;
                MethodInfo method = call.Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(candidate => candidate.Name == call.Method && candidate.GetParameters().Length == (call.Argument != null ? 1 : 0));
                method.Invoke(call.Target, call.Argument != null ? new[] { call.Argument } : null);
            }
            foreach (Delegate listener in Listeners.ToList()) listener.DynamicInvoke(arguments);
        }

        /// Instantiate's copy: the persistent calls, each on its own, and no listeners.
        internal T Copy<T>() where T : UnityEventBase
        {
            T copy = (T)MemberwiseClone();
            copy._calls = _calls.Select(call => new PersistentCall
                { Target = call.Target, Method = call.Method, Argument = call.Argument, State = call.State }).ToList();
            copy.Listeners = new List<Delegate>();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Listeners.Add(call);

        public void Invoke() => InvokeAll(new object[0]);
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);

        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        /// <summary>
        /// The setter is private in this stub, while Unity's Button lets any code assign onClick.
        /// </summary>
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        internal override Component CopyFor(GameObject owner)
        {
            Button copy = (Button)base.CopyFor(owner);
            copy.onClick = onClick.Copy<ButtonClickedEvent>();
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Only two kinds exist here, while Unity's EventTriggerType has many more, such as PointerDown
    /// and PointerClick.
    /// </summary>
    public enum EventTriggerType { PointerEnter, PointerExit }

    public class BaseEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; private set; } = new List<Entry>();

        internal override Component CopyFor(GameObject owner)
        {
            EventTrigger copy = (EventTrigger)base.CopyFor(owner);
            copy.triggers = triggers.Select(entry => new Entry { eventID = entry.eventID, callback = entry.callback.Copy<TriggerEvent>() }).ToList();
            return copy;
        }
    }
}
