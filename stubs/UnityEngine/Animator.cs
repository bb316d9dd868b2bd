// Stand-in for the Unity engine (UnityEngine.Animator and friends): records triggers, parameters and states; host-added clips advance and send their events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; internal set; }
		internal (float time, string function)[] events;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) { return this.name == name; }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		Dictionary<string, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
		float stateTime;
		int nextEvent;

		public float speed = 1f;
		public List<string> triggers = new List<string>();
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string state;

		// Host-facing: a clip that a trigger or Play of its name starts; its events are sent to the GameObject once their time has passed.
		public void AddClip(string name, float length, params (float time, string function)[] events)
		{
			clips[name] = new AnimationClip { name = name, length = length, events = events.OrderBy(e => e.time).ToArray() };
		}

		// Host-facing: b hears OnStateEnter/OnStateExit of the state.
		public void AddBehaviour(string state, StateMachineBehaviour b)
		{
			if (!stateBehaviours.TryGetValue(state, out List<StateMachineBehaviour> list)) stateBehaviours[state] = list = new List<StateMachineBehaviour>();
			list.Add(b);
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			// Builds a new controller of only the host-added clips on each read, whereas Unity
			// returns the one controller assigned to the Animator.
			get { return new RuntimeAnimatorController { animationClips = clips.Values.ToArray() }; }
		}

		AnimationClip Clip { get { return state != null && clips.TryGetValue(state, out AnimationClip c) ? c : null; } }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float length = Clip?.length ?? 0f;
			return new AnimatorStateInfo { name = state, length = length, normalizedTime = stateTime / (length > 0f ? length : 1f) };
		}

		public void SetTrigger(string name)
		{
			// The trigger is recorded and, when a clip has its name, entered at once; Unity
			// instead sets a trigger parameter that a state transition consumes.
			triggers.Add(name);
			if (clips.ContainsKey(name)) Enter(name, 0f);
		}

		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

		/// <summary>
		/// The layer argument is ignored here, unlike Unity.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Enter(stateName, normalizedTime * (clips.TryGetValue(stateName, out AnimationClip c) ? c.length : 0f)); }
		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Enter(stateName, fixedTime); }

		void Enter(string name, float time)
		{
			if (state != null && stateBehaviours.TryGetValue(state, out List<StateMachineBehaviour> old))
				foreach (StateMachineBehaviour b in old.ToArray()) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
			state = name;
			stateTime = time;
			nextEvent = Clip?.events.Count(e => e.time < time) ?? 0;
			if (stateBehaviours.TryGetValue(name, out List<StateMachineBehaviour> now))
				foreach (StateMachineBehaviour b in now.ToArray()) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
		}

		void Update()
		{
			stateTime += Time.deltaTime * speed;
			string current = state;
			AnimationClip clip = Clip;
			while (clip != null && state == current && nextEvent < clip.events.Length && clip.events[nextEvent].time <= stateTime)
				gameObject.SendMessage(clip.events[nextEvent++].function);
		}
	}
}
