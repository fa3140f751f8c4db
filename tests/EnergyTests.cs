/*
 * Checks that energy bars come back over time, with every time taken from DateTime.UtcNow. Each
 * test gives the player some bars and a last waste-or-restore time in the past; the expected
 * values fit one bar per ten minutes up to five bars, with the stored time moved forward only by
 * the whole intervals actually restored.
 */
using System;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Message;
using Zenmetor.ContractKiller3.Model;

public class EnergyTests : GameTest, MessageEnergyRestoreTimeRemaining.ISubscriber
{
	private int _secondsRemaining = -1;

	void MessageEnergyRestoreTimeRemaining.ISubscriber.OnEnergyRestoreTimeRemaining(int seconds)
	{
		_secondsRemaining = seconds;
	}

	[Fact]
	public void TheRunningServiceGivesBarsBack()
	{
		PlayerData player = Env.play.rules.gameState.PlayerData;
		DateTime last = DateTime.UtcNow.AddMinutes(-25);
		player.EnergyBars = 2;
		player.LastEnergyWaistOrRestore = last;
		GameMessenger.Get<MessageEnergyRestoreTimeRemaining>().Subscribe(this);

		Host.Step(0.02f);
		// 25 minutes at ten per bar restore two bars, 2 to 4, and move the time forward 20
		// minutes, leaving 5 minutes, about 300 seconds, until the next bar.
		Assert.Equal(4, player.EnergyBars);
		Assert.Equal(last.AddMinutes(20), player.LastEnergyWaistOrRestore);
		Host.Step(0.02f);
		GameMessenger.Get<MessageEnergyRestoreTimeRemaining>().Unsubscribe(this);
		// The range allows for a couple of seconds passing while the test runs.
		Assert.InRange(_secondsRemaining, 298, 300);
	}

	[Fact]
	public void RestoringStopsAtTheMaximum()
	{
		PlayerData player = Env.play.rules.gameState.PlayerData;
		DateTime now = DateTime.UtcNow;
		player.EnergyBars = 3;
		player.LastEnergyWaistOrRestore = now.AddHours(-2);

		// Two hours would restore twelve bars, but from 3 only two fit under the maximum of 5, so
		// the time moves just 20 minutes and a second call changes nothing more.
		Assert.Equal(5, Env.play.rules.GetEnergyParamsByTime(now));
		Assert.Equal(now.AddHours(-2).AddMinutes(20), player.LastEnergyWaistOrRestore);
		Assert.Equal(5, Env.play.rules.GetEnergyParamsByTime(now));
	}
}
