/*
 * Get creates one message object per type the first time that type is asked for, and returns the
 * same object from then on. All subscribing and sending for a type therefore goes through one
 * shared instance. The store is static, so Env.Restart does not clear it. The cast cannot fail,
 * because each entry is stored under its own type.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Message;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	/// <summary>
	/// Holds one message object per message type.
	/// </summary>
	public static class GameMessenger
	{
		private static readonly Dictionary<Type, object> _messages = new Dictionary<Type, object>();

		public static T Get<T>() where T : new()
		{
			object message;
			if (!_messages.TryGetValue(typeof(T), out message))
				_messages[typeof(T)] = message = new T();
			return (T)message;
		}
	}

	public class MessageGame : GameMessage<MessageGame.ISubscriber>
	{
		public enum Type
		{
			ResultDialogClosed,
			LevelFinished
		}

		public interface ISubscriber
		{
			void OnGameMessage(Type type);
		}

		public void Send(Type type) { SendToSubscribers(s => s.OnGameMessage(type)); }
	}

	public class MessageWeaponUpgradeBought : GameMessage<MessageWeaponUpgradeBought.ISubscriber>
	{
		public interface ISubscriber
		{
			void OnWeaponUpgradeBought(PlayerWeaponRef weapon, WeaponUpgradeRef upgrade);
		}

		public void Send(PlayerWeaponRef weapon, WeaponUpgradeRef upgrade) { SendToSubscribers(s => s.OnWeaponUpgradeBought(weapon, upgrade)); }
	}
}
