// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and pointer events (UnityEngine.EventSystems).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		/// <summary>
		/// Only holds a colour here; nothing is drawn, unlike Unity's Graphic.
		/// </summary>
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public abstract class BaseMeshEffect : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
		public abstract void ModifyMesh(Mesh mesh);
		public abstract void ModifyMesh(VertexHelper vh);
	}

	/// <summary>Vertices and triangle indices of a UI mesh.</summary>
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		public VertexHelper() { }
		public VertexHelper(Mesh m)
		{
			vertices.AddRange(m.vertices);
			indices.AddRange(m.indices);
		}

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in indices) stream.Add(vertices[i]);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			foreach (UIVertex v in verts)
			{
				indices.Add(vertices.Count);
				vertices.Add(v);
			}
		}

		public void FillMesh(Mesh mesh)
		{
			mesh.vertices = new List<UIVertex>(vertices);
			mesh.indices = new List<int>(indices);
		}

		public void Clear()
		{
			vertices.Clear();
			indices.Clear();
		}

		/// <summary>
		/// Releases nothing in this stub, whereas Unity's VertexHelper returns its pooled lists
		/// here.
		/// </summary>
		public void Dispose() { }
	}
}
