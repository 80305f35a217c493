// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): the input module a VR cursor drives, passing its pointer events to the UI objects it touches.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : BaseInputModule
    {
        /// <summary>Where the VR cursor is, in world space.</summary>
        public static Vector3 cursorPosition;

        /// <summary>The cursor clicked on obj: its submit handlers run (a Button presses), or else its click handlers.</summary>
        public static void PointerSubmit(GameObject obj)
        {
            if (!ExecuteEvents.Execute(obj, NewEventData(), ExecuteEvents.submitHandler))
            {
                ExecuteEvents.Execute(obj, NewEventData(), ExecuteEvents.pointerClickHandler);
            }
        }

        /// <summary>The cursor came over obj: its pointer-enter handlers run.</summary>
        public static void PointerEnter(GameObject obj)
        {
            ExecuteEvents.Execute(obj, NewEventData(), ExecuteEvents.pointerEnterHandler);
        }

        /// <summary>The cursor left obj: its pointer-exit handlers run.</summary>
        public static void PointerExit(GameObject obj)
        {
            ExecuteEvents.Execute(obj, NewEventData(), ExecuteEvents.pointerExitHandler);
        }

        /// <summary>Nothing to poll: the cursor calls the module itself.</summary>
        public override void Process()
        {
        }

        private static PointerEventData NewEventData()
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = cursorPosition;
            return eventData;
        }
    }
}
