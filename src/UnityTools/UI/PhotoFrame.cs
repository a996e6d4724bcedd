/*
 * Shows a photo fetched from a URL inside a swipeable frame, keeping the texture only while the
 * frame sits within one step of the current index and freeing it otherwise. Init stores the URL,
 * creates a hidden child RawImage once, and validates; swipe and index callbacks validate again.
 * Validation starts a WWW download coroutine or releases content. The loadCoroutine field also
 * marks a download in flight, and on success the texture is shown and scaled to fit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace UnityTools.UI {

	[RequireComponent(typeof(RectTransform))]
	[SelectionBase]
	public class PhotoFrame : SwipeFrame {
		
		protected string photoUrl;
		protected RawImage image;
		protected RectTransform imageRectTransform;
		protected Coroutine loadCoroutine;
		protected WWW www;
		
		public virtual void Init(string photoUrl) {
			this.photoUrl = photoUrl;
			if(image == null) {
				InitImage();
			}
			ValidateTexture(VisibleIndex);
		}
		
		public override void Resized(float width, float height){
			base.Resized (width, height);
			if(imageRectTransform != null) {
				AlignImageSize();
			}
		}
		
		public override void BeginSwipe(int index){
			base.BeginSwipe(index);
			ValidateTexture(index);
		}
		
		public override void Release(){
			base.Release ();
			ReleaseContent();
		}
		
		#region SwipeFrame
		protected override void VisibleIndexChanged(int index) {
			base.VisibleIndexChanged(index);
			ValidateTexture(index);
		}
		
		protected override void IndexChanged(int index) {
			base.IndexChanged (index);
			ValidateTexture(VisibleIndex);
		}
		#endregion
		
		
		#region Image Logic
		protected virtual void InitImage() {
			GameObject imageGO = new GameObject("Image", typeof(RectTransform), typeof(RawImage));
			image = imageGO.GetComponent<RawImage>();
			imageRectTransform = imageGO.GetComponent<RectTransform>();
			// Passing false keeps the new image's local layout instead of preserving its world
			// position.
			imageRectTransform.SetParent(RectTransform, false);
			// The image stays hidden until a downloaded texture is assigned.
			image.gameObject.SetActive(false);
		}
		
		protected virtual void ValidateTexture(int index){
			if(string.IsNullOrEmpty(photoUrl)) {
				return;
			}
			if(ShouldLoadTexture(index)) {
				// A download starts only when nothing is shown and none is running, so repeated
				// validations never stack requests.
				if(image != null && image.texture == null 
				   && loadCoroutine == null) {
					LoadTexture();
				}
			} else {
				ReleaseContent();
			}
		}
		
		
		protected virtual void ReleaseContent() {
			if(loadCoroutine != null) {
				StopCoroutine(loadCoroutine);
				loadCoroutine = null;
				www.Dispose();
			}
			if(image != null) {
				if(image.texture != null) {
					// The texture object is destroyed, not just unassigned, so its memory is
					// freed.
					Destroy(image.texture);
				}
				image.texture = null;
				image.gameObject.SetActive(false);
			}
		}
		
		protected virtual bool ShouldLoadTexture(int index){
			// Example: with Index 5, indices 4, 5 and 6 load, while 3 or 7 (difference 2) release.
			if(Mathf.Abs(index - Index) < 2){
				return true;
			}
			return false;
		}
		
		protected virtual void LoadTexture() {
			loadCoroutine = StartCoroutine(LoadTextureAsync());
		}
		
		protected virtual IEnumerator LoadTextureAsync() {
			www = new WWW(photoUrl);
			yield return www;
			// Cleared first so the ReleaseContent call below only drops the old texture instead of
			// stopping this coroutine and disposing the request again.
			loadCoroutine = null;
			Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
			www.Dispose();
			if(texture != null) {
				ReleaseContent();
				image.texture = texture;
				image.gameObject.SetActive(true);
				AlignImageSize();
			}
		}
		
		protected virtual void AlignImageSize(){
			if(imageRectTransform == null || image == null || image.texture == null) {
				return;
			}
			float scaleX = FrameWidth / (float)image.texture.width;
			float scaleY = FrameHeight / (float)image.texture.height;
			// Example: frame 400x300, texture 800x400 gives scaleX 0.5 and scaleY 0.75; the
			// smaller 0.5 yields 400x200, fitting inside while keeping the aspect ratio.
			float scale = (scaleX < scaleY) ? scaleX : scaleY;
			
			imageRectTransform.sizeDelta 
				= new Vector2((float)image.texture.width * scale, (float)image.texture.height * scale);
		}
		#endregion
	}
}
