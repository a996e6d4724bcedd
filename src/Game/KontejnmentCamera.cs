/*
 * Keeps a camera orbiting its target at a fixed distance while slowly turning about the vertical
 * axis, and can add a decaying random shake on top.
 */
using UnityEngine;

namespace Game
{
    public class KontejnmentCamera : MonoBehaviour
    {
        public Transform target;

        public bool shaking;

        float shakeDecay;
        float shakeIntensity;
        Vector3 originalPos;
        Quaternion originalRot;

        public void Shake()
        {
            if (!shaking)
            {
                originalPos = transform.position;
            }
            originalRot = transform.rotation;
            shakeIntensity = 5f;
            shakeDecay = 0.05f;
            shaking = true;
        }

        void Start()
        {
            shaking = false;
        }

        void LateUpdate()
        {
            // While shaking, the distance is taken from the stored unshaken position, so the
            // random offset of the last frame does not change the orbit radius.
            var distance = ((shaking ? originalPos : transform.position) - target.position).magnitude;
            transform.position = target.position;

            var currentRot = transform.eulerAngles + new Vector3(0, -5, 0) * Time.deltaTime;
            transform.rotation = Quaternion.Euler(currentRot);

            transform.position = transform.position - transform.forward * distance;

            originalPos = transform.position;

            if (shakeIntensity > 0)
            {
                transform.position = originalPos + UnityEngine.Random.insideUnitSphere * shakeIntensity;
                // Intensity starts at 5 and drops by 0.05 per frame, so a shake lasts 100 frames
                // regardless of frame time.
                shakeIntensity -= shakeDecay;
            }
            else if (shaking)
            {
                shaking = false;
            }

			// In the Windows editor, pressing S calls Shake.
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				if (Input.GetKeyDown(KeyCode.S))
				{
					Shake();
				}
			}
        }
    }
}
