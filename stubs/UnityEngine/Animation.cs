// Stand-in for the Unity engine's animation: Animator (states with lengths, parameters and
// StateMachineBehaviours, declared by the host in place of a controller asset), the legacy
// Animation component, AnimationCurve with Keyframe, and Gradient.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal float time, length;

		/// <summary>Matches the state's name, alone or with its layer ("Base Layer.walk").</summary>
		public bool IsName(string name) {
			if (stateName == null || name == null) return false;
			return name == stateName || name == "Base Layer." + stateName;
		}

		/// <summary>Time over length; past 1 once a state has played through (the integer part counts loops).</summary>
		public float normalizedTime { get { return length > 0 ? time / length : 1; } }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		sealed class State
		{
			public string name, next;
			public float length;
			public bool loop;
			public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		}

		// What the animator is doing belongs to this instance only: a clone made by Instantiate
		// starts afresh, sharing only the declarations, as animators share a controller.
		sealed class Playback
		{
			public Animator owner;
			public bool wasOn, started;
			public int current = -1;
			public float time;
			public readonly Dictionary<string, float> values = new Dictionary<string, float>();
		}

		readonly List<State> states = new List<State>();
		readonly List<AnimatorControllerParameter> declared = new List<AnimatorControllerParameter>();
		Playback pb;

		static Animator() { Engine.onAdvance += advanceAll; }

		/// <summary>Host-facing: declares a state; the first one declared is the default state.</summary>
		public void AddState(string name, float length, bool loop = false) {
			if (findState(name) >= 0) throw new ArgumentException("state " + name + " exists already");
			states.Add(new State { name = name, length = length, loop = loop });
		}

		/// <summary>Host-facing: when the non-looping state fromState has played to its end, the
		/// animator goes on to toState (a transition on exit time).</summary>
		public void AddTransition(string fromState, string toState) {
			int from = findState(fromState);
			if (from < 0 || findState(toState) < 0) throw new ArgumentException("unknown state in " + fromState + " -> " + toState);
			states[from].next = toState;
		}

		/// <summary>Host-facing: declares a parameter, starting at false or 0.</summary>
		public void AddParameter(string name, AnimatorControllerParameterType type) {
			if (findParameter(name) != null) throw new ArgumentException("parameter " + name + " exists already");
			declared.Add(new AnimatorControllerParameter { name = name, type = type });
		}

		/// <summary>Host-facing: attaches a StateMachineBehaviour to a state.</summary>
		public void AddBehaviour(string stateName, StateMachineBehaviour behaviour) {
			int i = findState(stateName);
			if (i < 0) throw new ArgumentException("unknown state " + stateName);
			states[i].behaviours.Add(behaviour);
		}

		int findState(string name) {
			for (int i = 0; i < states.Count; i++) {
				if (states[i].name == name || "Base Layer." + states[i].name == name) return i;
			}
			return -1;
		}

		AnimatorControllerParameter findParameter(string name) {
			foreach (AnimatorControllerParameter p in declared) if (p.name == name) return p;
			return null;
		}

		/// <summary>Applies an enable the engine made since the last look: the animator starts over
		/// in its default state with its parameters at their defaults, as the engine does.</summary>
		Playback sync() {
			if (pb == null || !ReferenceEquals(pb.owner, this)) pb = new Playback { owner = this };
			bool on = onEnableCalled && !destroyed;
			if (on && !pb.wasOn) {
				pb.wasOn = true;
				pb.started = false;
				pb.current = -1;
				pb.time = 0;
				pb.values.Clear();
			}
			else if (!on && pb.wasOn) pb.wasOn = false;
			if (pb.wasOn && !pb.started && states.Count > 0) {
				pb.started = true;
				pb.current = 0;
				pb.time = 0;
				enter(0);
			}
			return pb;
		}

		AnimatorStateInfo info(int index) {
			AnimatorStateInfo i = new AnimatorStateInfo();
			if (index < 0) return i;
			i.stateName = states[index].name;
			i.length = states[index].length;
			i.time = index == pb.current ? pb.time : 0;
			return i;
		}

		void enter(int index) {
			foreach (StateMachineBehaviour b in states[index].behaviours.ToArray()) {
				try { b.OnStateEnter(this, info(index), 0); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		void exit(int index) {
			foreach (StateMachineBehaviour b in states[index].behaviours.ToArray()) {
				try { b.OnStateExit(this, info(index), 0); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		void switchTo(int index) {
			if (index == pb.current) return;
			int old = pb.current;
			if (old >= 0) exit(old);
			pb.current = index;
			pb.time = 0;
			enter(index);
		}

		/// <summary>Goes to the state at once; the state playing already goes on without starting over.</summary>
		public void Play(string stateName) {
			Playback s = sync();
			if (!s.wasOn) return;
			int i = findState(stateName);
			if (i < 0) {
				Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
				return;
			}
			switchTo(i);
		}

		/// <summary>No blending here: the same as Play.</summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			Playback s = sync();
			return info(s.current);
		}

		public AnimatorControllerParameter[] parameters {
			get {
				AnimatorControllerParameter[] result = new AnimatorControllerParameter[declared.Count];
				for (int i = 0; i < result.Length; i++) result[i] = new AnimatorControllerParameter { name = declared[i].name, type = declared[i].type };
				return result;
			}
		}

		bool check(string name, AnimatorControllerParameterType type) {
			AnimatorControllerParameter p = findParameter(name);
			if (p == null) {
				Debug.LogWarning("Parameter '" + name + "' does not exist.");
				return false;
			}
			if (p.type != type) {
				Debug.LogWarning("Parameter type '" + type + "' does not match.");
				return false;
			}
			return true;
		}

		float get(string name, AnimatorControllerParameterType type) {
			Playback s = sync();
			float v;
			if (!check(name, type) || !s.values.TryGetValue(name, out v)) return 0;
			return v;
		}

		void set(string name, AnimatorControllerParameterType type, float value) {
			Playback s = sync();
			if (check(name, type)) s.values[name] = value;
		}

		public bool GetBool(string name) { return get(name, AnimatorControllerParameterType.Bool) != 0; }

		public void SetBool(string name, bool value) { set(name, AnimatorControllerParameterType.Bool, value ? 1 : 0); }

		public void SetFloat(string name, float value) { set(name, AnimatorControllerParameterType.Float, value); }

		public void SetInteger(string name, int value) { set(name, AnimatorControllerParameterType.Int, value); }

		/// <summary>A finished non-looping state goes on by its transition, or back to the default
		/// state while a "returnToIdle" bool parameter is true.</summary>
		void advance() {
			Playback s = sync();
			if (!s.started || s.current < 0) return;
			s.time += Time.deltaTime;
			State st = states[s.current];
			if (st.loop || s.time < st.length) return;
			if (st.next != null) switchTo(findState(st.next));
			else if (s.current != 0 && returnToIdle()) switchTo(0);
		}

		bool returnToIdle() {
			AnimatorControllerParameter p = findParameter("returnToIdle");
			float v;
			return p != null && p.type == AnimatorControllerParameterType.Bool && pb.values.TryGetValue(p.name, out v) && v != 0;
		}

		static void advanceAll() {
			foreach (Object o in Engine.findObjects(typeof(Animator))) {
				Animator a = (Animator)o;
				if (a.destroyed) continue;
				a.advance();
			}
		}
	}

	/// <summary>The legacy animation component: plays declared clips for their length.</summary>
	public class Animation : Behaviour
	{
		sealed class Clip
		{
			public float length;
			public bool loop;
		}

		readonly List<Clip> clips = new List<Clip>();
		int playing = -1;
		float time;

		static Animation() { Engine.onAdvance += advanceAll; }

		/// <summary>Host-facing: declares a clip; the first one declared is the default clip.</summary>
		public void AddClip(string name, float length, bool loop = false) {
			clips.Add(new Clip { length = length, loop = loop });
		}

		/// <summary>Plays the default clip; one playing already goes on without starting over.</summary>
		public bool Play() {
			if (clips.Count == 0) return false;
			if (playing != 0) {
				playing = 0;
				time = 0;
			}
			return true;
		}

		public bool isPlaying { get { return playing >= 0; } }

		static void advanceAll() {
			foreach (Object o in Engine.findObjects(typeof(Animation))) {
				Animation a = (Animation)o;
				if (a.destroyed || !a._enabled || a.playing < 0) continue;
				a.time += Time.deltaTime;
				Clip c = a.clips[a.playing];
				if (!c.loop && a.time >= c.length) {
					a.playing = -1;
					a.time = 0;
				}
			}
		}
	}

	[Serializable]
	public struct Keyframe
	{
		float _time, _value, _inTangent, _outTangent;

		public Keyframe(float time, float value) {
			_time = time;
			_value = value;
			_inTangent = 0;
			_outTangent = 0;
		}

		public float time { get { return _time; } set { _time = value; } }
		public float value { get { return _value; } set { _value = value; } }
		public float inTangent { get { return _inTangent; } set { _inTangent = value; } }
		public float outTangent { get { return _outTangent; } set { _outTangent = value; } }
	}

	/// <summary>Keys sorted by time; Evaluate interpolates linearly between them (tangents are
	/// kept but not used) and holds the end values outside the keys.</summary>
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> list = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys {
			get { return list.ToArray(); }
			set {
				list = new List<Keyframe>(value ?? new Keyframe[0]);
				list.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return list.Count; } }

		public Keyframe this[int index] { get { return list[index]; } }

		/// <summary>Returns the key's index, or -1 when a key at that time exists already.</summary>
		public int AddKey(Keyframe key) {
			int i = 0;
			while (i < list.Count && list[i].time < key.time) i++;
			if (i < list.Count && list[i].time == key.time) return -1;
			list.Insert(i, key);
			return i;
		}

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		/// <summary>Replaces the key at index and returns its index in time order.</summary>
		public int MoveKey(int index, Keyframe key) {
			list.RemoveAt(index);
			int i = AddKey(key);
			if (i < 0) {
				int j = 0;
				while (list[j].time != key.time) j++;
				list[j] = key;
				i = j;
			}
			return i;
		}

		public float Evaluate(float time) {
			if (list.Count == 0) return 0;
			if (time <= list[0].time) return list[0].value;
			Keyframe last = list[list.Count - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (list[i].time < time) i++;
			Keyframe a = list[i - 1], b = list[i];
			float span = b.time - a.time;
			return span <= 0 ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) {
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) {
			this.alpha = alpha;
			this.time = time;
		}
	}

	/// <summary>Colour keys and alpha keys over 0..1, blended linearly; white and opaque when new.</summary>
	[Serializable]
	public class Gradient
	{
		GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

		public GradientColorKey[] colorKeys {
			get { return (GradientColorKey[])_colorKeys.Clone(); }
			set { _colorKeys = sorted(value); }
		}

		public GradientAlphaKey[] alphaKeys {
			get { return (GradientAlphaKey[])_alphaKeys.Clone(); }
			set { _alphaKeys = sorted(value); }
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		static GradientColorKey[] sorted(GradientColorKey[] keys) {
			GradientColorKey[] copy = (GradientColorKey[])keys.Clone();
			Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
			return copy;
		}

		static GradientAlphaKey[] sorted(GradientAlphaKey[] keys) {
			GradientAlphaKey[] copy = (GradientAlphaKey[])keys.Clone();
			Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
			return copy;
		}

		// Where time falls between the keys: the two keys' indexes and the fraction between them.
		static void locate(int count, Func<int, float> timeAt, float time, out int a, out int b, out float f) {
			a = 0;
			b = 0;
			f = 0;
			if (count == 0 || time <= timeAt(0)) return;
			a = b = count - 1;
			if (time >= timeAt(a)) return;
			b = 1;
			while (timeAt(b) < time) b++;
			a = b - 1;
			float span = timeAt(b) - timeAt(a);
			f = span <= 0 ? 1 : (time - timeAt(a)) / span;
		}

		public Color Evaluate(float time) {
			Color c = Color.white;
			int a, b;
			float f;
			if (_colorKeys.Length > 0) {
				locate(_colorKeys.Length, i => _colorKeys[i].time, time, out a, out b, out f);
				c = Color.Lerp(_colorKeys[a].color, _colorKeys[b].color, f);
			}
			c.a = 1;
			if (_alphaKeys.Length > 0) {
				locate(_alphaKeys.Length, i => _alphaKeys[i].time, time, out a, out b, out f);
				c.a = Mathf.Lerp(_alphaKeys[a].alpha, _alphaKeys[b].alpha, f);
			}
			return c;
		}
	}
}
