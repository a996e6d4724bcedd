/*
 * Polls a reference RectTransform's size each frame and calls the single registered handler when
 * the size changes. setResizeHandler replaces any earlier handler.
 */
using UnityEngine;

namespace Game.DratyGameDraty {
    
    public class ResizeListener : MonoBehaviour
    {
        [SerializeField]
        private RectTransform referenceTransform; //assign this in the editor
        
        public delegate void OnResize (Vector2 sizeDelta);
        private OnResize resizeHandler;

        private Vector2 oldSize;

        private void Start()
        {
            // The size at Start is the baseline, so the handler fires only for later changes and
            // not for the initial size.
            oldSize = referenceTransform.sizeDelta;
        }

        private void Update()
        {
            if (oldSize != referenceTransform.sizeDelta)
            {
                if (resizeHandler != null)
                {
                    resizeHandler.Invoke(referenceTransform.sizeDelta);
                }
            
                oldSize = referenceTransform.sizeDelta;
            }
        }

        public void setResizeHandler(OnResize resizeHandler)
        {
            this.resizeHandler = resizeHandler;
        }
    }
}
