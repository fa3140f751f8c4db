/*
 * Sends endless-mode start, checkpoint and finish commands to the server through Env.cgs, then
 * applies each reply to the local EndlessModeRules and gameState. Starting pauses help
 * notifications and sets the GameplayRunning flag; the finish reply clears the flag and resumes
 * notifications. Checkpoint and finish both send only the score gained since the last checkpoint,
 * then show a result dialog. Its Next action either resumes play or ends the level.
 */
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Analytics;

namespace Services
{
	public class EndlessModeNetflow
	{
		/// <summary>
		/// Supplies gameState, reference data and the EndlessModeRules; the rules are fetched anew
		/// on each access through _endlessModeRules.
		/// </summary>
		protected readonly PlayRules _playRules;

		public EndlessModeNetflow(PlayRules playRules)
		{
			_playRules = playRules;
		}
		
		public void StartMission (string missionID, string ticketID)
		{
			// Notifications are paused and the flag set before the request is sent, not in the
			// reply; the FinishMission reply undoes both.
			Env.helpShift.PauseDisplayNotifications();
			Env.flags.Set (EnvFlags.GameplayRunning);
			
			Env.cgs.SendCmd_startEndlessMission(new StartEndlessMissionCmdParams { missionID = missionID, ticketID = ticketID },
				delegate(StartEndlessMissionCmdResponse response) 
			{
				// The local rules record the mission only after the server answers, using its
				// rewards, time and reward index.
				_endlessModeRules.StartMission(missionID, ticketID, response.rewards, response.serverTime, response.endlessModeRewardIndex);

				// An empty ticket id means no ticket was spent; otherwise the ticket's price is
				// logged as a hard-currency sink.
				if (!string.IsNullOrEmpty(ticketID))
				{
					TicketRef ticketRef = _playRules.reference.Get<TicketRef>(ticketID);
					Env.gameAnalytics.ECO__CURRENCY_SINK_TO_BUY_ENDLESS_MODE_TICKET(ticketRef, ticketRef.price, CountableItemType.hc);
				}

				Env.gameAnalytics.PROG__MISSION_STARTED();
			});
		}

		public void FinishMission (long currentScore, int currentFloor, MissionResult missionResult, bool highScore)
		{
			// Only the increment since the last checkpoint is sent: a current score of 1500 with
			// 1000 stored at the checkpoint sends 500.
			int scoreFromLastCheckpoint = (int)(currentScore - _playRules.gameState.endlessModeScoreFromLastCheckpoint);

			Env.staticData.LastMissionCompleted = missionResult.win;
			Env.staticData.LastMissionIsEndless = true;
			Env.staticData.MapChangesShowed = false;
			Env.staticData.RateMeShowed = false;
			
			ObjectiveResult objectiveResult = Zenmetor.ContractKiller3.GameplayController.ObjectiveController.Objective.Result;
			// Stored in PlayerPrefs as an int, so the value outlives this call and the gameplay
			// objects.
			PlayerPrefs.SetInt("LastMissionObjectiveResult", (int)objectiveResult);

			Env.cgs.SendCmd_finishEndlessMission(new FinishEndlessMissionCmdParams
			{
				additionalScore = scoreFromLastCheckpoint,
				currentFloor = currentFloor,
				result = missionResult
			},
			 (response) =>
			{
				// Armor damage and highScore are the caller's arguments, captured by the closure.
				ProcessFinishMission(scoreFromLastCheckpoint, currentFloor, response, missionResult.armorSufferedDamage, highScore);
				Env.helpShift.ResumeDisplayNotifications();
			});
		}

