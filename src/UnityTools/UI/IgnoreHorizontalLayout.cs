using UnityEngine;

namespace UnityTools.UI
{
	/// <summary>
	/// Ignore in horizontal layout.
	/// </summary>
	/// <remarks>
	/// It is possible to ignore object's child in controllers like HorizontalLayoutAlign by using this component.
	/// </remarks>
	public class IgnoreHorizontalLayout : MonoBehaviour
	{}
}
