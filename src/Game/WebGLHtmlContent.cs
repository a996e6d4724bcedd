/*
 * Shows HTML on WebGL by calling page JavaScript functions to create, move and remove a web view.
 * Resized converts this element's position into canvas coordinates and stores it with the size.
 * Init passes the values from the latest Resized call, or zeros if there was none yet.
 */
using UnityEngine;
using UnityTools.UI;

namespace Game
{
    public class WebGLHtmlContent : ContentBase
    {
        private float x;
        private float y;
        private float width;
        private float height;

        public override void Init(object config = null)
        {
            string url = config as string;
            // A null config becomes just "?redirect=0", since string concatenation treats null as
            // empty.
            url += "?redirect=0";
            Debug.Log("Init HTML: " + url);
            Application.ExternalCall("initWebView", url, x, y, width, height);
        }

        public override void Release()
        {
            CancelInvoke();

            Application.ExternalCall("releaseWebView");
        }

        public override void Resized(float width, float height)
        {
            RectTransform canvasRT = App.Instance.ScreenManager.GetComponent<RectTransform>();

            Vector2 inCanvasPosition = SwitchToRectTransform(RectTransform, canvasRT);

            // Needs to be multiplied by two
            inCanvasPosition *= 2;

            this.x = inCanvasPosition.x;
            this.y = -inCanvasPosition.y;
            this.width = width;
            this.height = height;

            Application.ExternalCall("resizeWebView", this.x, this.y, this.width, this.height);
        }

        /// <summary>
        /// Moves from's world position to a screen point with a null camera and adds from's pivot
        /// offset. It then converts that point into a local point in to and adds to's
        /// anchoredPosition minus to's pivot offset.
        /// </summary>
        private Vector2 SwitchToRectTransform(RectTransform from, RectTransform to)
        {
            Vector2 localPoint;
            // E.g. width 200, pivot x 0.5 and xMin -100 give 200*0.5-100 = 0.
            Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin, from.rect.height * from.pivot.y + from.rect.yMin);
            Vector2 screenP = RectTransformUtility.WorldToScreenPoint(null, from.position);
            screenP += fromPivotDerivedOffset;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenP, null, out localPoint);
            Vector2 pivotDerivedOffset = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin, to.rect.height * to.pivot.y + to.rect.yMin);
            return to.anchoredPosition + localPoint - pivotDerivedOffset;
        }
    }
}
