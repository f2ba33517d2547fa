// Stand-in for the engine's legacy animation (Animation, AnimationState, AnimationClip, AnimationCurve),
// not the engine: clips drive their transforms' local position curves as time advances each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Lacks Unity's Clamp, which shares the value 1 with Once.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
		public int length { get { return keys.Length; } }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float s = (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
		}
		/// <summary>Hermite between the keys around t; held at the end values outside them.</summary>
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			int i = 0;
			while (t > keys[i + 1].time) i++;
			Keyframe a = keys[i], b = keys[i + 1];
			float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}

	public class AnimationClip : Object
	{
		internal List<Tuple<string, string, AnimationCurve>> m_Curves = new List<Tuple<string, string, AnimationCurve>>();
		public WrapMode wrapMode;
		public float length { get { return m_Curves.Count == 0 ? 0 : m_Curves.Max(c => c.Item3.length == 0 ? 0 : c.Item3.keys[c.Item3.length - 1].time); } }
		/// <summary>Only Transform curves on localPosition.x, .y and .z are played.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			// The type argument is ignored, so curves are told apart by path and property name
			// alone. Unity also tells them apart by type.
			m_Curves.RemoveAll(c => c.Item1 == relativePath && c.Item2 == propertyName);
			m_Curves.Add(Tuple.Create(relativePath, propertyName, curve));
		}
		internal void Sample(Transform root, float time)
		{
			foreach (Tuple<string, string, AnimationCurve> c in m_Curves)
			{
				Transform t = root;
				foreach (string part in c.Item1.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
					t = t == null ? null : t.m_Children.FirstOrDefault(x => x.name == part);
				if (t == null) continue;
				Vector3 p = t.localPosition;
				float v = c.Item3.Evaluate(time);
				if (c.Item2 == "localPosition.x") p.x = v;
				else if (c.Item2 == "localPosition.y") p.y = v;
				else if (c.Item2 == "localPosition.z") p.z = v;
				t.localPosition = p;
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;
		public bool enabled;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		List<AnimationState> m_States = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(s => s.name == newName);
			m_States.Add(new AnimationState { name = newName, clip = clip, wrapMode = wrapMode });
			if (this.clip == null) this.clip = clip;
		}
		public int GetClipCount() { return m_States.Count; }
		public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return m_States.ToList().GetEnumerator(); }
		public bool isPlaying { get { return m_States.Any(s => s.enabled); } }
		AnimationState Default { get { return clip == null ? null : m_States.FirstOrDefault(s => s.clip == clip) ?? m_States.FirstOrDefault(s => s.name == clip.name); } }
		public bool Play()
		{
			AnimationState s = Default;
			if (s == null) return false;
			foreach (AnimationState o in m_States) o.enabled = false;
			if (s.wrapMode == WrapMode.Default) s.wrapMode = wrapMode;
			s.enabled = true;
			return true;
		}
		public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0; }

		/// <summary>Moves each playing state by its speed, wraps or ends it, and applies its clip.</summary>
		internal void Advance(float dt)
		{
			foreach (AnimationState s in m_States.Where(s => s.enabled))
			{
				float len = s.length;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				s.time += dt * s.speed;
				float t = s.time;
				if (mode == WrapMode.Loop && len > 0) t = ((t % len) + len) % len;
				else if (mode == WrapMode.PingPong && len > 0) { t = ((t % (2 * len)) + 2 * len) % (2 * len); if (t > len) t = 2 * len - t; }
				else if (mode != WrapMode.ClampForever && (t > len || t < 0))
				{
					t = Mathf.Clamp(t, 0, len);
					s.enabled = false;
				}
				s.clip.Sample(transform, Mathf.Clamp(t, 0, len));
			}
		}
	}
}
