/*
 * Drag-and-drop callback signatures and the two scroll axes.
 */
namespace UnityTools.UI
{
	public delegate void DragAndDropDelegate(DragAndDropTarget target, DragAndDropObject dragObject);

	public delegate void DragStartEndDelegate(DragAndDropObject dragObject);

	public enum ScrollDirection
	{
		Horizontal,
		Vertical
	}
}
