namespace UnityTools.BSP
{
    /// <summary>
    /// How a BSP node is split into its children.
    /// </summary>
    public enum BSPSplitType
    {
        None,
        Vertical,
        Horizontal
    }
}
