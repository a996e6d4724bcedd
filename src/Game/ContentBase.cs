/*
 * Base for content views. Init and Release are empty virtual hooks taking an untyped config,
 * Resized passes new dimensions, and RectTransform is looked up once and cached.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class ContentBase : UIBehaviour
    {
        protected RectTransform rectTransform;

        public virtual void Init(object config = null) { }
        public virtual void Release() { }

        public RectTransform RectTransform
        {
            get
            {
                // Subclasses can read the protected field directly, but it stays null until this
                // getter has run once.
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }

        public virtual void Resized(float width, float height) { }
    }
}
