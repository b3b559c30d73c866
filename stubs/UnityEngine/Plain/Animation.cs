// Stand-in for Unity's legacy Animation (UnityEngine): nothing moves; Play/CrossFade/Blend record the clip, state time runs with Time.time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationEvent
	{
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public float time { get; set; }
		public AnimationState animationState { get; set; }
	}

	public class AnimationState
	{
		internal Animation owner;
		internal bool playing;
		float timeBase, timeSetAt, stateSpeed = 1f;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float weight { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public bool enabled { get { return playing; } set { float t = time; playing = value; time = t; } }

		public float speed
		{
			get { return stateSpeed; }
			set { float t = time; stateSpeed = value; time = t; }
		}

		public float time
		{
			get { return playing ? timeBase + (Time.time - timeSetAt) * stateSpeed : timeBase; }
			set { timeBase = value; timeSetAt = Time.time; }
		}

		internal WrapMode Mode
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (clip != null && clip.wrapMode != WrapMode.Default) return clip.wrapMode;
				return owner.wrapMode;
			}
		}

		// Once/Clamp/Default states end when their time passes the clip's length.
		internal bool Running
		{
			get
			{
				if (!playing) return false;
				WrapMode m = Mode;
				if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever) return true;
				return stateSpeed >= 0f ? time < length : time > 0f;
			}
		}

		internal AnimationState CopyFor(Animation a)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.owner = a;
			return s;
		}

		internal void Start() { playing = true; time = 0f; }
		internal void Stop() { playing = false; time = 0f; }

		/// <summary>
		/// Mixing transforms are ignored here, unlike Unity, which limits the state to that part of
		/// the hierarchy.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> stateList = new List<AnimationState>();

		// A copy made by Instantiate gets its own states.
		List<AnimationState> states
		{
			get
			{
				if (stateList.Count > 0 && stateList[0].owner != this) stateList = stateList.ConvertAll(s => s.CopyFor(this));
				return stateList;
			}
		}

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		/// <summary>
		/// An unknown name gets a new state here, unlike Unity, which returns null.
		/// </summary>
		public AnimationState this[string name] { get { return State(name, true); } }

		public bool isPlaying { get { foreach (AnimationState s in states) if (s.Running) return true; return false; } }

		AnimationState State(string name, bool create)
		{
			foreach (AnimationState s in states) if (s.name == name) return s;
			if (!create) return null;
			AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
			return Add(c, name);
		}

		AnimationState Add(AnimationClip c, string name)
		{
			AnimationState s = new AnimationState { owner = this, clip = c, name = name };
			states.Add(s);
			return s;
		}

		public void AddClip(AnimationClip c, string newName)
		{
			AnimationState s = State(newName, false);
			if (s != null) s.clip = c;
			else Add(c, newName);
		}

		public void RemoveClip(AnimationClip c) { states.RemoveAll(s => s.clip == c); }
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { AnimationState s = State(name, false); return s != null ? s.clip : null; }
		public bool IsPlaying(string name) { AnimationState s = State(name, false); return s != null && s.Running; }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>
		/// An unknown name gets a new state and the call returns true, unlike Unity, which returns
		/// false when no such clip exists.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = State(animation, true);
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Stop();
			s.Start();
			return true;
		}

		/// <summary>
		/// The fade length is ignored: the clip starts at once and the others on its layer stop,
		/// where Unity fades the weights over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Blend(string animation) { Blend(animation, 1f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		/// <summary>
		/// The fade length is ignored and the weight is set at once, where Unity moves the weight
		/// towards the target over the fade time.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = State(animation, true);
			s.weight = targetWeight;
			if (!s.playing && targetWeight > 0f) s.Start();
		}

		public void Stop() { foreach (AnimationState s in states) s.Stop(); }
		public void Stop(string name) { AnimationState s = State(name, false); if (s != null) s.Stop(); }

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}
}
