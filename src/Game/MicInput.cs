using UnityEngine;

namespace Game
{
    public class MicInput : MonoBehaviour
    {
        public static float MicLoudness;

        private bool _isInitialized;

		private void InitMic()
        {
        }

        private void StopMicrophone()
        {
        }


        private float LevelMax()
        {
            return 0;
        }

        void Update()
        {
        }

		private void OnEnable()
        {
        }

		private void OnDisable()
		{
		}

		private void OnDestroy()
        {
		}

		private void OnApplicationFocus(bool focus)
        {
        }
	}
}
