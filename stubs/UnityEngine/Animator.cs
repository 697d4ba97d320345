// Stand-in for Unity's Animator: it plays no clips; it records the parameters and triggers set on
// it. The host sends the clips' animation events.
using System.Collections.Generic;

namespace UnityEngine {

	public class Animator : Behaviour {
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public readonly HashSet<string> triggers = new HashSet<string>();

		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetTrigger(string name) => triggers.Add(name);
		public void ResetTrigger(string name) => triggers.Remove(name);
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
	}

	public sealed class AnimationEvent {
		public string stringParameter;
		public float floatParameter;

		public override string ToString() => stringParameter;
	}

	public sealed class AnimationState { }

	public class TrailRenderer : Renderer {
		public float startWidth;
	}

	/// <summary>Emits nothing visible: it counts the particles asked for.</summary>
	public class ParticleSystem : Component {
		public int emitted;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Emit(int count) => emitted += count;
	}

	/// <summary>Plays no sound: it counts the times it was played.</summary>
	public class AudioSource : Behaviour {
		public int timesPlayed;

		public void Play() => timesPlayed++;
	}
}
