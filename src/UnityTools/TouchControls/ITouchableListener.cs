namespace UnityTools.TouchControls
{
    /// <summary>
    /// Receiver of the messages that Touchable sends.
    /// </summary>
    public interface ITouchableListener
    {
        void OnTouchDown(Touch touch);
        void OnTouchUp(Touch touch);
        void OnTouchCanceled(Touch touch);
        void OnTouchOver(Touch touch);
        void OnTouchOut(Touch touch);
        void OnTouchMoved(Touch touch);
        void OnTouchIdle(Touch touch);
    }
}
