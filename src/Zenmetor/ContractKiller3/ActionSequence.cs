using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	/// <summary>
	/// Runs its actions in order, over as many frames as they take.
	/// </summary>
	public class ActionSequence
	{
		private readonly Queue<SequenceAction> _actions;

		public ActionSequence(params SequenceAction[] actions)
		{
			_actions = new Queue<SequenceAction>(actions);
		}

		public void Start()
		{
			if (!Step())
				new GameObject("ActionSequence").AddComponent<Runner>().sequence = this;
		}

		private bool Step()
		{
			while (_actions.Count > 0 && _actions.Peek().Run())
				_actions.Dequeue();
			return _actions.Count == 0;
		}

		private class Runner : MonoBehaviour
		{
			public ActionSequence sequence;

			private void Update()
			{
				if (sequence.Step())
					Destroy(gameObject);
			}
		}
	}

	public abstract class SequenceAction
	{
		/// <summary>
		/// Does this frame's part; true once the action is over.
		/// </summary>
		public abstract bool Run();
	}

	public class ActionWait1Frame : SequenceAction
	{
		private bool _waited;

		public override bool Run()
		{
			bool done = _waited;
			_waited = true;
			return done;
		}
	}

	public class ActionCall : SequenceAction
	{
		private readonly Action _call;

		public ActionCall(Action call)
		{
			_call = call;
		}

		public override bool Run()
		{
			_call();
			return true;
		}
	}
}
