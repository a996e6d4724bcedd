/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace UnityTools.Screens
{
	public class TouchScreenKeyboardInput : MonoBehaviour
	{
	}
}
