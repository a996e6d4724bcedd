using UnityEngine;

namespace UnityTools.UI
{
	/// <summary>
	/// Ignore in vertical layout.
	/// </summary>
	/// <remarks>
	/// It is possible to ignore object's child in controllers like VerticalLayoutAlign by using this component.
	/// </remarks>
	public class IgnoreVerticalLayout : MonoBehaviour
	{}
}
