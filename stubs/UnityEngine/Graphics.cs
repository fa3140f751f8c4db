// Stand-in for the engine's meshes and animations (UnityEngine): they hold their data; a frame of
// Host.Step advances the playing clip.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class MeshRenderer : Component
	{
	}

	public enum WrapMode
	{
		Once,
		Loop
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1;
		public float time;
		internal bool playing;
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] { get { return _states[name]; } }
		public bool isPlaying { get { return _states.Values.Any(s => s.playing); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			_states[newName] = new AnimationState { clip = clip };
		}

		public bool IsPlaying(string name)
		{
			AnimationState state;
			return _states.TryGetValue(name, out state) && state.playing;
		}

		public bool Play(string name)
		{
			foreach (AnimationState other in _states.Values)
				other.playing = false;
			// An unknown name throws KeyNotFoundException here, where Unity's Animation.Play
			// returns false.
			AnimationState state = _states[name];
			state.time = 0;
			state.speed = 1;
			state.playing = true;
			return true;
		}

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState state in _states.Values.Where(s => s.playing))
			{
				state.time += deltaTime * state.speed;
				if (state.clip.wrapMode != WrapMode.Loop && state.time >= state.clip.length)
					state.playing = false;
			}
		}
	}
}
