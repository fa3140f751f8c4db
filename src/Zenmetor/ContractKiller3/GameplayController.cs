/*
 * On Awake, GameplayController records itself in a static field and builds its objective and
 * endless-mode controllers. OnDestroy clears that field. The static accessors reach through the
 * instance. Calculator and PrototypeGame are static holders for one value each.
 */
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	/// <summary>
	/// The gameplay scene's controller; it makes its own controllers.
	/// </summary>
	public class GameplayController : MonoBehaviour
	{
		private static GameplayController _instance;
		private ObjectiveController _objectiveController;
		private EndlessModeController _endlessModeController;

		public static bool Present { get { return _instance != null; } }
		/// <summary>
		/// This is true only while a controller exists and the GameplayRunning flag is set on
		/// Env.flags.
		/// </summary>
		public static bool isGameplayActive { get { return Present && Env.flags.Has(EnvFlags.GameplayRunning); } }
		/// <summary>
		/// Both accessors dereference the instance, so they throw NullReferenceException when no
		/// controller exists. Check Present first.
		/// </summary>
		public static ObjectiveController ObjectiveController { get { return _instance._objectiveController; } }
		public static EndlessModeController EndlessModeController { get { return _instance._endlessModeController; } }

		private void Awake()
		{
			_instance = this;
			_objectiveController = new ObjectiveController();
			_endlessModeController = new EndlessModeController();
		}

		private void OnDestroy()
		{
			_instance = null;
		}
	}

	public class ObjectiveController
	{
		public readonly Objective Objective = new Objective();
	}

	public class Objective
	{
		public ObjectiveResult Result;
	}

	public class EndlessModeController
	{
		public readonly EndlessModeStats Stats = new EndlessModeStats();
	}

	public class EndlessModeStats
	{
		public int kills;

		public void ResetStats()
		{
			kills = 0;
		}
	}

	public static class Calculator
	{
		public static object PlayerPVPReward { get; private set; }

		public static void SetPlayerPVPReward(object reward)
		{
			PlayerPVPReward = reward;
		}
	}

	public static class PrototypeGame
	{
		public static object Mission;
	}
}
