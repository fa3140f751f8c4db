/*
 * These are the plain data shapes exchanged for endless missions: the parameters and responses of
 * start, checkpoint and finish. Reward is a currency and an amount. EndlessModeRules adds each
 * amount to the player's balance. A WatchdogItem records a timed purchase: Play builds its id as
 * weapon id "/" upgrade id, and its finish time as server time plus the store item's timer.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Reward
	{
		public CountableItemType currency;
		public long amount;
	}

	public class WatchdogItem
	{
		public string id;
		public DateTime finishTime;
	}

	public class StartEndlessMissionCmdParams
	{
		public string missionID;
		public string ticketID;
	}

	public class StartEndlessMissionCmdResponse
	{
		public List<Reward> rewards;
		public DateTime serverTime;
		public int endlessModeRewardIndex;
	}

	public class CheckPointEndlessMissionCmdParams
	{
		public int additionalScore;
		public int currentFloor;
		public float armorSufferedDamage;
		public List<MissionResult.Consumable> usedConsumables;
	}

	public class CheckPointEndlessMissionCmdResponse
	{
		public enum Status
		{
			OK,
			INVALID_SCORE
		}

		public Status status;
		public List<Reward> rewards;
		public DateTime serverTime;
		public int endlessModeRewardIndex;
	}

	public class FinishEndlessMissionCmdParams
	{
		public int additionalScore;
		public int currentFloor;
		public MissionResult result;
	}

	public class FinishEndlessMissionCmdResponse
	{
		public List<Reward> rewards;
		public DateTime serverTime;
	}
}
