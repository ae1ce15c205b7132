// Stand-in for the engine's animation parts (Animation, AnimationClip, AnimationEvent, Animator,
// AnimatorStateInfo, AnimationCurve, Keyframe, WrapMode): state only, curves evaluate for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public WrapMode wrapMode { get; set; }
		// seconds (blank clips have none unless the host gives one)
		public float length { get; set; }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();

		public AnimationClip clip { get; set; }

		float m_PlayingUntil;

		// the clips are blank: a one-shot clip plays for the length the host gave it (none by default)
		public bool isPlaying { get { return Time.time < m_PlayingUntil; } }

		public bool Play() { return clip != null; }

		// A clip started: it plays for its length, and its events are sent to the object at their
		// times, in the animation step of a frame (after Update), as the engine sends them.
		void Started(AnimationState s)
		{
			if (s == null || s.clip == null) return;
			m_PlayingUntil = s.clip.wrapMode == WrapMode.Loop ? 0f : Time.time + s.clip.length;
			foreach (AnimationEvent e in s.clip.m_Events) EngineLoop.QueueAnimationEvent(gameObject, e.functionName, Time.time + e.time);
		}

		// The clip's state by name; a placeholder (art not held) answers a clip it lacks with a blank one.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = m_States.Find(x => x.name == name);
				if (s == null && gameObject.m_Placeholder)
				{
					AddClip(new AnimationClip { name = name }, name);
					s = m_States[m_States.Count - 1];
				}
				return s;
			}
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		public void CrossFade(string animation, float fadeLength) { AnimationState s = this[animation]; if (s != null) s.time = 0f; Started(s); }

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(x => x.name == newName);
			m_States.Add(new AnimationState { name = newName, clip = clip });
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public bool IsName(string name) { return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name); }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		string m_State;

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public void SetInteger(string name, int value) { m_Ints[name] = value; }
		public void CrossFade(string stateName, float transitionDuration) { m_State = stateName; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_Name = m_State };
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }

		public int AddKey(Keyframe key)
		{
			var l = new List<Keyframe>(keys);
			if (l.Exists(k => k.time == key.time)) return -1;
			l.Add(key);
			l.Sort((a, b) => a.time.CompareTo(b.time));
			keys = l.ToArray();
			return l.IndexOf(key);
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		// Sets the key's tangents to the mean slope towards its neighbours.
		public void SmoothTangents(int index, float weight)
		{
			Keyframe k = keys[index];
			float sum = 0f; int n = 0;
			if (index > 0) { Keyframe p = keys[index - 1]; sum += (k.value - p.value) / (k.time - p.time); n++; }
			if (index < keys.Length - 1) { Keyframe q = keys[index + 1]; sum += (q.value - k.value) / (q.time - k.time); n++; }
			k.inTangent = k.outTangent = n > 0 ? sum / n : 0f;
			keys[index] = k;
		}

		// Hermite interpolation between the keys around time, clamped outside them.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time) return last.value;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i], b = keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
				return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
			}
			return last.value;
		}
	}
}
