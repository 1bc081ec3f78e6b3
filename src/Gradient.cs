/*
 * Tints a UI graphic's vertices with top and bottom colors: ModifyMesh reads the vertex stream,
 * recolors it in ModifyVertices and rebuilds the mesh from the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Gradient : BaseMeshEffect
{
	[SerializeField]
	private Color32 topColor = Color.white;

	[SerializeField]
	private Color32 bottomColor = Color.black;

	[Range(0f, 1f)]
	public float Offset = .5f;
	
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		List<UIVertex> vertexList = new List<UIVertex>();
		vh.GetUIVertexStream(vertexList);

		ModifyVertices(vertexList);

		vh.Clear();
		vh.AddUIVertexTriangleStream(vertexList);
   	}

   public void ModifyVertices(List<UIVertex> vertexList)
   {
      if (!IsActive())
         return ;

      for (int i = 0; i < vertexList.Count; i++)
      {
         // Vertices are handled in groups of six; positions 0, 1 and 5 of each group take one
         // blend and 2, 3 and 4 the other.
         if (i % 6 == 0 || i % 6 == 1 || i % 6 == 5)
         {
            UIVertex uiVertex = vertexList[i];
            // t is Offset + 0.5, and Color.Lerp clamps it to 0–1: an Offset of 0.5 or more gives
            // pure topColor, and 0 gives an even mix.
            uiVertex.color = Color.Lerp(bottomColor, topColor, Offset - 0.5f + 1);
            vertexList[i] = uiVertex;
         }

         if (i % 6 == 2 || i % 6 == 3 || i % 6 == 4)
         {
            UIVertex uiVertex = vertexList[i];
            // The mirror case: t is 1.5 - Offset, so an Offset of 0.5 or less gives pure
            // bottomColor, and 1 gives an even mix.
            uiVertex.color = Color.Lerp(topColor, bottomColor, (1 - Offset) - 0.5f + 1);
            vertexList[i] = uiVertex;
         }
      }
   }

   public void ChangeColor(Color32 top, Color32 bottom)
   {
      topColor = top;
      bottomColor = bottom;
   }
}
