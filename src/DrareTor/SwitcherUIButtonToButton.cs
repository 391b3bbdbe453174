/*
 * Makes a UI element act as a virtual mobile input button. Pointer down and up send press events
 * for ButtonName to Input, and while held the press is reported every Update and FixedUpdate.
 * Holding longer than TimeToSwitch makes this button non-interactive and activates each SwitchTo
 * button.
 */
using DrareTor;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DrareTor
{
    [RequireComponent(typeof(Rect))]
    public class SwitcherUIButtonToButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [InputAxesListDropdown]
        public string ButtonName;

        bool pressed = false;

        public float TimeToSwitch = 0.5f;
        [ReadOnlyInPlayMode]
        public float StartPressTime;

        public SwitcherUIButtonToButton[] SwitchTo;

        /// <summary>
        /// Set on the first switch and never cleared here, so EnableToChange runs at most once per
        /// instance.
        /// </summary>
        private bool WaitingToChage = false;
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

                // For example, with a press at t=3 and TimeToSwitch 0.5, the switch fires on the
                // first FixedUpdate after t=3.5.
                if (Time.time - StartPressTime > TimeToSwitch && !WaitingToChage)
                {
                    EnableToChange();
                }
            }
        }
        void EnableToChange()
        {
            GetComponent<Button>().interactable = false;
            GetComponent<Image>().raycastTarget = false;

            WaitingToChage = true;

            for (int i = 0; i < SwitchTo.Length; i++)
            {
                SwitchTo[i].gameObject.SetActive(true);
            }

            print("Opa Switch");
        }


       public virtual void OnPointerDown(PointerEventData data) {
            Input.PressButtonDownMobile(ButtonName);
            pressed = true;

            // FixedUpdate measures the hold length from this time.
            StartPressTime = Time.time;
        }
        public virtual void OnPointerUp (PointerEventData data){
            pressed = false;

            Input.PressButtonUpMobile(ButtonName);
        }

    }
}
