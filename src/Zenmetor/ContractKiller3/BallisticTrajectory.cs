/*
 * Traces a gravity-only flight path from a start position and velocity, stopping at the first hit
 * on the chosen collision layers. Awake derives a fixed integration step from the physics timestep
 * and passes the vertex budget to the subclass through Init, so its buffers exist before
 * UpdateTrajectory runs. Each UpdateTrajectory call runs PreUpdate, rebuilds positions through the
 * overridable SetPosition, then calls PostUpdate so the subclass can publish the result.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{

	public abstract class BallisticTrajectory : MonoBehaviour
	{
		private const string PREFAB_TEMPLATE_PATH = "Weapons/Prefabs/Trajectory/{0}";
		
		public float duration = 4;
		public int maxStepsCount = 64;
		public LayerMask collisionLayers = new LayerMask();
		
		private float _dt;
		private int _updatesPerVertexCount;
		private Vector3 _da;

		protected abstract void 
		Init (int stepsCount);

		protected abstract void 
		PostUpdate ();

		protected abstract void
		PreUpdate ();

		public List<Vector3>
		positions
		{
			get;
			protected set;
		}

		public static BallisticTrajectory
		Load (string trajectoryName)
		{
			string prefabPath = string.Format (PREFAB_TEMPLATE_PATH, trajectoryName);
			Object trajectoryPrefab = Resources.Load(prefabPath);
			GameObject instance = Instantiate (trajectoryPrefab) as GameObject;

			BallisticTrajectory trajectory = instance.GetComponent<BallisticTrajectory>();

			return trajectory;
		}


		public void 
		UpdateTrajectory(Vector3 position, Vector3 velocity)
		{

			if (!enabled)
				return;

			PreUpdate ();

			int vertexCount = 0;
			positions = new List<Vector3>();

			while (vertexCount < maxStepsCount)
			{
				SetPosition(vertexCount, position);

				for (int updateI = 0; updateI < _updatesPerVertexCount; ++updateI)
				{
					// Velocity is updated before position, so each sub-step moves with the
					// velocity that already includes this step's gravity.
					velocity += _da;
					position += _dt * velocity;
				}

				vertexCount ++;

				RaycastHit hit;
				// Only the chord from the last stored vertex to the newly integrated position is
				// tested, so a hit is found per vertex span rather than per sub-step.
				if (Physics.Raycast(positions[vertexCount - 1], (position - positions[vertexCount - 1]).normalized, out hit,
				                    (position - positions[vertexCount - 1]).magnitude, collisionLayers))
				{
					position = positions[vertexCount - 1] + (position - positions[vertexCount - 1]).normalized * hit.distance;
					// The hit point, pulled back along the chord to the hit distance, is added as
					// one extra vertex, so positions can hold up to maxStepsCount + 1 points.
					SetPosition(vertexCount, position);
					break;
				}
			}

			PostUpdate ();
		}

		public void
		Show ()
		{
			gameObject.SetActive (true);
		}

		public void
		Hide ()
		{
			gameObject.SetActive (false);
		}

		public bool
		IsActive ()
		{
			return gameObject.activeSelf;
		}

		protected virtual void
		SetPosition (int id, Vector3 pos)
		{
			positions.Add (pos);
		}

		private void 
		Awake ()
		{
			float nSteps = duration/Time.fixedDeltaTime;
			
			// Example: a duration of 4 and a fixed timestep of 0.02 give 200 steps; 200 / 64
			// truncates to 3 sub-steps per vertex, so the full arc spans 64 × 3 × 0.02 = 3.84 s.
			_updatesPerVertexCount = (int)(nSteps/maxStepsCount);
			
			_dt = Time.fixedDeltaTime;
			_da = _dt * Physics.gravity;

			Init (maxStepsCount);
		}
	}
}
