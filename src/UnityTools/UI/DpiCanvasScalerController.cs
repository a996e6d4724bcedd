/*
 * Every frame, edit mode included, copies dpi into a sibling DpiCanvasScaler's ForcedDpi; 0 leaves
 * it unforced.
 */
using UnityEngine;

namespace UnityTools.UI
{
	[ExecuteInEditMode]
	public class DpiCanvasScalerController : MonoBehaviour
	{
		public int dpi;

		private void Update()
		{
			ForceDpi();
		}

		private void ForceDpi()
		{
			var scaler = GetComponent<DpiCanvasScaler>();

			if (scaler != null)
			{
				scaler.ForcedDpi = dpi;
			}
		}
	}
}
