/*
 * Moves the object to the mouse position scaled by xSens and ySens, with y shifted down by 1, and
 * publishes that position to VRInputModule. Trigger events track the touched collider so enter,
 * exit and left-click submit are forwarded to VRInputModule.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        /// <summary>
        /// With both left at 0, the cursor sits at (0, -1, z) whatever the mouse does.
        /// </summary>
        public float xSens = 0;
        public float ySens = 0;

        private Collider currentCollider;


        void Update()
        {
            Vector3 position;
            position.x = Input.mousePosition.x * this.xSens;
            position.y = Input.mousePosition.y * this.ySens - 1f;
            position.z = transform.position.z;
            transform.position = position;

            VRInputModule.cursorPosition = this.transform.position;

            if (Input.GetMouseButtonDown(0))
            {
                if (currentCollider)
                {
                    VRInputModule.PointerSubmit(this.currentCollider.gameObject);
                }
            }
        }

        void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            currentCollider = other;
        }

        void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            // This clears the current collider whichever collider exited.
            currentCollider = null;
        }
    }
}
