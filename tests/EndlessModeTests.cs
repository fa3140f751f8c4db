/*
 * Drives an endless mission through EndlessModeNetflow against the CGS class here, which calls
 * each callback inside the send, so every assertion can follow its call directly. The constructor
 * adds a GameplayController object, builds the netflow on the rules of the current Env.play and
 * sets the hc balance to 50. The class subscribes itself to MessageGame only when it needs to
 * record the messages of closing the final dialog. The tests cover a full start, checkpoint and
 * finish, a checkpoint scoring below the previous one, and a finish below the stored high score.
 */
using System.Collections.Generic;
using Services;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

public class EndlessModeTests : GameTest, MessageGame.ISubscriber
{
	private readonly List<MessageGame.Type> _messages = new List<MessageGame.Type>();
	private readonly EndlessModeNetflow _netflow;
	private readonly GameState _gameState;

	public EndlessModeTests()
	{
		new GameObject("Gameplay").AddComponent<GameplayController>();
		_netflow = new EndlessModeNetflow(Env.play.rules);
		_gameState = Env.play.rules.gameState;
		_gameState.PlayerData.Balances[CountableItemType.hc] = 50;
	}

	void MessageGame.ISubscriber.OnGameMessage(MessageGame.Type type)
	{
		_messages.Add(type);
	}

	private void Checkpoint(long score, int floor)
	{
		_netflow.Checkpoint(score, floor, 0.5f, new List<MissionResult.Consumable>(), false);
	}

	[Fact]
	public void AMissionStartsChecksPointsAndFinishes()
	{
		_netflow.StartMission("endless", "ticket_endless");
		Assert.True(Env.flags.Has(EnvFlags.GameplayRunning));
		// From the 50 set in the constructor, a balance of 40 means starting with ticket_endless
		// cost 10 hc.
		Assert.Equal(40, _gameState.PlayerData.Balances[CountableItemType.hc]);
		Assert.True(Env.helpShift.notificationsPaused);

		Checkpoint(1200, 3);
		// A checkpoint pauses the game at time scale 0 until OnNext dismisses its result dialog,
		// which also removes the wait dialog.
		Assert.Equal(0, Time.timeScale);
		Object.FindObjectOfType<ResultCheckpointDialog>().OnNext();
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Object.FindObjectOfType<DialogWait>());
		// The checkpoint keeps the score 1200 and the armor damage 0.5 that Checkpoint passes.
		Assert.Equal(1200, _gameState.endlessModeScoreFromLastCheckpoint);
		Assert.Equal(0.5f, _gameState.PlayerData.ArmorSufferedDamage);

		// Nothing higher was stored before, so the finish at 1500 on floor 4 sets the
		// last-checkpoint values, the floor reached and the high score alike.
		_netflow.FinishMission(1500, 4, new MissionResult { win = true }, true);
		Assert.Equal(1500, _gameState.endlessModeScoreFromLastCheckpoint);
		Assert.Equal(4, _gameState.endlessModeFloorFromLastCheckpoint);
		Assert.Equal(4, _gameState.endlessModeFloorReached);
		Assert.Equal(1500, _gameState.endlessModeHiScore);
		Assert.False(Env.flags.Has(EnvFlags.GameplayRunning));
		Assert.False(Env.helpShift.notificationsPaused);

		// Subscribing only now records just the final dialog's messages: ResultDialogClosed
		// arrives at once, while LevelFinished needs one more frame with the loading screen up.
		GameMessenger.Get<MessageGame>().Subscribe(this);
		Object.FindObjectOfType<ResultCheckpointDialog>().OnNext();
		Assert.Equal(new[] { MessageGame.Type.ResultDialogClosed }, _messages);
		Assert.NotNull(Object.FindObjectOfType<LoadingScreen>());
		Host.Step(0.02f);
		GameMessenger.Get<MessageGame>().Unsubscribe(this);
		Assert.Equal(new[] { MessageGame.Type.ResultDialogClosed, MessageGame.Type.LevelFinished }, _messages);
	}

	[Fact]
	public void AScoreBelowTheCheckpointRestartsTheGame()
	{
		_netflow.StartMission("endless", null);
		Checkpoint(1200, 3);
		Object.FindObjectOfType<ResultCheckpointDialog>().OnNext();
		// 1000 is below the 1200 of the last checkpoint, so a Warning dialog appears instead of a
		// result dialog with time still paused; its button replaces Env.play, resumes time and
		// removes the gameplay controller.
		Checkpoint(1000, 4);

		StandardDialog warning = Object.FindObjectOfType<StandardDialog>();
		Assert.Equal("Warning", warning.title);
		Assert.Null(Object.FindObjectOfType<ResultCheckpointDialog>());
		Assert.Equal(0, Time.timeScale);
		Play play = Env.play;
		warning.OnButton();
		Assert.NotSame(play, Env.play);
		Assert.Equal(1, Time.timeScale);
		Assert.False(GameplayController.Present);
	}

	[Fact]
	public void ARunBelowTheHighScoreKeepsIt()
	{
		// With a stored high score of 5000 and floor 7, a finish at 1500 on floor 2 still sets the
		// last-checkpoint score but keeps the high score and floor reached.
		_gameState.endlessModeHiScore = 5000;
		_gameState.endlessModeFloorReached = 7;
		_netflow.StartMission("endless", null);
		_netflow.FinishMission(1500, 2, new MissionResult(), false);

		Assert.Equal(5000, _gameState.endlessModeHiScore);
		Assert.Equal(1500, _gameState.endlessModeScoreFromLastCheckpoint);
		Assert.Equal(7, _gameState.endlessModeFloorReached);
	}
}
