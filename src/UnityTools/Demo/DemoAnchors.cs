using UnityEngine;
using UnityTools;
using UnityTools.UI;


namespace UnityTools.Demo
{
	/// <summary>
	/// Demo pro konfiguraci anchors (a ne anchor points) u UI elementu.
	/// </summary>
    public class DemoAnchors : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
