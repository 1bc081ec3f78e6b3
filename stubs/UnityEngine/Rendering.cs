// Stand-in for the Unity engine's rendering and animation types (Camera, Renderer, MeshRenderer,
// SpriteRenderer, Animator, ParticleSystem, CanvasGroup, Texture, Texture2D, Sprite, UIVertex), written for
// these scripts: nothing is drawn; values are kept, played states recorded, timed things finish after a fixed time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour { }

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	/// <summary>Every state lasts 1 s of engine time: its normalizedTime reaches 1 then.</summary>
	public class Animator : Behaviour
	{
		/// <summary>The state names played, in order (cleared by Engine.Reset).</summary>
		public static readonly List<string> playedStates = new List<string>();
		[NonSerialized] string _state = "";
		[NonSerialized] double _playedAt;

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			playedStates.Add(stateName);
			_state = stateName;
			_playedAt = Engine._time - normalizedTime * AnimatorStateInfo.Length;
		}

		/// <summary>Back to the default state (none played).</summary>
		public void Rebind() { _state = ""; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(_state, _state == "" ? 0f : (float)((Engine._time - _playedAt) / AnimatorStateInfo.Length));
		}
	}

	public struct AnimatorStateInfo
	{
		internal const float Length = 1f;
		readonly string _name;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			_name = name;
			this.normalizedTime = normalizedTime;
		}

		/// <summary>1 or more once the state has finished.</summary>
		public float normalizedTime { get; private set; }
		public bool IsName(string name) { return name == _name; }
	}

	/// <summary>Plays for 1 s of engine time after Play.</summary>
	public class ParticleSystem : Component
	{
		const float Duration = 1f;
		[NonSerialized] double _stopAt = -1;

		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get { return Engine._time < _stopAt; } }
		public void Play() { _stopAt = Engine._time + Duration; }

		/// <summary>Fast-forwards to time t and pauses, as Unity does: not playing afterwards.</summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true) { _stopAt = -1; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>Blank: only its size.</summary>
	public class Texture2D : Texture
	{
		internal Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		internal Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public struct UIVertex
	{
		public Color32 color;
	}
}
