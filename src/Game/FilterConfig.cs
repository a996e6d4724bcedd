/*
 * Keeps a serialized list of filter captions with a visibility flag each, which FilterPanel reads
 * to choose every switch's starting state. The component also runs in edit mode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	[ExecuteInEditMode]
	public class FilterConfig : MonoBehaviour
	{
		[System.Serializable]
		public struct FilterConfigOption
		{
			public string caption;
			public bool visible;
			
			public FilterConfigOption(string caption = "", bool visible = true)
			{
				this.caption = caption;
				this.visible = visible;
			}
		}
		
		public List<FilterConfigOption> options = new List<FilterConfigOption>();
		
		public void FindFilters()
		{
			FilterObject[] objects = FindObjectsOfType<FilterObject>();
			for (int i = 0; i < objects.Length; ++i)
			{
				AddFilter(objects[i].caption);
			}
		}
		
		public void AddFilter(string caption)
		{
			// Captions match exactly, so a duplicate is ignored and its existing visibility flag
			// is kept.
			for (int i = 0; i < options.Count; ++i)
			{
				if (options[i].caption == caption)
				{
					return;
				}
			}
			FilterConfigOption option = new FilterConfigOption(caption, true);
			options.Add(option);
		}
		
	}
}
