using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;

// The game keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a game just launched, as the first scene starts it.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Zenmetor.DeepLinking.Clear();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Env.Restart();
	}
}
