// Stand-in for the Unity engine's animation system: an Animator runs a placeholder controller of
// named clips (a length, a loop flag and animation events at normalized times). Playing advances
// normalizedTime by deltaTime * speed / length and calls each event's method on every behaviour of the
// animator's object when its time is passed; a clip that does not loop holds at its end.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1f;
		public bool loop = true;
		internal readonly List<(float time, string method)> events = new List<(float, string)>();
	}

	public class RuntimeAnimatorController : Object
	{
		internal readonly List<AnimationClip> clips = new List<AnimationClip>();
		internal readonly List<(string from, string parameter, int value, string to)> transitions = new List<(string, string, int, string)>();

		/// <summary>Host side: a clip with its events (normalized time, method name). The first
		/// clip added is the one an animator starts with.</summary>
		public RuntimeAnimatorController AddClip(string name, float length, bool loop, params (float, string)[] events)
		{
			AnimationClip c = new AnimationClip { name = name, length = length, loop = loop };
			c.events.AddRange(events);
			clips.Add(c);
			return this;
		}

		/// <summary>Host side: while in state from, the integer parameter at value plays state to;
		/// with no parameter, state to follows when a clip that does not loop ends.</summary>
		public RuntimeAnimatorController AddTransition(string from, string parameter, int value, string to)
		{
			transitions.Add((from, parameter, value, to));
			return this;
		}

		internal AnimationClip Clip(string name)
		{
			// A state the controller does not list plays as a looping one-second placeholder.
			return clips.FirstOrDefault(c => c.name == name) ?? new AnimationClip { name = name };
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public int shortNameHash { get { return Animator.StringToHash(name); } }
		public float normalizedTime { get; internal set; }
		public bool IsName(string stateName) { return name == stateName; }
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController controller;
		AnimationClip clip;
		float normalizedTime;
		int plays;
		bool stopped;
		Dictionary<string, int> integers = new Dictionary<string, int>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public float speed = 1f;

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return controller; }
			set { controller = value; Restart(); }
		}

		internal override void Cloned()
		{
			base.Cloned();
			integers = new Dictionary<string, int>(integers);
			bools = new Dictionary<string, bool>(bools);
		}

		/// <summary>Starts the controller's first clip from 0 (the engine does so on activation).</summary>
		internal void Restart()
		{
			stopped = false;
			if (controller != null && controller.clips.Count > 0) Start(controller.clips[0], 0f);
		}

		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		/// <summary>A state's name as a number, as the engine hashes it.</summary>
		public static int StringToHash(string name)
		{
			int h = name.Aggregate(17, (a, ch) => a * 31 + ch);
			names[h] = name;
			return h;
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			Play(names[stateNameHash], layer, normalizedTime);
		}

		void Start(AnimationClip c, float t)
		{
			clip = c;
			normalizedTime = t;
			plays++;
		}

		/// <summary>Without a normalized time, a state that already plays goes on; another one
		/// starts from 0.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			stopped = false;
			if (float.IsNegativeInfinity(normalizedTime)) {
				if (clip != null && clip.name == stateName) return;
				normalizedTime = 0f;
			}
			AnimationClip c = controller != null ? controller.Clip(stateName) : new AnimationClip { name = stateName };
			Start(c, normalizedTime);
		}

		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTime);
		}

		public void Stop() { stopped = true; }
		public void SetInteger(string name, int value) { integers[name] = value; }
		int GetInteger(string name) { int v; return integers.TryGetValue(name, out v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { name = clip == null ? "" : clip.name, normalizedTime = normalizedTime };
		}

		internal void Advance(float dt)
		{
			if (stopped || clip == null || !enabled) return;
			if (controller != null)
				foreach (var tr in controller.transitions)
					if (tr.from == clip.name && tr.parameter != null && GetInteger(tr.parameter) == tr.value) { Start(controller.Clip(tr.to), 0f); break; }
			float from = normalizedTime;
			normalizedTime += dt * speed / clip.length;
			int playing = plays;
			foreach (var e in clip.events.OrderBy(e => e.time)) {
				// A looping clip passes each event once per cycle.
				bool passed = clip.loop
					? Mathf.FloorToInt(normalizedTime - e.time) > Mathf.FloorToInt(from - e.time)
					: from < e.time && e.time <= normalizedTime;
				if (!passed) continue;
				EngineHost.SendToObject(gameObject, e.method);
				if (plays != playing) return;
			}
			if (controller != null && !clip.loop && normalizedTime >= 1f)
				foreach (var tr in controller.transitions)
					if (tr.from == clip.name && tr.parameter == null) { Start(controller.Clip(tr.to), 0f); break; }
		}
	}
}
