/*
 * A GameMessage keeps a list of subscribers and hands each one a call built by the subclass's
 * Send. The energy messages pass a bar count or a number of seconds this way.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Message
{
	/// <summary>
	/// Marks a class that takes messages.
	/// </summary>
	public interface ISubscriber
	{
	}

	/// <summary>
	/// A message keeps its subscribers and hands each one what is sent.
	/// </summary>
	public class GameMessage<TSubscriber>
	{
		private readonly List<TSubscriber> _subscribers = new List<TSubscriber>();

		/// <summary>
		/// Duplicates are not checked, so an object subscribed twice is called twice per send.
		/// Unsubscribe removes one occurrence at a time.
		/// </summary>
		public void Subscribe(TSubscriber subscriber) { _subscribers.Add(subscriber); }
		public void Unsubscribe(TSubscriber subscriber) { _subscribers.Remove(subscriber); }

		protected void SendToSubscribers(Action<TSubscriber> handle)
		{
			// Sending walks a copy of the list, so a handler may subscribe or unsubscribe without
			// breaking the loop. Such a change takes effect from the next send, and a subscriber
			// removed during a send still gets the current one.
			foreach (TSubscriber subscriber in _subscribers.ToArray())
				handle(subscriber);
		}
	}

	public class MessageEnergyChanged : GameMessage<MessageEnergyChanged.ISubscriber>
	{
		public interface ISubscriber
		{
			void OnEnergyChanged(int amount);
		}

		public void Send(int amount) { SendToSubscribers(s => s.OnEnergyChanged(amount)); }
	}

	public class MessageEnergyRestoreTimeRemaining : GameMessage<MessageEnergyRestoreTimeRemaining.ISubscriber>
	{
		public interface ISubscriber
		{
			void OnEnergyRestoreTimeRemaining(int seconds);
		}

		public void Send(int seconds) { SendToSubscribers(s => s.OnEnergyRestoreTimeRemaining(seconds)); }
	}
}
