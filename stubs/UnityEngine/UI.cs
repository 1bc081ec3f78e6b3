// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems.UIBehaviour), written for these
// scripts: buttons, texts, images and input fields hold their values and events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.Networking
{
	/// <summary>Only so that the namespace exists: the scripts import it but use nothing from it.</summary>
	static class NamespacePlaceholder { }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		/// <summary>There is no keyboard focus in the stand-in: nothing to change.</summary>
		public virtual void Select() { }
	}

	/// <summary>A tap is onClick.Invoke() (what the host's click command does).</summary>
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		const float FontSize = 14f;
		string _text = "";

		public virtual string text { get { return _text; } set { _text = value ?? ""; } }

		/// <summary>Half the font size per character, a full one for wide (CJK) characters.</summary>
		public virtual float preferredWidth
		{
			get
			{
				float width = 0f;
				foreach (char c in _text)
					width += c >= '\u2E80' ? FontSize : FontSize * 0.5f;
				return width;
			}
		}
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	/// <summary>Typing is: set text, then onEndEdit.Invoke(text) (what the host's type command does).</summary>
	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		string _text = "";

		public string text { get { return _text; } set { _text = value ?? ""; } }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		/// <summary>There is no keyboard focus in the stand-in: nothing to change.</summary>
		public void ActivateInputField() { }
	}

	/// <summary>A real list of stream vertices.</summary>
	public class VertexHelper
	{
		readonly List<UIVertex> _vertices = new List<UIVertex>();

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			stream.AddRange(_vertices);
		}

		public void Clear() { _vertices.Clear(); }
		public void AddUIVertexTriangleStream(List<UIVertex> verts) { _vertices.AddRange(verts); }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
