// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem, input modules and ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_listSystems = new List<EventSystem>();

        /// <summary>The last enabled event system (null when the scene has none).</summary>
        public static EventSystem current
        {
            get { return s_listSystems.Count > 0 ? s_listSystems[s_listSystems.Count - 1] : null; }
        }

        internal override void EngineOnEnable()
        {
            s_listSystems.Add(this);
        }

        internal override void EngineOnDisable()
        {
            Refs.Remove(s_listSystems, this);
        }

        /// <summary>Each frame the input module on this object handles the input.</summary>
        protected virtual void Update()
        {
            BaseInputModule module = GetComponent<BaseInputModule>();
            if (module != null && module.isActiveAndEnabled)
            {
                module.Process();
            }
        }
    }

    /// <summary>Base of the input modules; the event system on their object runs one each frame.</summary>
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    /// <summary>Sends an event to the handlers of one object (its components implementing the handler interface).</summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, e) => h.OnSubmit(e);

        /// <summary>Calls the handlers of an active object that are enabled; true if one took the event.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            bool bHandled = false;
            foreach (T handler in target.GetComponents<T>())
            {
                Behaviour b = handler as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                {
                    continue;
                }
                functor(handler, eventData);
                bHandled = true;
            }
            return bHandled;
        }
    }
}
