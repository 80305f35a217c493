// Stand-in for the Unity engine: UnityEngine.EventSystems.StandaloneInputModule (the first touch drags the UI).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A touch that begins on a UI object taking drags (the topmost active one under the point, on a
    /// root canvas) drags it: begin and drag as the touch moves, end when it lifts. Taps on buttons are
    /// left to the host, which presses them itself.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule
    {
        private GameObject m_goDrag;
        private PointerEventData m_eventData;
        private bool m_bDragging;

        public override void Process()
        {
            if (Input.touchCount == 0)
            {
                return;
            }
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                Press(touch.position);
                return;
            }
            if (m_goDrag == null)
            {
                return;
            }
            m_eventData.delta = touch.position - m_eventData.position;
            m_eventData.position = touch.position;
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (m_bDragging)
                {
                    ExecuteEvents.Execute(m_goDrag, m_eventData, ExecuteEvents.endDragHandler);
                }
                m_goDrag = null;
                return;
            }
            if (m_eventData.delta != Vector2.zero)
            {
                if (!m_bDragging)
                {
                    ExecuteEvents.Execute(m_goDrag, m_eventData, ExecuteEvents.beginDragHandler);
                    m_bDragging = true;
                }
                ExecuteEvents.Execute(m_goDrag, m_eventData, ExecuteEvents.dragHandler);
            }
        }

        /// <summary>The drag target is the last in hierarchy order (drawn on top) whose rect holds the point.</summary>
        private void Press(Vector2 position)
        {
            m_goDrag = null;
            m_bDragging = false;
            Camera camPress = null;
            foreach (Canvas canvas in FindObjectsOfType<Canvas>())
            {
                if (canvas.transform.parent != null || !canvas.enabled)
                {
                    continue;
                }
                Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                foreach (RectTransform rt in canvas.GetComponentsInChildren<RectTransform>())
                {
                    if (TakesDrags(rt.gameObject) && Holds(rt, position, cam))
                    {
                        m_goDrag = rt.gameObject;
                        camPress = cam;
                    }
                }
            }
            m_eventData = new PointerEventData(eventSystem);
            m_eventData.position = position;
            m_eventData.pressEventCamera = camPress;
        }

        private static bool TakesDrags(GameObject go)
        {
            foreach (IDragHandler handler in go.GetComponents<IDragHandler>())
            {
                if (((Behaviour)handler).enabled)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Holds(RectTransform rt, Vector2 position, Camera cam)
        {
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            Vector2 vMin = RectTransformUtility.WorldToScreenPoint(cam, corners[0]);
            Vector2 vMax = RectTransformUtility.WorldToScreenPoint(cam, corners[2]);
            return position.x >= vMin.x && position.x <= vMax.x && position.y >= vMin.y && position.y <= vMax.y;
        }
    }
}
