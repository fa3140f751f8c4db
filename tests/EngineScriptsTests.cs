/*
 * Exercises engine-facing game scripts on the engine classes here, stepping frames with Host.Step:
 * a key-driven torque, the ballistic arc and the scope's shooting animations. LoadArc registers a
 * prefab under the path BallisticTrajectory.Load reads, with layer 8 as the only collision layer.
 * Ground puts a 1000 by 2 by 1000 box on layer 8, centred one unit below the given top, so the arc
 * has a floor to hit.
 */
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

public class EngineScriptsTests : GameTest
{
	[Fact]
	public void TorqueSpinsAboutUpWhileTheKeyIsHeld()
	{
		GameObject go = new GameObject("Spinner");
		Rigidbody body = go.AddComponent<Rigidbody>();
		TorqueTest torque = go.AddComponent<TorqueTest>();
		torque.boundKey = KeyCode.Space;
		torque.magnitude = 2;

		Host.Step(0.02f);
		Assert.Equal(0, body.angularVelocity.magnitude);
		Host.PressKey(KeyCode.Space);
		Host.Step(0.02f);
		Host.Step(0.02f);
		Host.ReleaseKey(KeyCode.Space);
		Host.Step(0.02f);

		// Two held frames of 0.02 s at magnitude 2 give 2 × 2 × 0.02 = 0.08 about the up axis; the
		// frames before the press and after the release add nothing.
		Assert.Equal(0.08f, body.angularVelocity.y, 4);
		Assert.Equal(0.08f, body.angularVelocity.magnitude, 4);
	}

	private static BallisticTrajectory LoadArc(int maxStepsCount)
	{
		GameObject prefab = new GameObject("Arc");
		BallisticTrajectoryLine line = prefab.AddComponent<BallisticTrajectoryLine>();
		line.maxStepsCount = maxStepsCount;
		line.collisionLayers = 1 << 8;
		Host.RegisterPrefab("Weapons/Prefabs/Trajectory/Arc", prefab);
		return BallisticTrajectory.Load("Arc");
	}

	private static GameObject Ground(float top)
	{
		GameObject ground = new GameObject("Ground");
		ground.layer = 8;
		ground.AddComponent<BoxCollider>().size = new Vector3(1000, 2, 1000);
		ground.transform.position = new Vector3(0, top - 1, 0);
		return ground;
	}

	[Fact]
	public void TheArcStopsOnTheGroundAndItsRibbonEndsThere()
	{
		BallisticTrajectory arc = LoadArc(64);
		arc.UpdateTrajectory(new Vector3(0, 1, 0), new Vector3(5, 5, 0));
		// With no collider in the way, the arc uses all 64 positions.
		Assert.Equal(64, arc.positions.Count);

		GameObject ground = Ground(0);
		arc.UpdateTrajectory(new Vector3(0, 1, 0), new Vector3(5, 5, 0));
		Vector3 last = arc.positions[arc.positions.Count - 1];
		Assert.Equal(0, last.y, 3);
		Assert.True(arc.positions.Count < 64);
		Vector3[] vertices = arc.GetComponent<MeshFilter>().mesh.vertices;
		// Each position owns a vertex pair; the pairs past the last position are parked at the end
		// point, the first 0.1 above it and the second at its x.
		for (int i = arc.positions.Count; i * 2 < vertices.Length; ++i)
		{
			Assert.Equal(last.y + 0.1f, vertices[i * 2].y, 3);
			Assert.Equal(last.x, vertices[i * 2 + 1].x, 3);
		}

		// An inactive ground no longer stops the arc, so after Hide and Show the full 64 positions
		// come back.
		ground.SetActive(false);
		arc.Hide();
		Assert.False(arc.IsActive());
		arc.Show();
		arc.UpdateTrajectory(new Vector3(0, 1, 0), new Vector3(5, 5, 0));
		Assert.Equal(64, arc.positions.Count);
	}

	[Fact]
	public void AHitOnTheLastStepEndsTheRibbon()
	{
		// Four steps of one second each: only the last chord, from y -28 to y -58, reaches y -40.
		BallisticTrajectory arc = LoadArc(4);
		Ground(-40);
		arc.UpdateTrajectory(new Vector3(0, 1, 0), new Vector3(5, 5, 0));

		// Five positions are the start plus four steps, the hit point standing in for the last;
		// vertex 8 is the first of that point's pair, 0.1 above -40.
		Assert.Equal(5, arc.positions.Count);
		Assert.Equal(-40, arc.positions[4].y, 3);
		Assert.Equal(-39.9f, arc.GetComponent<MeshFilter>().mesh.vertices[8].y, 3);
	}

	[Fact]
	public void TheScopeAnimationsFollowTheShooting()
	{
		GameObject go = new GameObject("Scope");
		ShootingScopeBehaviour scope = go.AddComponent<ShootingScopeBehaviour>();
		// The Animation arrives together with the scope when the scope is added, so it is read
		// back rather than added.
		Animation animation = go.GetComponent<Animation>();
		scope.loopPreShootAnimation = Clip(animation, "pre", 1, WrapMode.Loop);
		scope.startShootAnimation = Clip(animation, "start", 0.1f, WrapMode.Once);
		scope.loopShootAnimation = Clip(animation, "loop", 0.5f, WrapMode.Loop);
		scope.stopShootAnimation = Clip(animation, "stop", 0.2f, WrapMode.Once);
		scope.Init(FireType.Automatic, 8, 0.5f);

		scope.SetShooting(true, true);
		Host.Step(0.25f);
		Assert.True(animation.IsPlaying("pre"));
		Assert.Equal(0.5f, animation["pre"].speed, 3);

		// A false shot leaves the pre-shoot loop playing; only a true shot starts the start clip.
		scope.ShotOccured(false);
		Assert.True(animation.IsPlaying("pre"));
		scope.ShotOccured(true);
		Assert.True(animation.IsPlaying("start"));
		// These two frames let the one-shot start clip end, after which the scope is expected to
		// switch to its loop.
		Host.Step(0.06f);
		Host.Step(0.06f);
		Assert.True(animation.IsPlaying("loop"));
		Assert.Equal(4f, animation["loop"].speed, 3);

		scope.SetShooting(false, true);
		Assert.True(animation.IsPlaying("stop"));
	}

	private static AnimationClip Clip(Animation animation, string name, float length, WrapMode wrapMode)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
		animation.AddClip(clip, name);
		return clip;
	}
}
