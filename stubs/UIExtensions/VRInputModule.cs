// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): the input module a VR cursor drives, passing its pointer events to the UI objects it touches.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : BaseInputModule
    {
        /// <summary>Where the VR cursor is, in world space.</summary>
        public static Vector3 cursorPosition;

        /// <summary>The cursor clicked on obj: its submit handlers run (a Button presses), else its click handlers.</summary>
        public static void PointerSubmit(GameObject obj)
        {
            foreach (Component component in Receivers(obj))
            {
                if (component is ISubmitHandler submitHandler)
                {
                    submitHandler.OnSubmit(NewEventData(obj));
                }
                else if (component is IPointerClickHandler clickHandler)
                {
                    clickHandler.OnPointerClick(NewEventData(obj));
                }
            }
        }

        /// <summary>The cursor came over obj: its pointer-enter handlers run.</summary>
        public static void PointerEnter(GameObject obj)
        {
            foreach (Component component in Receivers(obj))
            {
                if (component is IPointerEnterHandler handler)
                {
                    handler.OnPointerEnter(NewEventData(obj));
                }
            }
        }

        /// <summary>The cursor left obj: its pointer-exit handlers run.</summary>
        public static void PointerExit(GameObject obj)
        {
            foreach (Component component in Receivers(obj))
            {
                if (component is IPointerExitHandler handler)
                {
                    handler.OnPointerExit(NewEventData(obj));
                }
            }
        }

        public override void Process()
        {
        }

        /// <summary>The components of obj that receive events: as the event system does, only enabled ones on an active object.</summary>
        private static List<Component> Receivers(GameObject obj)
        {
            List<Component> listReceivers = new List<Component>();
            if (obj == null || !obj.activeInHierarchy)
            {
                return listReceivers;
            }
            foreach (Component component in obj.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null || behaviour.enabled)
                {
                    listReceivers.Add(component);
                }
            }
            return listReceivers;
        }

        private static PointerEventData NewEventData(GameObject obj)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = cursorPosition;
            eventData.pointerEnter = obj;
            return eventData;
        }
    }
}
