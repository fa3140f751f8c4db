/*
 * Play pairs the reference data with PlayRules, which holds the one GameState that every rule
 * reads and changes. Env.Awake builds it as Env.play. Play handles store and purchase steps.
 * PlayRules restores energy over time and names watchdog entries, and it hands out a single
 * EndlessModeRules, which changes the same GameState as missions start, reach checkpoints and
 * finish. PlayerData keeps the balances in both currencies, plus the upgrades bought for each
 * weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3.Model
{
	public class Play
	{
		public readonly IReference reference;
		public readonly PlayRules rules;

		public Play(IReference reference, GameState gameState)
		{
			this.reference = reference;
			rules = new PlayRules(reference, gameState);
		}

		public CategoryRef GetItemCategory(StoreItemRef storeItem)
		{
			return reference.Find<CategoryRef>(storeItem.category_id);
		}

		/// <summary>
		/// A DLC item stays out of the store until the DLC request has brought it.
		/// </summary>
		public bool IsHiddenInStore(StoreItemRef storeItem)
		{
			return storeItem.dlc;
		}

		public void CheckConnectionAndInvoke(Action action)
		{
			// When offline, the action is neither run nor kept for later; only a dialog with a
			// do-nothing OK button is shown.
			if (Application.internetReachability != NetworkReachability.NotReachable)
				action();
			else
				StandardDialog.CreateWithButton(Localization.Strings.GetString("LID_NO_CONNECTION_TITLE"), Localization.Strings.GetString("LID_NO_CONNECTION"), () => { }, "OK");
		}

		public string GetWeaponTypeLid(WeaponType type)
		{
			// For example, WeaponType.sniper gives "LID_WEAPON_TYPE_SNIPER".
			return "LID_WEAPON_TYPE_" + type.ToString().ToUpperInvariant();
		}

		/// <summary>
		/// Short of the price, the bank opens and nothing is bought. A timed item paid in sc waits
		/// in the watchdog; any other upgrade is the player's at once.
		/// </summary>
		public void BuyWeaponUpgrade(PlayerWeaponRef weapon, WeaponUpgradeRef upgrade, StoreItemRef storeItem, CountableItemType currency, long price, bool withConversion, Action finish)
		{
			PlayerData player = rules.gameState.PlayerData;
			// A balance equal to the price is enough. With 100 and a price of 150, only the bank
			// opens, and finish is not called. With 200, the balance drops to 50.
			if (player.Balances[currency] < price)
			{
				BankDialog.Create();
				return;
			}
			player.Balances[currency] -= price;
			// A timed item paid in hc, or any untimed item, skips the watchdog and goes straight
			// into the player's list of upgrades. Both currencies are charged before this point
			// either way.
			if (storeItem.Get_timer() > 0 && currency == CountableItemType.sc)
				Env.watchdog.Add(new WatchdogItem { id = rules.GetWatchdogItemIdForWeaponUpgrade(weapon, upgrade), finishTime = Env.serverTime.UtcNow.AddSeconds(storeItem.Get_timer()) });
			else
				player.GetWeaponUpgrades(weapon.id).Add(upgrade);
			finish();
		}
	}

	public class PlayRules
	{
		public readonly IReference reference;
		public readonly GameState gameState;
		private readonly EndlessModeRules _endlessModeRules;

		public PlayRules(IReference reference, GameState gameState)
		{
			this.reference = reference;
			this.gameState = gameState;
			_endlessModeRules = new EndlessModeRules(this);
		}

		public EndlessModeRules GetEndlessModeRules()
		{
			return _endlessModeRules;
		}

		public void SetArmorSufferedDamageAfterMission(float armorSufferedDamage)
		{
			gameState.PlayerData.ArmorSufferedDamage = armorSufferedDamage;
		}

		/// <summary>
		/// Gives back one bar for each whole restore interval since the last spend or restore, up to
		/// the maximum, and moves that time on by the intervals used. Returns the bars.
		/// </summary>
		public int GetEnergyParamsByTime(DateTime now)
		{
			PlayerData player = gameState.PlayerData;
			TimeSpan interval = TimeSpan.FromSeconds(reference.GetInt("energy_restore_time"));
			// Whole intervals only, by integer division of ticks. With a restore time of 600
			// seconds and 25 minutes since the last spend or restore, the result is 2.
			long intervals = (now - player.LastEnergyWaistOrRestore).Ticks / interval.Ticks;
			// This is capped by the bars missing below the maximum, and never below 0, which also
			// covers a time in the future or bars above the maximum. With a maximum of 5 and 4
			// bars, min(2, 1) gives 1. A restore time of 0 would divide by zero.
			int restored = (int)Math.Max(0, Math.Min(intervals, reference.GetInt("energy_max_bars") - player.EnergyBars));
			player.EnergyBars += restored;
			// The time moves on only by the intervals used. In the example it moves 10 minutes, so
			// the 15 minutes beyond that still count toward the next bar.
			player.LastEnergyWaistOrRestore += TimeSpan.FromTicks(interval.Ticks * restored);
			return player.EnergyBars;
		}

		public StoreItemRef GetStoreItemForWeaponUpgrade(PlayerWeaponRef weapon, WeaponUpgradeRef upgrade)
		{
			// This returns the first store item whose item_id equals the upgrade's id. The weapon
			// argument is not looked at, and the result is null when nothing matches.
			return reference.GetAll<StoreItemRef>().Find(s => s.item_id == upgrade.id);
		}

		public string GetWatchdogItemIdForWeaponUpgrade(PlayerWeaponRef weapon, UpgradeRef upgrade)
		{
			// For example, weapon "w1" and upgrade "u3" give "w1/u3". The same id is the
			// Watchdog's key, so a second timed purchase of the pair replaces the first.
			return weapon.id + "/" + upgrade.id;
		}
	}

	public class EndlessModeRules
	{
		private readonly PlayRules _playRules;

		public EndlessModeRules(PlayRules playRules)
		{
			_playRules = playRules;
		}

		public void StartMission(string missionID, string ticketID, List<Reward> rewards, DateTime serverTime, int rewardIndex)
		{
			GameState gameState = _playRules.gameState;
			gameState.endlessModeScoreFromLastCheckpoint = 0;
			gameState.endlessModeFloorFromLastCheckpoint = 0;
			// The ticket's price in hc is taken only when a ticket id is given. Checkpoint score
			// and floor are reset first, whether or not there is a ticket.
			if (!string.IsNullOrEmpty(ticketID))
				gameState.PlayerData.Balances[CountableItemType.hc] -= _playRules.reference.Get<TicketRef>(ticketID).price;
			GrantRewards(rewards);
		}

		public void CheckPoint(long score, int floor, List<Reward> rewards, DateTime serverTime, bool isCheckpoint, int rewardIndex = 0)
		{
			// Score adds up across checkpoints while the floor is replaced. Scores 100 and then 50
			// give 150; floors 3 and then 5 leave 5.
			_playRules.gameState.endlessModeScoreFromLastCheckpoint += score;
			_playRules.gameState.endlessModeFloorFromLastCheckpoint = floor;
			GrantRewards(rewards);
		}

		public void FinishMission()
		{
			GameState gameState = _playRules.gameState;
			// The floor reached only ever rises. Reached 7 with 5 at the last checkpoint stays 7.
			gameState.endlessModeFloorReached = Math.Max(gameState.endlessModeFloorReached, gameState.endlessModeFloorFromLastCheckpoint);
		}

		private void GrantRewards(List<Reward> rewards)
		{
			// Several rewards in the same currency simply add up.
			foreach (Reward reward in rewards)
				_playRules.gameState.PlayerData.Balances[reward.currency] += reward.amount;
		}
	}

	public class GameState
	{
		public readonly PlayerData PlayerData = new PlayerData();
		public long endlessModeScoreFromLastCheckpoint;
		public int endlessModeFloorFromLastCheckpoint;
		public int endlessModeFloorReached;
		public long endlessModeHiScore;
	}

	public class PlayerData
	{
		public int EnergyBars;
		public DateTime LastEnergyWaistOrRestore;
		public float ArmorSufferedDamage;
		/// <summary>
		/// Both currencies start at 0, so the indexer in BuyWeaponUpgrade and GrantRewards always
		/// finds a key.
		/// </summary>
		public readonly Dictionary<CountableItemType, long> Balances = new Dictionary<CountableItemType, long> { { CountableItemType.sc, 0 }, { CountableItemType.hc, 0 } };
		private readonly Dictionary<string, List<WeaponUpgradeRef>> _weaponUpgrades = new Dictionary<string, List<WeaponUpgradeRef>>();

		/// <summary>
		/// The upgrades bought for a weapon: the list its PlayerWeaponDescriptor is made with.
		/// </summary>
		public List<WeaponUpgradeRef> GetWeaponUpgrades(string weaponId)
		{
			List<WeaponUpgradeRef> upgrades;
			// The stored list itself is returned, so adding to it changes the player's data.
			if (!_weaponUpgrades.TryGetValue(weaponId, out upgrades))
				_weaponUpgrades[weaponId] = upgrades = new List<WeaponUpgradeRef>();
			return upgrades;
		}
	}

	public class MissionResult
	{
		public bool win;
		public float armorSufferedDamage;

		public class Consumable
		{
		}
	}
}
