/*
 * These are the row classes and enums that Reference fills from the JSON tables, one class per
 * table. Fields are named after the JSON keys. Store items point at other rows by id through
 * item_id and category_id. Upgrades point at their weapon through upgradable_item_id. The helpers
 * look rows up through Env.play.reference, so they work only once Env has built play.
 */
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public enum UpgradeType
	{
		weapon_parameter_damage,
		weapon_parameter_fire_rate,
		weapon_parameter_reload_time,
		weapon_parameter_clip_size,
		weapon_parameter_crit_chance,
		weapon_parameter_crit_damage,
		weapon_parameter_overheat_time,
		weapon_parameter_damage_per_charge,
		weapon_parameter_charges_per_second,
		weapon_parameter_max_charges
	}

	/// <summary>
	/// Play uppercases these names into localization ids, so rifle becomes LID_WEAPON_TYPE_RIFLE.
	/// </summary>
	public enum WeaponType
	{
		pistol,
		rifle,
		sniper,
		heavy
	}

	public enum FireType
	{
		Single,
		Automatic
	}

	/// <summary>
	/// These are the keys of PlayerData.Balances. A timed store item goes to the watchdog only when
	/// it is paid in sc.
	/// </summary>
	public enum CountableItemType
	{
		sc,
		hc
	}

	public enum ObjectiveResult
	{
		None,
		Completed,
		Failed
	}

	public interface IUpgradableRef
	{
		string lid { get; }
	}

	public class CategoryRef
	{
		public string id;
		/// <summary>
		/// Store.IsItemAvailable counts a store item only if its category exists and has this set.
		/// </summary>
		public bool in_store;
	}

	public class ChapterRef
	{
		public string id;
	}

	public class TicketRef
	{
		public string id;
		/// <summary>
		/// StartMission takes this from the hc balance when a mission starts with the ticket.
		/// </summary>
		public long price;
	}

	public class WeaponParameterRef
	{
		public string id;
		public string lid;
	}

	public class UpgradeRequirementsRef
	{
		public string id;
	}

	public class StoreItemRef
	{
		public string id;
		public string item_id;
		public string category_id;
		public long timer;
		/// <summary>
		/// Any item with this set is left out of StoreScreen lists and out of
		/// Store.IsItemAvailable.
		/// </summary>
		public bool dlc;

		/// <summary>
		/// This looks the id up in every table at once and returns whatever row has it, or null.
		/// </summary>
		public object item { get { return Env.play.reference.Find<object>(item_id); } }

		public long Get_timer() { return timer; }
	}

	public class UpgradeRef
	{
		public string id;
		/// <summary>
		/// This matches PlayerWeaponRef.id. Together with level, it lets InventoryUtils find an
		/// upgrade's parent: the same weapon's upgrade one level lower.
		/// </summary>
		public string upgradable_item_id;
		public long power;
		public int level;
	}

	public class WeaponUpgradeRef : UpgradeRef
	{
		public UpgradeType parameter_id;
		public double parameter_value;
		public int parent_levels_count;
		public string requirements_id;

		/// <summary>
		/// Adds the other upgrade's value and levels when it upgrades the same parameter.
		/// </summary>
		public void Add(WeaponUpgradeRef other)
		{
			// This changes the object it is called on, and skips an upgrade of another parameter.
			if (other.parameter_id != parameter_id)
				return;
			parameter_value += other.parameter_value;
			// Each added upgrade counts itself plus its own parents. Starting from a sum of 0 with
			// count 0, adding a damage upgrade of 0.1 with count 0 gives 0.1 and 1. Adding one of
			// 0.2 with count 1 then gives 0.3 and 3.
			parent_levels_count += other.parent_levels_count + 1;
		}

		public UpgradeRequirementsRef GetUpgradeRequirements()
		{
			// An unknown requirements_id is logged as an error and yields null.
			return Env.play.reference.Get<UpgradeRequirementsRef>(requirements_id);
		}
	}

	public class PlayerWeaponRef : IUpgradableRef
	{
		public string id;
		public string lid { get; set; }
		public int stars;
		public WeaponType type;
		public FireType fire_type;
		public CountableItemType consumableType;
		public bool is_stun, silenced, have_scope;
		public string prefab_third_view, prefab_silencer, prefab_slider, icon_upgrades, icon_hud, hud_scope;
		public string shoot_sound_id, reload_sound_id, explosion_sound_id, throwing_object_path;
		public int clip_size, max_charges, bullets_per_shot, bullets_in_burst;
		public float damage_value, fire_rate, reload_time, crit_chance, crit_damage_multiplier, overheat_time;
		public float damage_per_charge, charges_per_second, damage_delta, zooming_fov, zooming_fov_max;
		public float fake_zooming_fov_min_multiplier, fake_zooming_fov_max_multiplier, bullet_speed;
		public float timeBeforeReloadOnScope, cooling_time, rotate_speed_in_shooting, delay_before_start_shooting;
		public float delay_after_stop_shooting, explosion_radius, throwing_object_lifetime, throw_strength;
		public float crit_cooldown, headshot_damage_multiplier, crosshair_wander, damage_multiplier_uncharged;
		public float damage_multiplier_per_charge, chargingRadius, human_multiplier, turrets_multiplier, explosives_multiplier;
		public long[] upgradePowerByLevel;
		public AccuracyDataSet accuracy_hip, accuracy_zoom;

		/// <summary>
		/// This weapon's upgrade chain, in the order of the reference data.
		/// </summary>
		public List<WeaponUpgradeRef> upgrades
		{
			// Each read scans every upgrade row and builds a new list, so changing the list leaves
			// the reference data as it is.
			get { return Env.play.reference.GetAll<WeaponUpgradeRef>().FindAll(u => u.upgradable_item_id == id); }
		}

		public WeaponUpgradeRef GetSumUpgradeForParameterId(UpgradeType parameter_type)
		{
			// Adding into a fresh object leaves the shared reference rows unchanged. Every upgrade
			// in the weapon's chain in the reference data is summed, not only the ones the player
			// bought.
			WeaponUpgradeRef sum = new WeaponUpgradeRef { parameter_id = parameter_type };
			foreach (WeaponUpgradeRef upgrade in upgrades)
				sum.Add(upgrade);
			return sum;
		}

		public WeaponType Get_type() { return type; }
		public FireType Get_fire_type() { return fire_type; }
		public CountableItemType Get_consumableType() { return consumableType; }
		public bool Get_have_scope() { return have_scope; }
		public string Get_prefab_silencer() { return prefab_silencer; }
		public string Get_prefab_slider() { return prefab_slider; }
		public string Get_shoot_sound_id() { return shoot_sound_id; }
		public string Get_reload_sound_id() { return reload_sound_id; }
		public string Get_explosion_sound_id() { return explosion_sound_id; }
		public string Get_throwing_object_path() { return throwing_object_path; }
		public int Get_clip_size() { return clip_size; }
		public int Get_max_charges() { return max_charges; }
		public int Get_bullets_per_shot() { return bullets_per_shot; }
		public int Get_bullets_in_burst() { return bullets_in_burst; }
		public float Get_fire_rate() { return fire_rate; }
		public float Get_reload_time() { return reload_time; }
		public float Get_crit_chance() { return crit_chance; }
		public float Get_crit_damage_multiplier() { return crit_damage_multiplier; }
		public float Get_overheat_time() { return overheat_time; }
		public float Get_charges_per_second() { return charges_per_second; }
		public float Get_damage_delta() { return damage_delta; }
		public float Get_zooming_fov() { return zooming_fov; }
		public float Get_zooming_fov_max() { return zooming_fov_max; }
		public float Get_fake_zooming_fov_min_multiplier() { return fake_zooming_fov_min_multiplier; }
		public float Get_fake_zooming_fov_max_multiplier() { return fake_zooming_fov_max_multiplier; }
		public float Get_bullet_speed() { return bullet_speed; }
		public float Get_timeBeforeReloadOnScope() { return timeBeforeReloadOnScope; }
		public float Get_cooling_time() { return cooling_time; }
		public float Get_rotate_speed_in_shooting() { return rotate_speed_in_shooting; }
		public float Get_delay_before_start_shooting() { return delay_before_start_shooting; }
		public float Get_delay_after_stop_shooting() { return delay_after_stop_shooting; }
		public float Get_explosion_radius() { return explosion_radius; }
		public float Get_throwing_object_lifetime() { return throwing_object_lifetime; }
		public float Get_throw_strength() { return throw_strength; }
		public float Get_crit_cooldown() { return crit_cooldown; }
		public float Get_headshot_damage_multiplier() { return headshot_damage_multiplier; }
		public float Get_crosshair_wander() { return crosshair_wander; }
		public float Get_damage_multiplier_uncharged() { return damage_multiplier_uncharged; }
		public float Get_damage_multiplier_per_charge() { return damage_multiplier_per_charge; }
		public float Get_chargingRadius() { return chargingRadius; }
	}
}
