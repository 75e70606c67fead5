// Stand-in for the Unity engine's audio: AudioClip (a silent clip with a length), AudioSource
// (plays a clip for its length, time advancing each frame) and AudioListener (the global pause).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal int samples, frequency;

		/// <summary>Host-facing: a silent clip of the given number of samples.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			if (frequency <= 0) throw new ArgumentException("frequency must be above zero");
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = Math.Max(0, lengthSamples);
			clip.frequency = frequency;
			return clip;
		}

		public float length { get { return (float)samples / frequency; } }
	}

	public class AudioSource : Behaviour
	{
		// Playback state belongs to this instance only: a clone made by Instantiate gets its own.
		sealed class Playback
		{
			public AudioSource owner;
			public bool playing, wasOn;
			public float time;
		}

		Playback pb;
		AudioClip _clip;
		float _volume = 1;

		public bool mute { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }

		static AudioSource() { Engine.onAdvance += advanceAll; }

		public AudioSource() {
			pitch = 1;
			playOnAwake = true;
		}

		Playback state {
			get {
				if (pb == null || !ReferenceEquals(pb.owner, this)) pb = new Playback { owner = this };
				return pb;
			}
		}

		/// <summary>Applies an enable or disable the engine made since the last look: enabling
		/// starts a playOnAwake clip, disabling stops.</summary>
		Playback sync() {
			Playback s = state;
			bool on = onEnableCalled && !destroyed;
			if (on && !s.wasOn) {
				s.wasOn = true;
				s.playing = false;
				s.time = 0;
				if (playOnAwake && _clip != null) s.playing = true;
			}
			else if (!on && s.wasOn) {
				s.wasOn = false;
				s.playing = false;
				s.time = 0;
			}
			return s;
		}

		public AudioClip clip {
			get { return _clip; }
			set {
				if (ReferenceEquals(_clip, value)) return;
				Playback s = sync();
				s.playing = false;
				s.time = 0;
				_clip = value;
			}
		}

		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

		public bool isPlaying { get { return sync().playing; } }

		public float time {
			get { return sync().time; }
			set {
				Playback s = sync();
				s.time = _clip == null ? 0 : Mathf.Clamp(value, 0, _clip.length);
			}
		}

		public int timeSamples { get { return _clip == null ? 0 : (int)(sync().time * _clip.frequency); } }

		/// <summary>Starts from the current time (set before Play, or 0); a playing source starts over.</summary>
		public void Play() {
			Playback s = sync();
			if (!s.wasOn) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (_clip == null) return;
			if (s.playing || s.time >= _clip.length) s.time = 0;
			s.playing = true;
		}

		public void Stop() {
			Playback s = sync();
			s.playing = false;
			s.time = 0;
		}

		// Audio runs on the real clock, not on Time.timeScale, so it uses the unscaled frame step.
		static void advanceAll() {
			foreach (Object o in Engine.findObjects(typeof(AudioSource))) {
				AudioSource a = (AudioSource)o;
				Playback s = a.sync();
				if (!s.playing || AudioListener.pause || a._clip == null) continue;
				float length = a._clip.length;
				s.time += Engine.FrameStep * Math.Max(0, a.pitch);
				if (s.time < length) continue;
				if (a.loop && length > 0) s.time %= length;
				else {
					s.playing = false;
					s.time = 0;
				}
			}
		}
	}

	public class AudioListener : Behaviour
	{
		/// <summary>Pauses every AudioSource while true.</summary>
		public static bool pause { get; set; }
	}
}
