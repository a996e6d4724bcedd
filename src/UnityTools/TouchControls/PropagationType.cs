namespace UnityTools.TouchControls
{
    /// <summary>
    /// How touch messages are sent (GameObject.SendMessage, BroadcastMessage or SendMessageUpwards).
    /// </summary>
    public enum PropagationType
    {
        SendMessage,
        BroadcastMessage,
        SendMessageUpwards
    }
}
