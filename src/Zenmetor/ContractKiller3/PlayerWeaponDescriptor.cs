/*
 * Wraps one weapon reference, looked up by id in the play reference data, together with a list of
 * upgrades applied to it. Most properties forward fixed settings straight from the reference. The
 * upgradable parameters, such as damage, fire rate, reload, clip size, crit, overheat and charge
 * values, are computed on every read as the reference's base value plus the matching upgrades
 * merged into one ref. The upgrade-screen members report names, parent links, power differences
 * and store or watchdog entries, and Buy hands the purchase to the play layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	public class PlayerWeaponDescriptor : IParameterInfoProvider, IUpgradableParameterInfoProvider
	{
		private PlayerWeaponRef _ref;
		/// <summary>
		/// The list passed to the constructor is kept by reference, so AddUpgrade and
		/// RemoveUpgrades also change the caller's list and every value read afterwards.
		/// </summary>
		private List<WeaponUpgradeRef> _upgrades;
		/// <summary>
		/// Built once, from the reference only and not from _upgrades; the hip and zoom accuracy
		/// sets both come from it.
		/// </summary>
		private AccuracyDataProvider _accuracyDataProvider;

		public 
		PlayerWeaponDescriptor (string id, List<WeaponUpgradeRef> upgrades)
		{
			_ref = Env.play.reference.Get<PlayerWeaponRef> (id);
			_upgrades = upgrades;
			_accuracyDataProvider = new AccuracyDataProvider (_ref);
		}

		public string
		Id {
			get {
				return _ref.id;
			}
		}

		public IUpgradableRef
		Ref {
			get {
				return _ref;
			}
		}

		public PlayerWeaponRef
		WeaponRef {
			get {
				return _ref;
			}
		}

		public float
		Tier {
			get {
				return _ref.stars;
			}
		}

		/// <summary>
		/// Fixed at 1 for every weapon; Tier instead comes from the reference's stars.
		/// </summary>
		public int
		UpgradeTier {
			get {
				return 1;
			}
		}

		public 
		BottomBoard.Category BottomBoardCategory {
			get {
				return BottomBoard.Category.None;
			}
		}

		public string
		GetLocalizedName ()
		{
			return Zenmetor.Localization.Strings.GetString (Ref.lid);
		}

		public string
		GetCategoryName ()
		{
			return Zenmetor.Localization.Strings.GetString (Env.play.GetWeaponTypeLid (_ref.Get_type ()));
		}

		public string
		GetUpgradeScreenName ()
		{
			return Zenmetor.Localization.Strings.GetString ("LID_UPGRADE_WEAPON");
		}

		public string
		GetPowerName ()
		{
			return Zenmetor.Localization.Strings.GetString ("LID_WEAPON_POWER");
		}

		public string
		GetTierName ()
		{
			return string.Empty;
		}

		public string
		GetUpgradeScreenTitle ()
		{
			return Zenmetor.Localization.Strings.GetString ("LID_UPGRADES_SCREEN_TITLE");
		}

		public void
		Buy (UpgradeRef upgrade, StoreItemRef sItem, CountableItemType currency, long price, bool withConversion, Action finishBuyProcedure)
		{
			// The as cast yields null when the upgrade is not a WeaponUpgradeRef, and that null is
			// passed on to both the purchase call and the message.
			WeaponUpgradeRef weaponUpgradeRef = upgrade as WeaponUpgradeRef;

			Env.play.BuyWeaponUpgrade (_ref, weaponUpgradeRef, sItem, currency, price, withConversion, finishBuyProcedure);

			// The bought message is sent right after the purchase call, and only when the store
			// item has no positive timer or the currency is hc.
			if (sItem.Get_timer () <= 0 || currency == CountableItemType.hc)
				GameMessenger.Get<MessageWeaponUpgradeBought> ().Send (_ref, weaponUpgradeRef);
		}

		public string
		GetUpgradeIconPath ()
		{
			return icon_upgrades;
		}

		public void
		ModifyUpgradeIcon (GameObject go)
		{
			UIUtil.ModifyPlayerWeaponStoreIcon (_ref, go, go, null, true, 1.5f);
		}

		public string
		GetUpgradeParameterShortName (UpgradeType parameter_type)
		{
			// Example: weapon_parameter_clip_size becomes clip_size.
			return parameter_type.ToString ().Replace ("weapon_parameter_", string.Empty);
		}

		public bool
		IsBottomBoardSection ()
		{
			return false;
		}

		public UpgradeRef
		GetParent (UpgradeRef upgradeRef)
		{
			return InventoryUtils.GetWeaponUpgradeParent(upgradeRef as WeaponUpgradeRef);
		}

		/// <summary>
		/// Reports what an upgrade adds over its parent: a power of 120 with a parent at 100 gives
		/// 20; without a parent, the full power is returned.
		/// </summary>
		public long
		GetAdditionalUpgradePower (UpgradeRef upgrade)
		{
			long power = GetUpgradePower (upgrade);
			UpgradeRef parentUpgrade = GetParent (upgrade);
			if (parentUpgrade != null)
				power -= GetUpgradePower (parentUpgrade);
			return power;
		}

		public StoreItemRef
		GetStoreItemForUpgrade (UpgradeRef upgradeRef)
		{
			return Env.play.rules.GetStoreItemForWeaponUpgrade (_ref, upgradeRef as WeaponUpgradeRef);
		}


		public Game.Server.WatchdogItem
		GetWatchdogItem (string upgradeId)
		{
			UpgradeRef upgradeRef = Env.play.reference.Get<WeaponUpgradeRef> (upgradeId);
			return GetWatchdogItem (null, upgradeRef);
		}

		public Game.Server.WatchdogItem
		GetWatchdogItem (StoreItemRef sItem, UpgradeRef upgradeRef)
		{
			return Env.watchdog.GetItem (GetWatchdogItemId(sItem, upgradeRef));
		}

		public string
		GetWatchdogItemId (StoreItemRef sItem, UpgradeRef upgradeRef)
		{
			return Env.play.rules.GetWatchdogItemIdForWeaponUpgrade (_ref, upgradeRef);
		}

		public List<UpgradeRef>
		GetRefs ()
		{
			// Lists the reference's upgrade definitions, not the upgrades applied in _upgrades.
			return _ref.upgrades.Cast<UpgradeRef> ().ToList ();
		}

		public UpgradeRequirementsRef
		GetUpgradeRequirementsForCurrentTier ()
		{
			// Requirements are taken from the reference's first upgrade, whatever upgrades have
			// been applied.
			return _ref.upgrades [0].GetUpgradeRequirements ();
		}

		/// <summary>
		/// Example: a base damage_value of 10 and merged damage upgrades worth 5 read as 15.
		/// Nothing is cached, so each call merges the current list again.
		/// </summary>
		public double
		GetValue (UpgradeType parameter_type)
		{
			return GetValueForWeapon (parameter_type, _ref, GetUpgrades (parameter_type));
		}

		public string
		GetLocalizedName (UpgradeType parameter_type)
		{
			// The parameter's display ref is looked up by the enum's name, such as
			// weapon_parameter_damage.
			return Zenmetor.Localization.Strings.GetString (Env.play.reference.Get<WeaponParameterRef> (parameter_type.ToString ()).lid);
		}

		public string
		GetTitleLocalizedName (UpgradeType parameter_type)
		{
			return GetLocalizedName (parameter_type);
		}

		public bool
		IsInfinityParameter (UpgradeType parameter_type)
		{
			// A clip size of 0 after upgrades is reported as an unlimited parameter.
			return parameter_type == UpgradeType.weapon_parameter_clip_size && GetValue (parameter_type) == 0;
		}

		/// <summary>
		/// Returns a new merged ref on every call, so changing it does not touch the stored
		/// upgrades.
		/// </summary>
		public WeaponUpgradeRef
		GetUpgrades (UpgradeType parameter_type)
		{
			return MergeUpgrades (_upgrades, parameter_type);
		}

		public void
		AddUpgrade (WeaponUpgradeRef upRef)
		{
			_upgrades.Add (upRef);
		}

		public int
		GetUpgradesCount ()
		{
			return _upgrades.Count;
		}

		public int
		GetUpgradesCount (UpgradeType parameter_type)
		{
			// Counts every upgrade whose parameter_id equals the given type, so duplicates each
			// count.
			return _upgrades.Where (u => u.parameter_id == parameter_type).Count ();
		}

		public void
		RemoveUpgrades ()
		{
			_upgrades.Clear ();
		}

		/// <summary>
		/// The upgrade's value is added only when its parameter_id equals the requested type;
		/// otherwise the initial value passes through unchanged.
		/// </summary>
		public static double
		GetValueFromInitial (UpgradeType parameter_type, double initialValue, WeaponUpgradeRef upgradeRef)
		{
			double value = initialValue;
			if (upgradeRef.parameter_id == parameter_type) {
				value += upgradeRef.parameter_value;
			}
			return value;
		}

		public static double
		GetMaxValueForType (UpgradeType parameter_type, WeaponType type)
		{
			// Starts at 0, so the result is 0 when no weapon matches or every weapon's value is
			// negative.
			double value = 0.0f;
			// Only weapons of the given type that the store reports as available are compared.
			List<PlayerWeaponRef> weapons = Env.play.reference.GetAll<PlayerWeaponRef> ().FindAll (w => w.Get_type ().Equals (type)).FindAll (wep => Env.store.IsItemAvailable (wep));
			foreach (var weapon in weapons) {
				double tmp = GetMaxValueForWeapon (parameter_type, weapon);
				if (tmp > value) {
					value = tmp;
				}
			}
			return value;
		}

		public static double
		GetMaxValueForWeapon (UpgradeType parameter_type, PlayerWeaponRef weapon)
		{
			// Uses the weapon's own summed upgrade for this parameter instead of an applied
			// upgrade list.
			WeaponUpgradeRef sum = weapon.GetSumUpgradeForParameterId (parameter_type);
			return GetValueForWeapon (parameter_type, weapon, sum);
		}

        /// <summary>
        /// Parameter types not listed in the switch give a base value of 0.
        /// </summary>
        private
        static float GetInitialValue(PlayerWeaponRef playerWeaponRef, UpgradeType parameter_type)
        {
			float initialValue = 0.0f;
            switch (parameter_type) {
                case UpgradeType.weapon_parameter_damage:
                    initialValue = playerWeaponRef.damage_value;
                    break;
                case UpgradeType.weapon_parameter_fire_rate:
                    initialValue = playerWeaponRef.Get_fire_rate ();
                    break;
                case UpgradeType.weapon_parameter_reload_time:
                    initialValue = playerWeaponRef.Get_reload_time ();
                    break;
                case UpgradeType.weapon_parameter_clip_size:
                    initialValue = playerWeaponRef.Get_clip_size ();
                    break;
                case UpgradeType.weapon_parameter_crit_chance:
                    initialValue = playerWeaponRef.Get_crit_chance ();
                    break;
                case UpgradeType.weapon_parameter_crit_damage:
					initialValue = playerWeaponRef.Get_crit_damage_multiplier();
                    break;
                case UpgradeType.weapon_parameter_overheat_time:
                    initialValue = playerWeaponRef.Get_overheat_time ();
                    break;
                case UpgradeType.weapon_parameter_damage_per_charge:
                    initialValue = playerWeaponRef.damage_per_charge;
                    break;
                case UpgradeType.weapon_parameter_charges_per_second:
                    initialValue = playerWeaponRef.Get_charges_per_second ();
                    break;
                case UpgradeType.weapon_parameter_max_charges:
                    initialValue = playerWeaponRef.Get_max_charges ();
                    break;
            }
            return initialValue;
        }

		private static double
		GetValueForWeapon (UpgradeType parameter_type, PlayerWeaponRef playerWeaponRef, WeaponUpgradeRef upgradeRef)
		{
            double initialValue = GetInitialValue(playerWeaponRef, parameter_type);
            return GetValueFromInitial (parameter_type, initialValue, upgradeRef);
		}

		private static WeaponUpgradeRef
		MergeUpgrades (List<WeaponUpgradeRef> upgrades, UpgradeType parameter_type)
		{
			// A fresh ref tagged with the requested type receives every stored upgrade through
			// Add, whatever parameter each one targets.
			WeaponUpgradeRef sum = new WeaponUpgradeRef ();
			sum.parameter_id = parameter_type;
			// Set to -1 when at least one upgrade is merged and to 0 for an empty list.
			sum.parent_levels_count = upgrades.Count > 0 ? -1 : 0;

			foreach (WeaponUpgradeRef upgrade in upgrades) {
				sum.Add (upgrade);
			}

			return sum;
		}

		private double
		GetInitialValue (UpgradeType parameter_type)
		{
            return GetInitialValue(_ref, parameter_type);
		}

		private long
		GetUpgradePower (UpgradeRef upgradeRef)
		{
			// An upgrade owned by this weapon uses its own power; any other upgrade is priced from
			// this weapon's upgradePowerByLevel at the upgrade's level.
			return upgradeRef.upgradable_item_id == Id ? upgradeRef.power : _ref.upgradePowerByLevel [upgradeRef.level];
		}

		public string id
		{
			get
			{
				return _ref.id;
			}
		}
		public string lid
		{
			get
			{
				return _ref.lid;
			}
		}
		public string prefab_third_view
		{
			get
			{
				return _ref.prefab_third_view;
			}
		}
		public string prefab_silencer
		{
			get
			{
				return _ref.Get_prefab_silencer();
			}
		}
		public string prefab_slider
		{
			get
			{
				return _ref.Get_prefab_slider();
			}
		}
		public string icon_upgrades
		{
			get
			{
				return _ref.icon_upgrades;
			}
		}
		public string icon_hud
		{
			get
			{
				return _ref.icon_hud;
			}
		}
		public string hud_scope
		{
			get
			{
				return _ref.hud_scope;
			}
		}
		public string shoot_sound_id
		{
			get
			{
				return _ref.Get_shoot_sound_id();
			}
		}

        /// <summary>
        /// Returns the same constant text for every weapon; the reference is not read.
        /// </summary>
        public string silenced_shoot_sound_id { get {
            return "some empty string.added to avoid exception in PlayerWeaponwhen reverting 'silecencer removed' commits to keepbundles unchanged in 1.0.1 -> 1.1.0";
        } }

		public string reload_sound_id
		{
			get
			{
				return _ref.Get_reload_sound_id();
			}
		}
		public WeaponType type
		{
			get
			{
				return _ref.Get_type();
			}
		}
		public FireType fire_type
		{
			get
			{
				return _ref.Get_fire_type();
			}
		}
		public bool is_stun
		{
			get
			{
				return _ref.is_stun;
			}
		}
		public int bullets_per_shot
		{
			get
			{
				return _ref.Get_bullets_per_shot();
			}
		}
		public float damage_delta
		{
			get
			{
				return _ref.Get_damage_delta();
			}
		}
		public float zooming_fov
		{
			get
			{
				return _ref.Get_zooming_fov();
			}
		}
		public float zooming_fov_max
		{
			get
			{
				return _ref.Get_zooming_fov_max();
			}
		}
		public float fake_zooming_fov_min_multiplier
		{
			get
			{
				return _ref.Get_fake_zooming_fov_min_multiplier();
			}
		}
		public float fake_zooming_fov_max_multiplier
		{
			get
			{
				return _ref.Get_fake_zooming_fov_max_multiplier();
			}
		}
		public float bullet_speed
		{
			get
			{
				return _ref.Get_bullet_speed();
			}
		}
		public float timeBeforeReloadOnScope
		{
			get
			{
				return _ref.Get_timeBeforeReloadOnScope();
			}
		}
		/// <summary>
		/// Unlike the neighbouring settings, overheat_time goes through GetValue and so includes
		/// applied upgrades.
		/// </summary>
		public float overheat_time
		{
			get
			{
				return (float)GetValue(UpgradeType.weapon_parameter_overheat_time);
			}
		}
		public float cooling_time
		{
			get
			{
				return _ref.Get_cooling_time();
			}
		}
		public float rotate_speed_in_shooting
		{
			get
			{
				return _ref.Get_rotate_speed_in_shooting();
			}
		}
		public float delay_before_start_shooting
		{
			get
			{
				return _ref.Get_delay_before_start_shooting();
			}
		}
		public float delay_after_stop_shooting
		{
			get
			{
				return _ref.Get_delay_after_stop_shooting();
			}
		}
		public string explosion_sound_id
		{
			get
			{
				return _ref.Get_explosion_sound_id();
			}
		}
		public float explosion_radius
		{
			get
			{
				return _ref.Get_explosion_radius();
			}
		}
		public string throwing_object_path
		{
			get
			{
				return _ref.Get_throwing_object_path();
			}
		}
		public float throwing_object_lifetime
		{
			get
			{
				return _ref.Get_throwing_object_lifetime();
			}
		}
		public float throw_strength
		{
			get
			{
				return _ref.Get_throw_strength();
			}
		}
		public float crit_cooldown
		{
			get
			{
				return _ref.Get_crit_cooldown();
			}
		}
		public float headshot_damage_multiplier
		{
			get
			{
				return _ref.Get_headshot_damage_multiplier();
			}
		}
		public float crosshair_wander
		{
			get
			{
				return _ref.Get_crosshair_wander();
			}
		}
		public bool have_scope
		{
			get
			{
				return _ref.Get_have_scope();
			}
		}
		public CountableItemType consumableType
		{
			get
			{
				return _ref.Get_consumableType();
			}
		}
		public float damage_multiplier_uncharged
		{
			get
			{
				return _ref.Get_damage_multiplier_uncharged();
			}
		}
		public float damage_multiplier_per_charge
		{
			get
			{
				return _ref.Get_damage_multiplier_per_charge();
			}
		}
		public int bullets_in_burst
		{
			get
			{
				return _ref.Get_bullets_in_burst();
			}
		}
		public bool silenced
		{
			get
			{
				return _ref.silenced;
			}
		}
		public float human_multiplier
		{
			get
			{
				return _ref.human_multiplier;
			}
		}
		public float turrets_multiplier
		{
			get
			{
				return _ref.turrets_multiplier;
			}
		}
		public float explosives_multiplier
		{
			get
			{
				return _ref.explosives_multiplier;
			}
		}

		/// <summary>
		/// These parameters go through GetValue, so they reflect upgrades added or removed since
		/// the last read.
		/// </summary>
		public float fire_rate
		{
			get
			{
				return (float)GetValue (UpgradeType.weapon_parameter_fire_rate);
			}
		}
		public float damage_value
		{
			get
			{
				return (float)GetValue (UpgradeType.weapon_parameter_damage);
			}
		}
		public float reload_time
		{
			get
			{
				return (float)GetValue (UpgradeType.weapon_parameter_reload_time);
			}
		}
		public float crit_chance
		{
			get
			{
				return (float)GetValue (UpgradeType.weapon_parameter_crit_chance);
			}
		}
		public float crit_damage_multiplier
		{
			get
			{
				return (float)GetValue (UpgradeType.weapon_parameter_crit_damage);
			}
		}
		public float damage_per_charge
		{
			get
			{
				return (float)GetValue (UpgradeType.weapon_parameter_damage_per_charge);
			}
		}
		public float charges_per_second
		{
			get
			{
				return (float)GetValue (UpgradeType.weapon_parameter_charges_per_second);
			}
		}
		public float chargingRadius
		{
			get
			{
				return _ref.Get_chargingRadius();
			}
		}
		/// <summary>
		/// The double sum is cast to int, which truncates, so 12.9 becomes 12; max_charges below
		/// works the same way.
		/// </summary>
		public int clip_size
		{
			get
			{
				return (int)GetValue (UpgradeType.weapon_parameter_clip_size);
			}
		}
		public int max_charges
		{
			get
			{
				return (int)GetValue (UpgradeType.weapon_parameter_max_charges);
			}
		}

		public AccuracyDataSet accuracy_data_set_hip
		{
			get
			{
				return _accuracyDataProvider.hip;
			}
		}

		public AccuracyDataSet accuracy_data_set_zoom
		{
			get
			{
				return _accuracyDataProvider.zoom;
			}
		}
	};
}
