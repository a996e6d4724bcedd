/*
 * Records the default microphone into a looping clip. Every frame it publishes the peak absolute
 * level of the most recent 128 samples in the static MicLoudness, which the game views read.
 * Recording starts on enable and when focus returns, and stops on disable, on destroy and when
 * focus is lost. _isInitialized keeps focus events from starting recording twice.
 */
using UnityEngine;

namespace Game
{
    public class MicInput : MonoBehaviour
    {
        /// <summary>
        /// Static, so every reader sees the value written by the latest Update of any MicInput
        /// instance.
        /// </summary>
        public static float MicLoudness;

        private bool _isInitialized;

        private AudioClip _clipRecord;

        private const int SampleWindow = 128;

		private void InitMic()
        {
            // Passing null selects the default device; the clip loops, lasts 999 seconds and is
            // sampled at 44100 Hz.
            _clipRecord = Microphone.Start(null, true, 999, 44100);
        }

        private void StopMicrophone()
        {
            Microphone.End(null);
        }


        private float LevelMax()
        {
            float levelMax = 0;
            float[] waveData = new float[SampleWindow];
            // Reads the window that ends just before the current write position. Early in a
            // recording this offset is negative, and the method returns 0.
            int micPosition = Microphone.GetPosition(null) - (SampleWindow + 1);
            if (micPosition < 0)
            {
                return 0;
            }
            _clipRecord.GetData(waveData, micPosition);
            for (int i = 0; i < SampleWindow; i++)
            {
                float wavePeak = Mathf.Abs(waveData[i]);
                if (levelMax < wavePeak)
                {
                    levelMax = wavePeak;
                }
            }
            return levelMax;
        }

        void Update()
        {
            MicLoudness = LevelMax();
        }

		private void OnEnable()
        {
            InitMic();
            _isInitialized = true;
        }

		private void OnDisable()
		{
            StopMicrophone();
		}

		private void OnDestroy()
        {
            StopMicrophone();
		}

		private void OnApplicationFocus(bool focus)
        {
            if (focus && !_isInitialized)
            {
                InitMic();
                _isInitialized = true;
            }
            if (!focus)
            {
                StopMicrophone();
                _isInitialized = false;
            }
        }
	}
}
