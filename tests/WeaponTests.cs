/*
 * Checks a rifle's PlayerWeaponDescriptor built on the player's upgrade list for weapon_rifle, to
 * which the constructor adds upg_rifle_1 from Env.play.reference. The expected stats, names and
 * powers are those of the reference data for these ids. To record bought upgrades, the class
 * subscribes itself to MessageWeaponUpgradeBought only around the purchases in
 * BuyingTakesThePriceAndGivesTheUpgradeOrItsTimer.
 */
using System.Collections.Generic;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

public class WeaponTests : GameTest, MessageWeaponUpgradeBought.ISubscriber
{
	private readonly List<WeaponUpgradeRef> _bought = new List<WeaponUpgradeRef>();
		private readonly PlayerWeaponDescriptor _rifle;

	public WeaponTests()
	{
		List<WeaponUpgradeRef> upgrades = Env.play.rules.gameState.PlayerData.GetWeaponUpgrades("weapon_rifle");
		upgrades.Add(Upgrade("upg_rifle_1"));
		_rifle = new PlayerWeaponDescriptor("weapon_rifle", upgrades);
	}

	void MessageWeaponUpgradeBought.ISubscriber.OnWeaponUpgradeBought(PlayerWeaponRef weapon, WeaponUpgradeRef upgrade)
	{
		_bought.Add(upgrade);
	}

	private static WeaponUpgradeRef Upgrade(string id)
	{
		return Env.play.reference.Get<WeaponUpgradeRef>(id);
	}

	[Fact]
	public void StatsAddTheBoughtUpgradesOfTheirParameter()
	{
		// Damage 25 with upg_rifle_1 and 20 after RemoveUpgrades means that upgrade adds 5 to the
		// base damage.
		Assert.Equal(25, _rifle.damage_value);
		Assert.Equal(8, _rifle.fire_rate);
		Assert.Equal(30, _rifle.clip_size);
		Assert.Equal("Assault rifle", _rifle.GetLocalizedName());
		Assert.Equal("Rifles", _rifle.GetCategoryName());
		Assert.False(_rifle.IsInfinityParameter(UpgradeType.weapon_parameter_clip_size));
		// The flamer's clip size counts as infinite even with no upgrades; the maximum damage
		// depends on the weapon type, 30 for rifles and 0 for heavy weapons.
		Assert.True(new PlayerWeaponDescriptor("weapon_flamer", new List<WeaponUpgradeRef>()).IsInfinityParameter(UpgradeType.weapon_parameter_clip_size));
		Assert.Equal(30, PlayerWeaponDescriptor.GetMaxValueForType(UpgradeType.weapon_parameter_damage, WeaponType.rifle));
		Assert.Equal(0, PlayerWeaponDescriptor.GetMaxValueForType(UpgradeType.weapon_parameter_damage, WeaponType.heavy));

		_rifle.RemoveUpgrades();
		Assert.Equal(20, _rifle.damage_value);
	}

	[Fact]
	public void BuyingTakesThePriceAndGivesTheUpgradeOrItsTimer()
	{
		PlayerData player = Env.play.rules.gameState.PlayerData;
		player.Balances[CountableItemType.sc] = 100;
		GameMessenger.Get<MessageWeaponUpgradeBought>().Subscribe(this);
		int finished = 0;

		WeaponUpgradeRef instant = Upgrade("upg_rifle_2");
		// Price 60 from 100 sc leaves 40, and this instant upgrade raises damage from 25 to 30 at
		// once.
		_rifle.Buy(instant, _rifle.GetStoreItemForUpgrade(instant), CountableItemType.sc, 60, false, () => finished++);
		Assert.Equal(30, _rifle.damage_value);
		Assert.Equal(40, player.Balances[CountableItemType.sc]);

		WeaponUpgradeRef timed = Upgrade("upg_rifle_3");
		// This upgrade goes on a timer instead: fire rate stays 8 and a watchdog item tracks it,
		// 30 more sc leaving 10, and no bought message is sent for it.
		_rifle.Buy(timed, _rifle.GetStoreItemForUpgrade(timed), CountableItemType.sc, 30, false, () => finished++);
		Assert.Equal(8, _rifle.fire_rate);
		Assert.NotNull(_rifle.GetWatchdogItem("upg_rifle_3"));
		Assert.Equal(10, player.Balances[CountableItemType.sc]);
		Assert.Equal(new[] { instant }, _bought);

		// The hc balance can't cover 30, so the bank dialog opens, nothing changes, and this
		// callback is not called, leaving the count at 2.
		_rifle.Buy(timed, _rifle.GetStoreItemForUpgrade(timed), CountableItemType.hc, 30, false, () => finished++);
		GameMessenger.Get<MessageWeaponUpgradeBought>().Unsubscribe(this);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BankDialog>());
		Assert.Equal(8, _rifle.fire_rate);
		Assert.Equal(2, finished);
	}

	[Fact]
	public void AnUpgradeAddsThePowerOverItsParent()
	{
		// upg_rifle_1 and upg_sniper_1 are expected to add 120 each, and upg_rifle_2 only 30.
		Assert.Equal(120, _rifle.GetAdditionalUpgradePower(Upgrade("upg_rifle_1")));
		Assert.Equal(30, _rifle.GetAdditionalUpgradePower(Upgrade("upg_rifle_2")));
		Assert.Equal(120, _rifle.GetAdditionalUpgradePower(Upgrade("upg_sniper_1")));
	}
}
