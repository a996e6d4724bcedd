/*
 * Records where a press started and whether it was over a UI element. Click handlers use this to
 * ignore presses that began on the GUI, and IsStillClick uses it to tell a click from a drag.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityTools.Utils;
using Game;

namespace Game.Draty {
    public class MouseController {

        private Vector3 mouseDownPosition;

        private float clickInchesTolerance = 0.05f;

        public bool MouseDownOnGui {
            get;
            private set;
        }
        
        public void RecordMouseDown() {
			mouseDownPosition = InputPosition();
            MouseDownOnGui = IsPointerOverUIObject();
		}

		public bool IsStillClick() {
            // Movement is truncated to whole pixels, then converted to inches. Less than 0.05 inch
            // counts as a click.
            float inches = ScreenUtils.PixelsToInches((int)(InputPosition() - mouseDownPosition).magnitude);
            return inches < clickInchesTolerance;
		}

        private Vector3 InputPosition() {
            if (App.Desktop) {
                return Input.mousePosition;
            } else {
                // Reads the first touch. GetTouch throws when there is no touch.
                return Input.GetTouch(0).position;
            }
        }

        private bool IsPointerOverUIObject()
        {
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            return results.Count > 0;
        }
	}
}