		private void ProcessFinishMission (long scoreFromLastCheckpoint, int currentFloor, FinishEndlessMissionCmdResponse response, float armorSufferedDamage, bool highScore)
		{
			Env.flags.Reset(EnvFlags.GameplayRunning);

			// Because _endlessModeRules.CheckPoint will change gameState.endlessModeFloorFromLastCheckpoint
			int floorFromLastCheckpoint = _playRules.gameState.endlessModeFloorFromLastCheckpoint;
			// Temporarily adds the unsaved run to gameState so the high score below counts it.
			// With a checkpoint at floor 4 and score 1000, a run ending at floor 6 with 1500 makes
			// the stored score 1500 for the comparison. Both values go back to 1000 and floor 4
			// before CheckPoint applies the increment. At the same floor, nothing is added here.
			if (currentFloor != floorFromLastCheckpoint)
			{
				_playRules.gameState.endlessModeScoreFromLastCheckpoint += scoreFromLastCheckpoint;

				// _endlessModeRules.FinishMission will change gameState.endlessModeFloorReached
				// so we need to set endlessModeFloorFromLastCheckpoint to highest floor reached
				_playRules.gameState.endlessModeFloorFromLastCheckpoint = currentFloor;
			}

			// Calculate current hi score.
			long newHiScore = _playRules.gameState.endlessModeScoreFromLastCheckpoint;
			// The high score is only ever raised.
			if (newHiScore > _playRules.gameState.endlessModeHiScore)
			{
				_playRules.gameState.endlessModeHiScore = newHiScore;
			}

			Env.gameAnalytics.PROG__MISSION_ENDED(false, false);
			
			Calculator.SetPlayerPVPReward(null);
			
			PrototypeGame.Mission = null;

			// Restores the checkpoint values so CheckPoint below adds the increment exactly once.
			if (currentFloor != floorFromLastCheckpoint)
			{
				// With no Checkpoint - return back scoreFromLastCheckpoint/floorFromLastCheckpoint
				_playRules.gameState.endlessModeScoreFromLastCheckpoint -= scoreFromLastCheckpoint;
				_playRules.gameState.endlessModeFloorFromLastCheckpoint = floorFromLastCheckpoint;
			}

			// Set new floor/score from last checkpoint.
			// And add rewards that we recived when player finished this mission.
			_endlessModeRules.CheckPoint(scoreFromLastCheckpoint, currentFloor, response.rewards, response.serverTime, false);
			
			// Finish mission - set floorReached to highest floor.
			_endlessModeRules.FinishMission();

			_playRules.SetArmorSufferedDamageAfterMission(armorSufferedDamage);

			// Runs when the player taps Next; LevelFinished is sent one frame after the loading
			// screen is shown.
			System.Action nextTapped = () =>
			{
				GameMessenger.Get<MessageGame>().Send(MessageGame.Type.ResultDialogClosed);

				// Start show loading screen
				LoadingScreen.ShowDefaultLoading();
				// Frame delay to hide loading screen
				new ActionSequence (
					new ActionWait1Frame(),
					new ActionCall(() =>
					{
						// Destroy gameplay objects and show map screen dialog.
						GameMessenger.Get<MessageGame>().Send(MessageGame.Type.LevelFinished);
					})).Start ();
			};

			ShowResultDialog(nextTapped, false, highScore);
		}

		public void Checkpoint(long currentScore, int currentFloor, float armorSufferedDamage, System.Collections.Generic.List<MissionResult.Consumable> consumables, bool highScore)
		{
			// Same increment rule as in FinishMission.
			int scoreFromLastCheckpoint = (int)(currentScore - _playRules.gameState.endlessModeScoreFromLastCheckpoint);
			
			// Play is frozen at time scale 0 behind a modal while waiting for the server; only the
			// Next handler of a successful checkpoint undoes both.
			Env.playTime.PushTimeScale(0f);
			DialogWait.ShowModal();

			Env.cgs.SendCmd_checkPointEndlessMission(new CheckPointEndlessMissionCmdParams
			{
				additionalScore = scoreFromLastCheckpoint,
				currentFloor = currentFloor,
				armorSufferedDamage = armorSufferedDamage,
				usedConsumables = consumables
			},
			(response) =>
			{
				// An INVALID_SCORE reply offers only a restart, and the time scale and modal stay
				// in place.
				if (response.status == CheckPointEndlessMissionCmdResponse.Status.INVALID_SCORE)
				{
					string title = Zenmetor.Localization.Strings.GetString("LID_WARNING");
					string desc = Zenmetor.Localization.Strings.GetString("LID_YOU_GET_WRONG_SCORE_FROM_LAST_CHECKPOINT");
					StandardDialog.CreateWithButton(title, desc, Env.Restart, "RESTART");
				}
				else 
				{
					// Unlike the finish path, this passes true and the reward index to CheckPoint.
					_endlessModeRules.CheckPoint(scoreFromLastCheckpoint, currentFloor, response.rewards, response.serverTime, true, response.endlessModeRewardIndex);
					_playRules.SetArmorSufferedDamageAfterMission(armorSufferedDamage);

					System.Action nextTapped = () =>
					{
						Env.playTime.PopTimeScale();
						DialogWait.HideModal();
					};

					ShowResultDialog(nextTapped, true, highScore);
					// The floor is read from Env.play.rules after CheckPoint has updated
					// gameState.
					Env.gameAnalytics.PROG__ENDL_SYNC(Env.play.rules.gameState.endlessModeFloorFromLastCheckpoint);
				}
			});
		}

		private void ShowResultDialog(System.Action onNextTapped, bool isCheckpoint, bool highScore)
		{
			ResultCheckpointDialog.Create(onNextTapped, isCheckpoint, highScore);
			
			// Endless-mode stats are reset after each dialog, so the next segment counts from
			// zero.
			GameplayController.EndlessModeController.Stats.ResetStats();
		}

		protected IReference _reference { get { return _playRules.reference; } }
		/// <summary>
		/// Fetched on every access, not cached.
		/// </summary>
		protected EndlessModeRules _endlessModeRules { get { return _playRules.GetEndlessModeRules(); } }
	}
}
