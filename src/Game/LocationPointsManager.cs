/*
 * Places one label on a child canvas for each LocationPoint in the scene and keeps the labels
 * stacked by depth. Awake makes sure an EventSystem exists and copies the app's canvas scale.
 * Start runs Init one second later. Init clears old labels, finds the canvas and a template label
 * among the children, then clones the template once per point. Positions refresh only when outside
 * code calls UpdateLabels, and hiding and showing only sets a request flag on each label.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityTools.UI;

namespace Game
{
	public class LocationPointsManager : MonoBehaviour
	{
		/// <summary>
		/// Spawned only when the scene has no EventSystem yet.
		/// </summary>
		public GameObject standaloneEventSystemPrefab;

		private Canvas canvas;
		private RectTransform canvasRectTransform;
		/// <summary>
		/// Not an asset but a label already among the children; it is deactivated and used as the
		/// template for clones.
		/// </summary>
		private LocationPointLabel locationPointLabelPrefab;
		
		/// <summary>
		/// Null before Init and after Release, and the public label methods then do nothing.
		/// </summary>
		private List<LocationPointLabel> locationPointLabels;
		
		
		public void Init()
		{
			Release();
			
			// validate
			ValidateComponents();
			
			// create labels
			CreateLocationPointLabels();
		}
		
		public void Release()
		{
			// cleanup
			ReleaseLocationPointLabels();
		}
		
		public void UpdateLabels()
		{
			UpdateLocationPointLabels();
		}

		public void HideLabels()
		{
			if (locationPointLabels != null)
			{
				for (int i = 0; i < locationPointLabels.Count; ++i)
				{
					locationPointLabels[i].HideRequest = true;
				}
			}
		}

		public void ShowLabels()
		{
			if (locationPointLabels != null)
			{
				for (int i = 0; i < locationPointLabels.Count; ++i)
				{
					locationPointLabels[i].HideRequest = false;
				}
			}
		}
		
		
		#region MonoBehaviour methods
		
		void Awake()
		{
			if (FindObjectOfType<EventSystem>() == null)
			{
				GameObject eventSystem = Instantiate(standaloneEventSystemPrefab);
				eventSystem.name = standaloneEventSystemPrefab.name;
			}
			ValidateComponents();

			// Phones use 0.75 of the app's scale; an app scale of 2 gives 1.5 here.
			DpiCanvasScaler scaler = this.canvas.GetComponent<DpiCanvasScaler>();
			if (App.Instance != null)
			{
				scaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
				scaler.scaleFactor = App.Instance.CanvasScaler.scaleFactor;
				if (App.Phone)
                {
					scaler.scaleFactor = App.Instance.CanvasScaler.scaleFactor * 0.75f;
				}
			}
		}

		void Start()
		{
			// Invoke calls Init by name, so renaming Init stops this deferred call without any
			// compile error.
			Invoke("Init", 1.0f);
		}
		
		#endregion
		
		
		#region Private methods
		
		/// <summary>
		/// Fills only references that are still missing, so repeated calls reuse the same canvas
		/// and template.
		/// </summary>
		private void ValidateComponents()
		{
			if (canvas == null)
			{
				canvas = this.gameObject.GetComponentInChildren<Canvas>();
				canvasRectTransform = canvas.GetComponent<RectTransform>();
			}
			
			if (locationPointLabelPrefab == null)
			{
				locationPointLabelPrefab = this.gameObject.GetComponentInChildren<LocationPointLabel>();
				locationPointLabelPrefab.gameObject.SetActive(false);
			}
		}
		
		private void UpdateLocationPointLabels()
		{
			Camera camera = Camera.main;
			if ((camera != null) && (locationPointLabels != null) && (canvasRectTransform != null))
			{
				for (int i = 0; i < locationPointLabels.Count; ++i)
				{
					locationPointLabels[i].UpdateLabel(camera, canvasRectTransform);
				}
				
				// Sorted by ascending ZIndex, then each label is moved to the front of the sibling
				// list in turn. ZIndex values 1, 2 and 3 therefore end in order 3, 2, 1, and the
				// label with ZIndex 1 draws last, on top.
				locationPointLabels.Sort(delegate(LocationPointLabel l1, LocationPointLabel l2)
				                         {
					return l1.ZIndex.CompareTo(l2.ZIndex);
				});
				for (int i = 0; i < locationPointLabels.Count; ++i)
				{
					locationPointLabels[i].RectTransform.SetAsFirstSibling();
				}
			}
		}
		
		private void ReleaseLocationPointLabels()
		{
			if (locationPointLabels != null)
			{
				for (int i = 0; i < locationPointLabels.Count; ++i)
				{
					locationPointLabels[i].Release();
					Destroy(locationPointLabels[i].gameObject);
				}
				locationPointLabels = null;
			}
		}
		
		private void CreateLocationPointLabels()
		{
			LocationPoint[] locationPoints = GameObject.FindObjectsOfType<LocationPoint>();
			// Created before the null check, so Init always leaves a list, which may be empty.
			locationPointLabels = new List<LocationPointLabel>();
			if (locationPoints == null)
			{
				return;
			}

			for (int i = 0; i < locationPoints.Length; ++i)
			{
				LocationPointLabel instance = this.InstantiateLocationPointLabel(locationPoints[i]);
				locationPointLabels.Add(instance);
			}
		}
		
		private LocationPointLabel InstantiateLocationPointLabel(LocationPoint sourcePoint)
		{
			LocationPointLabel instance = Instantiate(locationPointLabelPrefab);
			instance.name = locationPointLabelPrefab.name;
			instance.gameObject.SetActive(true);
			// Labels become children of the canvas rather than of the template's parent.
			instance.transform.SetParent(canvas.transform, false);
			instance.Init(sourcePoint);
			
			return instance;
		}
		
		#endregion
	}
}
