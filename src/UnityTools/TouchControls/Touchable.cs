/*
 * Turns touch and left-mouse input into touch events for one collider, delivered as OnTouchDown,
 * OnTouchMoved, OnTouchOver, OnTouchOut, OnTouchIdle, OnTouchUp and OnTouchCanceled messages. Each
 * frame Update copies every Unity touch into the library Touch type, or builds one from the mouse
 * when no touches exist, and passes it to ProcessTouch. A touch becomes active only if it begins
 * on the collider; it is then tracked by fingerId in activeTouches with an over flag, and removed
 * on end or cancel, or on its first move when scrollBehaviour is set. Static focus fields shared
 * by all instances let a focusable single-touch object claim input, so that other such objects
 * refuse new touches until it releases.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityTools.TouchControls
{
    public class Touchable : MonoBehaviour
    {        
        /// <summary>
        /// Mouse input is used only in frames with no physical touches.
        /// </summary>
        public bool touchInput = true;
        public bool mouseInput = true;
        /// <summary>
        /// On a single-touch object this enables the shared focus, and a starting touch is ignored
        /// while more than one finger is down.
        /// </summary>
        public bool focusable = true;
        /// <summary>
        /// When null, GetCamera falls back to Camera.main.
        /// </summary>
        public Camera inputCamera;
        /// <summary>
        /// When true, a new touch activates if the ray hits the collider anywhere along its length;
        /// when false, the collider must be the nearest hit, with scrollCollider skipped.
        /// </summary>
        public bool raycastAll;
        public bool multipleTouches;
        /// <summary>
        /// When null, GetCollider uses the Collider on this object.
        /// </summary>
        public Collider interactiveCollider;
        /// <summary>
        /// When set, any move of an active touch cancels it.
        /// </summary>
        public bool scrollBehaviour;
        /// <summary>
        /// Skipped when finding the nearest hit. When set, this object never sets or clears the
        /// shared focus and, if focusable, accepts a new touch only when its finger id equals the
        /// stored focus finger.
        /// </summary>
        public Collider scrollCollider;        
        public PropagationType propagationType;

        /// <summary>
        /// Static, so one focus owner and finger id are shared by every Touchable.
        /// </summary>
        private static int touchFocusFingerId = 0;
        private static GameObject touchFocusGameObject = null;

        /// <summary>
        /// Active fingers keyed by fingerId, each holding its over flag.
        /// </summary>
        private Dictionary<int, SEActiveTouchInfo> activeTouches;
        /// <summary>
        /// Mouse position from the previous frame the button was down, used to tell Stationary from
        /// Moved.
        /// </summary>
        private Vector2 lastMousePosition;

        void Start()
        {
        }

        void Awake()
        {
            // Created here so Update and the public queries always have a dictionary to read.
            activeTouches = new Dictionary<int, SEActiveTouchInfo>();
        }

        void Update()
        {
            if (touchInput == true)
            {
                //process touches
                foreach (UnityEngine.Touch touch in Input.touches)
                {
                    // raycastHit starts empty; the hit tests fill it later, on the copy passed
                    // along.
                    Touch seTouch = new Touch();
                    seTouch.fingerId = touch.fingerId;
                    seTouch.position = touch.position;
                    seTouch.deltaPosition = touch.deltaPosition;
                    seTouch.deltaTime = touch.deltaTime;
                    seTouch.tapCount = touch.tapCount;
                    seTouch.phase = touch.phase;
                    seTouch.raycastHit = new RaycastHit();
                    ProcessTouch(seTouch);
                }
            }
            
            //process mouse pointer
            Touch mouseTouch;
            // Because of short-circuiting, CreateSETouchFromMouse is not called while touches
            // exist, so lastMousePosition is not updated in those frames.
            if (mouseInput==true && Input.touches.Length == 0 && CreateSETouchFromMouse(out mouseTouch) == true)
            {
                ProcessTouch(mouseTouch);
            }            
        }

        public List<int> ActiveTouches
        {
            // Returns a copy of the keys, so callers can change the list without touching
            // activeTouches.
            get { return new List<int>(activeTouches.Keys); }
        }

        public bool IsTouchActive(int fingerId)
        {
            return activeTouches.ContainsKey(fingerId);
        }

        public bool IsTouchOver(int fingerId)
        {
            if (activeTouches.ContainsKey(fingerId) == true)
            {
                return activeTouches[fingerId].touchOver;
            }

            //not active, not over
            return false;
        }

        /// <summary>
        /// With multipleTouches set it only logs a warning and returns. Otherwise it cancels the
        /// first key the dictionary enumerates, if there is one.
        /// </summary>
        public void CancelTouch()
        {
            if (multipleTouches == true)
            {
                Debug.LogWarning("Zavolana metoda SETouchable.CancelTouch() bez parametru, ale komponenta SETouchablepodporuje vice doteku. Je nutne pouzit metodu: void CancelTouch(int fingerId).");
                return;
            }

            if (activeTouches.Count > 0)
            {
                List<int> touches = new List<int>(activeTouches.Keys);

                //cancel first touch                
                CancelTouch(touches[0]);
            }
        }

        /// <summary>
        /// Focus is released even when fingerId is not active. For an active finger, receivers get
        /// a synthesized Canceled touch at position zero with tapCount 1 and a default raycastHit.
        /// </summary>
        public void CancelTouch(int fingerId)
        {
            //remove touch focus
            RemoveTouchFocus();

            if (IsTouchActive(fingerId) == true)
            {
                //fake touch cancel
                Touch fakeTouch = new Touch();
                fakeTouch.deltaPosition = Vector2.zero;
                fakeTouch.deltaTime = 0.0f;
                fakeTouch.fingerId = fingerId;
                fakeTouch.phase = TouchPhase.Canceled;
                fakeTouch.position = Vector2.zero;
                fakeTouch.tapCount = 1;

                //propagate message
                PropagateMessage("OnTouchCanceled", fakeTouch, SendMessageOptions.DontRequireReceiver);

                DeactivateTouchInfo(fingerId);
            }
        }

        /// <summary>
        /// Marks the finger active and over without a raycast or an OnTouchDown message, replacing
        /// any existing entry.
        /// </summary>
        public void ActivateTouch(int fingerId)
        {
            SetTouchFocus(fingerId);
            ActivateTouchInfo(fingerId, true);
        }

        public Camera GetCamera()
        {
            if (inputCamera != null) { return inputCamera; }
            return Camera.main;
        }

        private void ProcessTouch(Touch touch)
        {            
            // Active fingers follow their phase; inactive ones may only start. In single-touch
            // mode a new finger is considered only while no other finger is active.
            if (IsTouchActive(touch.fingerId))
            {
                ProcessExistingTouch(touch);
            }
            else
            {
                if (multipleTouches == true)
                {
                    CheckForNewTouchActivation(touch);
                }
                else
                {
                    if (activeTouches.Count == 0)
                    {
                        if(focusable==true && Input.touches.Length > 1) //ignore start touch if focusable and there are multiple physical touches
                        {
                            return;
                        }
                        CheckForNewTouchActivation(touch);
                    }
                }
            }
        }

        /// <summary>
        /// A Began phase for a finger that is already active is not handled by any case and does
        /// nothing.
        /// </summary>
        private void ProcessExistingTouch(Touch touch)
        {
            switch (touch.phase)
            {
                case TouchPhase.Ended:
                    // The raycast only fills touch.raycastHit on this copy so receivers get the
                    // hit; CheckForTouchUp decides from the stored over flag, not from this
                    // result.
                    IsTouchIntersectingGameObject(touch, ref touch.raycastHit);
                    CheckForTouchUp(touch);
                    DeactivateTouchInfo(touch.fingerId);                    
                    break;

                case TouchPhase.Moved:
                    ProcessTouchMovement(touch);                    
                    break;

                case TouchPhase.Canceled:
                    IsTouchIntersectingGameObject(touch, ref touch.raycastHit);

                    //remove touch focus
                    RemoveTouchFocus();

                    //propagate message
                    PropagateMessage("OnTouchCanceled", touch, SendMessageOptions.DontRequireReceiver);                    

                    DeactivateTouchInfo(touch.fingerId);
                    break;

                case TouchPhase.Stationary:
                    //propagate message
                    PropagateMessage("OnTouchIdle", touch, SendMessageOptions.DontRequireReceiver);
                    break;
            }
        }

        /// <summary>
        /// Release over the collider sends OnTouchUp, release elsewhere sends OnTouchCanceled;
        /// focus is released either way.
        /// </summary>
        private void CheckForTouchUp(Touch touch)
        {
            if (IsTouchOver(touch.fingerId))
            {
                RemoveTouchFocus();
                //propagate message
                PropagateMessage("OnTouchUp", touch, SendMessageOptions.DontRequireReceiver);                
            }
            else
            {
                RemoveTouchFocus();

                PropagateMessage("OnTouchCanceled", touch, SendMessageOptions.DontRequireReceiver);                 
            }
        }

        private void ProcessTouchMovement(Touch touch)
        {  
            if(scrollBehaviour == true)
            {
                // The entry is removed before the cancel message, so receivers already see the
                // finger as inactive.
                RemoveTouchFocus();
                DeactivateTouchInfo(touch.fingerId);
                PropagateMessage("OnTouchCanceled", touch, SendMessageOptions.DontRequireReceiver);                 
                return;
            }
            
            PropagateMessage("OnTouchMoved", touch, SendMessageOptions.DontRequireReceiver);

            // Receivers of OnTouchMoved run synchronously and may have cancelled this finger, so
            // the entry is checked again before it is updated.
            if (IsTouchActive(touch.fingerId) == false) { return; }

            // Over and out tracking uses the any-hit test whatever raycastAll is set to.
            if (IsTouchIntersectingGameObject(touch, ref touch.raycastHit) == true)
            {
                if (IsTouchOver(touch.fingerId) == false)
                {
                    // SEActiveTouchInfo is a struct, so the value is copied out, changed and
                    // stored back; changing only the copy would leave the entry as it was.
                    SEActiveTouchInfo info = activeTouches[touch.fingerId];
                    info.touchOver = true;
                    activeTouches[touch.fingerId] = info;

                    PropagateMessage("OnTouchOver", touch, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                if (IsTouchOver(touch.fingerId) == true)
                {
                    SEActiveTouchInfo info = activeTouches[touch.fingerId];
                    info.touchOver = false;
                    activeTouches[touch.fingerId] = info;

                    PropagateMessage("OnTouchOut", touch, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void CheckForNewTouchActivation(Touch touch)
        {
            // Only a Began phase can activate a finger; other phases for inactive fingers are
            // dropped.
            if (touch.phase == TouchPhase.Began)
            {
                bool touchIntersectsGameObject = false;
                if (raycastAll == true)
                {
                    touchIntersectsGameObject = IsTouchIntersectingGameObject(touch, ref touch.raycastHit);
                }
                else
                {
                    touchIntersectsGameObject = IsTouchIntersectingNearestGameObject(touch, ref touch.raycastHit);
                }

                if (touchIntersectsGameObject == true)
                {
                    // The focus check comes after the hit test, so a touch refused by focus sends
                    // nothing and is not tracked.
                    if (focusable == true && CanReadTouches(touch.fingerId) == false) { return; }

                    SetTouchFocus(touch.fingerId);
                    ActivateTouchInfo(touch.fingerId, true);

                    PropagateMessage("OnTouchDown", touch, SendMessageOptions.DontRequireReceiver);                    
                }
            }
        }

        /// <summary>
        /// True if any hit along the ray belongs to the collider, even one behind other objects;
        /// targetHit is left unchanged on a miss.
        /// </summary>
        private bool IsTouchIntersectingGameObject(Touch touch, ref RaycastHit targetHit)
        {
            Camera camera = GetCamera();
            if (camera == null) { return false; }

            //get ray for mouse position
            Vector3 screenPosition = new Vector3(touch.position.x, touch.position.y, 0.0f);
            Ray ray = camera.ScreenPointToRay(screenPosition);

            //process all objects that hit the ray
            RaycastHit[] allHits = Physics.RaycastAll(ray);
            Collider intObject = GetCollider();
            for (int i = 0; i < allHits.Length; i++)
            {
                if (allHits[i].collider == intObject)
                {
                    targetHit = allHits[i];
                    return true;
                }
            }

            return false;
        }

        private bool IsTouchIntersectingNearestGameObject(Touch touch, ref RaycastHit targetHit)
        {
            Camera camera = GetCamera();
            if (camera == null) { return false; }

            //get ray for mouse position
            Vector3 screenPosition = new Vector3(touch.position.x, touch.position.y, 0.0f);
            Ray ray = camera.ScreenPointToRay(screenPosition);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            Collider intObject = GetCollider();
            
            // Example: a scrollCollider hit at distance 3 and this collider at 5 leave 5 as the
            // nearest counted hit, so the result is true.
            float nearestDistance = float.MaxValue;
            Collider nearestCollider = null;
            RaycastHit nearestHit = new RaycastHit();
            for(int i = 0; i < hits.Length; i++)
            {
                RaycastHit hit = hits[i];

                if(hit.distance < nearestDistance)
                {
                    if (hit.collider != scrollCollider)
                    {
                        nearestDistance = hit.distance;
                        nearestCollider = hit.collider;
                        nearestHit = hit;
                    }
                }
            }

            if(intObject == nearestCollider)
            {
                targetHit = nearestHit;
                return true;
            }

            return false;
        }

        private Collider GetCollider()
        {
            if (interactiveCollider != null) { return interactiveCollider; }

            return gameObject.GetComponent<Collider>();
        }

        /// <summary>
        /// Objects with a scrollCollider accept only the finger stored as focus. Focusable
        /// single-touch objects accept a touch when focus is free or already theirs, and any other
        /// object always accepts.
        /// </summary>
        private bool CanReadTouches(int fingerId)
        {
            if(scrollCollider != null)
            {
                if(touchFocusFingerId == fingerId)
                {
                    return true;
                }

                return false;
            }

            if (multipleTouches == false && focusable == true)
            {
                if (touchFocusGameObject == gameObject || touchFocusGameObject == null)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Only focusable single-touch objects without a scrollCollider claim focus.
        /// </summary>
        private void SetTouchFocus(int fingerId)
        {
            if (scrollCollider != null)
            {
                return;
            }

            if (multipleTouches == false && focusable == true)
            {
                touchFocusGameObject = gameObject;
                touchFocusFingerId = fingerId;
            }
        }

        private void RemoveTouchFocus()
        {
            if (scrollCollider != null)
            {
                return;
            }

            // Focus is cleared only by its owner; touchFocusFingerId keeps its last value.
            if (multipleTouches == false && focusable == true && touchFocusGameObject == gameObject)
            {
                touchFocusGameObject = null;
            }
        }

        /// <summary>
        /// Uses a fixed fingerId of 1. The frame the button goes down gives Began and the frame it
        /// comes up gives Ended. While it is held, the touch is Stationary, or Moved when the
        /// position changed: last (100,100) and now (103,100) give Moved with delta (3,0). Returns
        /// false when the button is not involved.
        /// </summary>
        private bool CreateSETouchFromMouse(out Touch mouseTouch)
        {
            //mouse pointer
            bool touch = false;
            Touch seTouch = new Touch();
            seTouch.fingerId = 1;
            seTouch.position = Input.mousePosition;
            seTouch.deltaPosition = new Vector2(0.0f, 0.0f);
            seTouch.deltaTime = Time.deltaTime;
            seTouch.tapCount = 1;
            seTouch.raycastHit = new RaycastHit();

            if (Input.GetMouseButtonDown(0))
            {
                touch = true;
                lastMousePosition = seTouch.position;
                seTouch.phase = TouchPhase.Began;
            }
            else
            {
                if (Input.GetMouseButtonUp(0))
                {
                    touch = true;
                    seTouch.phase = TouchPhase.Ended;
                }
                else
                {
                    if (Input.GetMouseButton(0))
                    {
                        touch = true;

                        if (lastMousePosition == seTouch.position)
                        {
                            seTouch.phase = TouchPhase.Stationary;
                        }
                        else
                        {
                            seTouch.phase = TouchPhase.Moved;
                            seTouch.deltaPosition = seTouch.position - lastMousePosition;
                        }

                        lastMousePosition = seTouch.position;
                    }
                }
            }


            mouseTouch = seTouch;
            return touch;
        }

        private void ActivateTouchInfo(int fingerId, bool touchOver)
        {
            // Removing first lets Add replace an entry instead of throwing on a duplicate key.
            DeactivateTouchInfo(fingerId);
            activeTouches.Add(fingerId, new SEActiveTouchInfo(fingerId, touchOver));
        }

        private void DeactivateTouchInfo(int fingerId)
        {            
            // Remove does nothing when the finger is absent.
            activeTouches.Remove(fingerId);
        }

        //message propagation

        private void PropagateMessage(string methodName, object value=null, SendMessageOptions options=SendMessageOptions.RequireReceiver)
        {
            // Delivery follows propagationType; any other value sends nothing.
            switch (propagationType)
            {
                case PropagationType.SendMessage:
                    gameObject.SendMessage(methodName, value, options);
                    break;

                case PropagationType.BroadcastMessage:
                    gameObject.BroadcastMessage(methodName, value, options);
                    break;

                case PropagationType.SendMessageUpwards:
                    gameObject.SendMessageUpwards(methodName, value, options);
                    break;
            }
        }

        /// <summary>
        /// Same dispatch with no argument, using the SendMessage overloads that take only options.
        /// </summary>
        private void PropagateMessage(string methodName, SendMessageOptions options)
        {
            switch (propagationType)
            {
                case PropagationType.SendMessage:
                    gameObject.SendMessage(methodName, options);
                    break;

                case PropagationType.BroadcastMessage:
                    gameObject.BroadcastMessage(methodName, options);
                    break;

                case PropagationType.SendMessageUpwards:
                    gameObject.SendMessageUpwards(methodName, options);
                    break;
            }
        }

        //aktivni dotyk
        public struct SEActiveTouchInfo
        {
            /// <summary>
            /// touchOver records whether the finger was last seen over the collider; it drives
            /// OnTouchOver and OnTouchOut and the choice between up and cancel on release.
            /// </summary>
            public int fingerId;
            public bool touchOver;

            public SEActiveTouchInfo(int fingerId, bool touchOver)
            {
                this.fingerId =fingerId;
                this.touchOver = touchOver;
            }
        }
    }
}
