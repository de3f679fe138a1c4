// Stand-in for UnityEngine's sound (Resources.Load of clips, AudioClip, AudioSource, AudioLowPassFilter,
// and UnityEngine.Audio's mixer types): no audio device, so clips are blank and playing is bookkeeping
// against game time.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		// The sound files are missing art: every path gives a blank 1 second clip named after its last segment.
		public static Object Load(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			return new AudioClip(name, 44100, 44100);
		}
	}

	public sealed class AudioClip : Object
	{
		public int samples { get; }
		public int frequency { get; }
		public float length => (float)samples / frequency;

		// Host-facing: a blank clip (e.g. the music tracks the scene would hold).
		public AudioClip(string name, int samples, int frequency)
		{
			this.name = name;
			this.samples = samples;
			this.frequency = frequency;
		}
	}

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public bool loop { get; set; }
		public int priority { get; set; } = 128;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		bool playing;
		float start_time;  // game time at which the clip's position 0 was (or would have been) played
		float position;    // seconds into the clip while stopped or paused

		float Position => playing ? Time.time - start_time : position;

		// After Play, true until the clip's length has passed in game time (forever when looping).
		public bool isPlaying => playing && clip != null && (loop || Position < clip.length);

		// Moves the play position to that sample.
		public int timeSamples
		{
			set
			{
				float p = clip != null ? (float)value / clip.frequency : 0f;
				if (playing) start_time = Time.time - p; else position = p;
			}
		}

		// Starts from the current position: the start after Stop, where it was after Pause.
		public void Play()
		{
			if (clip == null) return;
			if (!playing) start_time = Time.time - position;
			else start_time = Time.time;
			playing = true;
		}

		public void Stop()
		{
			playing = false;
			position = 0f;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			position = Position;
			playing = false;
		}

		// No audio device: the spectrum is silence.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
		public float lowpassResonanceQ { get; set; } = 1f;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}

	public class AudioMixerGroup : Object
	{
	}
}
