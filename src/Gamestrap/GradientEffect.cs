namespace Gamestrap
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// This script adds a simple two-color gradient, top and bottom, to any UI.Graphic component.
	/// </summary>
	[AddComponentMenu("UI/Gamestrap UI/Gradient")]
	public class GradientEffect : UnityEngine.UI.BaseMeshEffect
	{
		public Color top = Color.white;
		public Color bottom = Color.white;


		/// <summary>
		/// Modifies a mesh by applying the gradient.
		/// </summary>
		/// <param name="mesh">The mesh to modify</param>
		public override void ModifyMesh(Mesh mesh)
		{
			if (!this.IsActive())
				return;
			// The mesh is read into a list and refilled with a new helper, because the colours are
			// edited in place.
			var list = new List<UIVertex>();
			using (var helper = new UnityEngine.UI.VertexHelper(mesh))
			{
				helper.GetUIVertexStream(list);
			}

			ModifyVertices(list);

			using (var helper = new UnityEngine.UI.VertexHelper())
			{
				helper.AddUIVertexTriangleStream(list);
				helper.FillMesh(mesh);
			}
		}

		public override void ModifyMesh(UnityEngine.UI.VertexHelper vh)
		{
			if (!this.IsActive())
				return;
			var list = new List<UIVertex>();
			vh.GetUIVertexStream(list);

			ModifyVertices(list);

			vh.Clear();
			vh.AddUIVertexTriangleStream(list);
		}

		/// <summary>
		/// Adjusts provided vertices with a gradient.
		/// </summary>
		/// <param name="vertexList">List of UIVertices to work on</param>
		public void ModifyVertices(List<UIVertex> vertexList)
		{
			// Meshes with fewer than 4 vertices are left unchanged.
			if (!IsActive() || vertexList.Count < 4)
			{
				return;
			}

			// A single quad: vertices 0 and 3 take the bottom colour, and 1 and 2 take the top
			// colour. The existing colour is replaced.
			if (vertexList.Count == 4)
			{
				SetVertexColor(vertexList, 0, bottom);
				SetVertexColor(vertexList, 1, top);
				SetVertexColor(vertexList, 2, top);
				SetVertexColor(vertexList, 3, bottom);
			}
			else
			{
				float bottomY, topY, uiElementHeight;

				// Assumes the last vertex is the lowest and the first is the highest.
				UIVertex v = vertexList[vertexList.Count - 1];
				bottomY = v.position.y;
				v = vertexList[0];
				topY = v.position.y;

				uiElementHeight = topY - bottomY;

				UIVertex vertex;
				for (int i = 0; i < vertexList.Count; i++)
				{
					vertex = vertexList[i];

					// Blends with the existing colour. For example, with bottomY 0 and height 20,
					// a vertex at y 5 lerps at 0.25.
					vertex.color = vertex.color * Color.Lerp(this.bottom, this.top , ((vertex.position.y - bottomY) / uiElementHeight));

					vertexList[i] = vertex;
				}
			}
		}

		private void SetVertexColor(List<UIVertex> vertexList, int index, Color color)
		{
			UIVertex vertex = vertexList[index];
			vertex.color = color;
			vertexList[index] = vertex;
		}
	}
}
