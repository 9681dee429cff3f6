/*
 * Stands in for Unity's UnityEngine.EventSystems: the current EventSystem, the pointer handler
 * interfaces, their event data, and ExecuteEvents, which calls a handler interface on each enabled
 * component of a target object that implements it (as UIUpgradeField.TutorialBuy sends them).
 */
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        // The first enabled EventSystem, as in Unity.
        public static EventSystem current
        {
            get { return _systems.Count > 0 ? _systems[0] : null; }
        }

        private void OnEnable()
        {
            _systems.Add(this);
        }

        private void OnDisable()
        {
            _systems.Remove(this);
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            get { return (h, d) => h.OnPointerEnter((PointerEventData)d); }
        }

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (h, d) => h.OnPointerDown((PointerEventData)d); }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (h, d) => h.OnPointerUp((PointerEventData)d); }
        }

        // Calls functor on every active and enabled component of target that implements T;
        // true when at least one did.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
                return false;

            bool handled = false;
            foreach (Component component in target.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (!(component is T) || (behaviour != null && !behaviour.isActiveAndEnabled))
                    continue;

                functor((T)(object)component, eventData);
                handled = true;
            }
            return handled;
        }
    }
}
