/*
 * Tags a scene object with the caption of its filter group.
 */
using UnityEngine;

namespace Game
{
	public class FilterObject : MonoBehaviour
	{
		public string caption;
	}
}
