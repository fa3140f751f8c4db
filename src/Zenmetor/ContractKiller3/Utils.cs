using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	public static class Utils
	{
		/// <summary>
		/// Seconds between shots for a fire rate in shots a second.
		/// </summary>
		public static float GetShotInterval(float fireRate)
		{
			return 1f / fireRate;
		}
	}

	public static class UIUtil
	{
		public static void ModifyPlayerWeaponStoreIcon(PlayerWeaponRef weapon, GameObject icon, GameObject frame, GameObject label, bool showStars, float scale)
		{
			icon.name = weapon.icon_upgrades;
			icon.transform.localScale = Vector3.one * scale;
		}
	}

	public static class InventoryUtils
	{
		/// <summary>
		/// The level before this one in its weapon's upgrade chain, or null for the first.
		/// </summary>
		public static WeaponUpgradeRef GetWeaponUpgradeParent(WeaponUpgradeRef upgrade)
		{
			return Env.play.reference.GetAll<WeaponUpgradeRef>().Find(u => u.upgradable_item_id == upgrade.upgradable_item_id && u.level == upgrade.level - 1);
		}
	}

	public class Store
	{
		/// <summary>
		/// A store item sells the weapon, in a category the store shows, and it isn't hidden.
		/// </summary>
		public bool IsItemAvailable(PlayerWeaponRef weapon)
		{
			return Env.play.reference.GetAll<StoreItemRef>().Exists(s =>
			{
				CategoryRef category = Env.play.GetItemCategory(s);
				return s.item_id == weapon.id && !Env.play.IsHiddenInStore(s) && category != null && category.in_store;
			});
		}
	}

	/// <summary>
	/// The timed purchases under way.
	/// </summary>
	public class Watchdog
	{
		private readonly Dictionary<string, WatchdogItem> _items = new Dictionary<string, WatchdogItem>();

		public void Add(WatchdogItem item)
		{
			_items[item.id] = item;
		}

		public WatchdogItem GetItem(string id)
		{
			WatchdogItem item;
			return _items.TryGetValue(id, out item) ? item : null;
		}
	}

	public static class BottomBoard
	{
		public enum Category
		{
			None
		}
	}

	public interface IParameterInfoProvider
	{
	}

	public interface IUpgradableParameterInfoProvider
	{
	}

	public class AccuracyDataSet
	{
	}

	public class AccuracyDataProvider
	{
		public readonly AccuracyDataSet hip;
		public readonly AccuracyDataSet zoom;

		public AccuracyDataProvider(PlayerWeaponRef weapon)
		{
			hip = weapon.accuracy_hip;
			zoom = weapon.accuracy_zoom;
		}
	}
}
