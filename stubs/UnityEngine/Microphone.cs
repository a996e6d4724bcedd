// Stand-in for UnityEngine.Microphone and AudioClip (Unity engine): one device whose sound level the example sets;
// the recording clip fills with a tone of that level as frames pass (frequency samples per second of Time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// A microphone recording: the level in force from each absolute sample index on.
		[NonSerialized] internal readonly List<long> levelStarts = new List<long>();
		[NonSerialized] internal readonly List<float> levels = new List<float>();
		[NonSerialized] internal bool loop;
		[NonSerialized] internal double startTime;
		[NonSerialized] internal long stoppedAt = -1;
		[NonSerialized] int sampleCount;
		[NonSerialized] int sampleRate;

		internal AudioClip(string name, int samples, int frequency)
		{
			this.name = name;
			sampleCount = samples;
			sampleRate = frequency;
		}

		public int samples
		{
			get { return sampleCount; }
		}

		/// <summary>Absolute number of samples recorded so far (capped at the length unless looping).</summary>
		internal long Recorded()
		{
			long count = stoppedAt >= 0 ? stoppedAt : (long)Math.Round((Time.time - startTime) * sampleRate);
			count = Math.Max(0, count);
			return loop ? count : Math.Min(count, sampleCount);
		}

		/// <summary>The sample at an absolute index: a 441 Hz square tone whose amplitude is the level in force then.</summary>
		float SampleAt(long index)
		{
			float level = 0f;
			for (int i = levels.Count - 1; i >= 0; i--)
				if (levelStarts[i] <= index)
				{
					level = levels[i];
					break;
				}
			long halfPeriod = Math.Max(1, sampleRate / 882);
			return (index / halfPeriod) % 2 == 0 ? level : -level;
		}

		/// <summary>Reads samples from offsetSamples on, wrapping at the end of the clip; the parts not recorded yet are 0.</summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			if (data == null || sampleCount == 0)
				return false;
			long recorded = Recorded();
			for (int i = 0; i < data.Length; i++)
			{
				long position = ((long)offsetSamples + i) % sampleCount;
				if (position < 0)
					position += sampleCount;
				// the latest recorded sample that landed at this position of the buffer
				long index = recorded - 1 - ((recorded - 1 - position) % sampleCount + sampleCount) % sampleCount;
				data[i] = recorded > 0 && index >= 0 && index < recorded ? SampleAt(index) : 0f;
			}
			return true;
		}
	}

	public static class Microphone
	{
		const string DeviceName = "Stand-in microphone";
		static AudioClip clip;
		static float currentLevel;

		/// <summary>Stand-in only: the amplitude (0..1) of the sound the microphone hears from now on.</summary>
		public static void SetLevel(float level)
		{
			currentLevel = level;
			if (IsRecording(null))
			{
				clip.levelStarts.Add(clip.Recorded());
				clip.levels.Add(level);
			}
		}

		static bool Known(string deviceName)
		{
			return string.IsNullOrEmpty(deviceName) || deviceName == DeviceName;
		}

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			if (!Known(deviceName))
			{
				Debug.LogError("Microphone: no device named " + deviceName);
				return null;
			}
			End(deviceName);
			clip = new AudioClip("Microphone", Math.Max(1, lengthSec) * frequency, frequency);
			clip.loop = loop;
			clip.startTime = Time.time;
			clip.levelStarts.Add(0);
			clip.levels.Add(currentLevel);
			return clip;
		}

		public static void End(string deviceName)
		{
			if (Known(deviceName) && clip != null && clip.stoppedAt < 0)
				clip.stoppedAt = clip.Recorded();
		}

		public static bool IsRecording(string deviceName)
		{
			if (!Known(deviceName) || clip == null || clip.stoppedAt >= 0)
				return false;
			if (!clip.loop && clip.Recorded() >= clip.samples)
				clip.stoppedAt = clip.samples;
			return clip.stoppedAt < 0;
		}

		/// <summary>The write position in the recording clip: frequency × seconds since Start, wrapping when looping.</summary>
		public static int GetPosition(string deviceName)
		{
			if (!IsRecording(deviceName))
				return 0;
			return (int)(clip.Recorded() % clip.samples);
		}
	}
}
