/*
 * Forwards pointer presses on this object to Input under ButtonName. Pointer down sends the down
 * call and sets pressed. While pressed, Update and FixedUpdate repeat the held-press call every
 * frame and every physics step. Pointer up clears pressed, then sends the up call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DrareTor 
{
    [RequireComponent(typeof(Rect))]
    public class UIButtonToButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [InputAxesListDropdown(false)]
        public string ButtonName;

        [ReadOnlyInPlayMode]
        public bool pressed;        

        /// <summary>
        /// Unity calls this in the editor only while the object is selected, so Input.Autoconfigure
        /// runs there and not in play builds.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            Input.Autoconfigure();
    	}

        public void Update()
        {
            if (pressed)
            {
                Input.PressButtonMobile(ButtonName);
            }
        }

        public void FixedUpdate()
        {
            if (pressed)
            {
                Input.PressButtonMobile(ButtonName);
            }
        }

        void LateUpdate()
        {
           
        }

        public virtual void OnPointerDown(PointerEventData data)
        {
            Input.PressButtonDownMobile(ButtonName);
            pressed = true;
        }

        public virtual void OnPointerUp(PointerEventData data)
        {
            pressed = false;
            Input.PressButtonUpMobile(ButtonName);
        }
    }
}
