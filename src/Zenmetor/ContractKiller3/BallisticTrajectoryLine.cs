using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	/// <summary>
	/// Draws the arc as a vertical ribbon, two vertices per point at ±WIDTH in height.
	/// </summary>
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	public class BallisticTrajectoryLine : BallisticTrajectory
	{
		private const float WIDTH = 0.1f;

		private Mesh _mesh;
		private Vector3[] _vertices;


		protected override void 
		Init(int stepsCount){

			// The mesh has a point for each step and one more for a collision on the last step.
			CreateMesh (stepsCount);
		}

		protected override void 
		SetPosition (int id, Vector3 pos)
		{
			base.SetPosition (id, pos);
			_vertices [id * 2] = pos + new Vector3 (0, WIDTH, 0);
			_vertices [id * 2 + 1] = pos - new Vector3 (0, WIDTH, 0);
		}

		protected override void
		PreUpdate()
		{
		}

		protected override void 
		PostUpdate ()
		{
			// The points past this arc's last position sit on it, so nothing of an earlier, longer
			// arc stays in the mesh.
			for (int i = positions.Count * 2; i < _vertices.Length; ++i)
			{
				_vertices [i] = _vertices [i - 2];
			}
			_mesh.vertices = _vertices;
		}
	
		private void 
		CreateMesh (int segmentsCount)
		{		
			_vertices = new Vector3[2 * (segmentsCount + 1)];
			Vector2[] uv = new Vector2[2 * (segmentsCount + 1)];
			
			// Spreads U evenly from 0 to 1 along the ribbon. segmentsCount must be at least 1 to
			// avoid dividing by zero.
			float uvStep = 1.0f / segmentsCount;
			float u = 0;
			
			for (int i = 0; i <= segmentsCount; ++i)
			{
				_vertices [i * 2] = Vector3.zero;
				_vertices [i * 2 + 1] = Vector3.zero;
				uv[i * 2] = new Vector2 (u, 1);
				uv[i * 2 + 1] = new Vector2 (u, 0);
				u += uvStep;
			}
			
			
			int[] triangles = new int[6 * segmentsCount];
			
			int triangleI = 0;
			for (int i = 0; i < segmentsCount; ++i)
			{
				// Each segment is a quad of two triangles between point pairs (j, j+1) and (j+2,
				// j+3), wound in the same direction.
				int j = i * 2;
				triangles[triangleI ++] = j;
				triangles[triangleI ++] = j + 2;
				triangles[triangleI ++] = j + 1;
				
				triangles[triangleI ++] = j + 1;
				triangles[triangleI ++] = j + 2;
				triangles[triangleI ++] = j + 3;
			}
			
			_mesh = new Mesh ();
			_mesh.vertices = _vertices;
			_mesh.uv = uv;
			_mesh.triangles = triangles;
			
			GetComponent<MeshFilter>().mesh = _mesh;
		}

	}

}
