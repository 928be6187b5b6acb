// Stand-in for the Unity engine: Animator (keeps its parameters and triggers), AnimationCurve, AudioListener, AudioSource and AudioClip,
// UnityEngine.Video.VideoPlayer and UnityEngine.AI.NavMeshAgent (steers straight at its destination; there is no navmesh).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		/// <summary>
		/// The trigger stays true until ResetTrigger, since no state machine consumes it as Unity's
		/// transitions do.
		/// </summary>
		public void SetTrigger(string name)
		{
			parameters[name] = true;
		}

		public void ResetTrigger(string name)
		{
			parameters[name] = false;
		}

		public void SetBool(string name, bool value)
		{
			parameters[name] = value;
		}

		public bool GetBool(string name)
		{
			object v;
			return parameters.TryGetValue(name, out v) && (bool)v;
		}

		public void SetFloat(string name, float value)
		{
			parameters[name] = value;
		}

		public float GetFloat(string name)
		{
			object v;
			return parameters.TryGetValue(name, out v) ? (float)v : 0f;
		}
	}

	public struct Keyframe
	{
		float m_Time;
		float m_Value;
		float m_InTangent;
		float m_OutTangent;
		int m_TangentMode;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
			m_TangentMode = 0;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		public List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = keys.OrderBy(k => k.time).ToList();
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set { m_Keys = value.OrderBy(k => k.time).ToList(); }
		}

		public int length
		{
			get { return m_Keys.Count; }
		}

		public Keyframe this[int index]
		{
			get { return m_Keys[index]; }
		}

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		public int AddKey(Keyframe key)
		{
			if (m_Keys.Any(k => k.time == key.time))
				return -1;
			m_Keys.Add(key);
			m_Keys = m_Keys.OrderBy(k => k.time).ToList();
			return m_Keys.IndexOf(key);
		}

		public int MoveKey(int index, Keyframe key)
		{
			m_Keys.RemoveAt(index);
			return AddKey(key);
		}

		/// <summary>
		/// weight is ignored here: both tangents take the slope between the neighbouring keys, or
		/// the key itself at either end, whereas Unity applies the weight when smoothing.
		/// </summary>
		public void SmoothTangents(int index, float weight)
		{
			Keyframe k = m_Keys[index];
			Keyframe prev = m_Keys[Mathf.Max(index - 1, 0)], next = m_Keys[Mathf.Min(index + 1, m_Keys.Count - 1)];
			float dt = next.time - prev.time;
			float slope = dt == 0f ? 0f : (next.value - prev.value) / dt;
			k.inTangent = k.outTangent = slope;
			m_Keys[index] = k;
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float endTime;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time < endTime); }
		}

		internal override void EngineAwake()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		public void Play()
		{
			playing = true;
			endTime = Time.time + (clip == null ? 0f : clip.length);
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		/// <summary>
		/// volumeScale is ignored and a source with no clip adopts this one, while Unity's
		/// PlayOneShot leaves the source's clip unchanged.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
				return;
			if (this.clip == null)
				this.clip = clip;
			playing = true;
			endTime = Mathf.Max(endTime, Time.time + clip.length);
		}
	}
}

namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		public double length = 1.0;
	}

	public class VideoPlayer : Behaviour
	{
		public VideoClip clip;
		public bool playOnAwake = true;
		public bool isLooping;
		[NonSerialized] bool playing;
		[NonSerialized] float endTime;

		public bool isPlaying
		{
			get { return playing && clip != null && (isLooping || Time.time < endTime); }
		}

		internal override void EngineAwake()
		{
			if (playOnAwake)
				Play();
		}

		public void Play()
		{
			playing = true;
			endTime = Time.time + (clip == null ? 0f : (float)clip.length);
		}

		public void Stop()
		{
			playing = false;
		}
	}
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}

	public class NavMeshAgent : Behaviour
	{
		public float radius = 0.5f;
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public Vector3 nextPosition;
		[NonSerialized] Vector3 target;

		public bool isOnNavMesh
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		/// <summary>
		/// Fixed values in this stub: no path is ever pending and every path reads complete, unlike
		/// Unity, which computes paths over time and can report partial or invalid ones.
		/// </summary>
		public bool pathPending
		{
			get { return false; }
		}

		public NavMeshPathStatus pathStatus
		{
			get { return NavMeshPathStatus.PathComplete; }
		}

		public Vector3 destination
		{
			get { return target; }
			set { target = value; }
		}

		public Vector3 desiredVelocity
		{
			get
			{
				Vector3 from = updatePosition ? transform.position : nextPosition;
				Vector3 d = target - from;
				return d.magnitude <= stoppingDistance ? Vector3.zero : d.normalized * speed;
			}
		}
	}
}
