/*
 * Counts down to the next energy restore while gameplay is inactive. StartUp reads the maximum
 * bars and the restore span from reference data, then sets the restore time to the last
 * spend-or-restore time plus that span. Each Update publishes the remaining whole seconds when
 * they change and, once the time is due, sends MessageEnergyChanged. This object also subscribes
 * to that message and recomputes the restore time from player data when it arrives.
 */
using System;
using Zenmetor.ContractKiller3.Message;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Services
{
	public class Energy : Service, ISubscriber, MessageEnergyChanged.ISubscriber
	{
		private int _energyBarsMaxCount;
		private TimeSpan _restoreTimeSpan;

		private DateTime _energyRestoreTime;
		private int _secondsLeftBeforeRestoring;

		/// <summary>
		/// Last value computed by UpdateSeconds, never below zero; it is not refreshed while
		/// SkipUpdate returns true, for example when energy is full.
		/// </summary>
		public int SecondsBeforeRestoring { get { return _secondsLeftBeforeRestoring; } }

		public bool Full
		{
			get { return Env.play.rules.gameState.PlayerData.EnergyBars >= _energyBarsMaxCount; }
		}

		public Energy() { }
       
        public override void StartUp()
        {
            base.StartUp();
	
			GameMessenger.Get<MessageEnergyChanged>().Subscribe(this);

			_energyBarsMaxCount = Env.play.reference.GetInt("energy_max_bars");
			// The reference value is in seconds, so 300 gives a five-minute span.
			_restoreTimeSpan = new TimeSpan(0, 0, Env.play.reference.GetInt("energy_restore_time"));

			_energyRestoreTime = Env.play.rules.gameState.PlayerData.LastEnergyWaistOrRestore + _restoreTimeSpan;
        }

        public override void ShutDown()
        {
			GameMessenger.Get<MessageEnergyChanged>().Unsubscribe(this);
			base.ShutDown();
        }

	    public override void Update()
	    {
			// Returns before base.Update, so the base service is not updated during gameplay
			// either.
			if (GameplayController.isGameplayActive) return;

	        base.Update();

			if (SkipUpdate()) return;

			UpdateSeconds();
			CheckForEnergyUpdate();
	    }

		public void OnEnergyChanged(int amount)
		{
			// The amount is unused; the restore time is rebuilt from LastEnergyWaistOrRestore as
			// it stands when the message arrives.
			_energyRestoreTime = Env.play.rules.gameState.PlayerData.LastEnergyWaistOrRestore + _restoreTimeSpan;
		}

        #region LogClass

        public class Logger : LoggerSingleton<Energy.Logger>
		{
			public Logger() {SetLoggerName("GlobalLogger.Energy");}		
		}

		#endregion

		private bool SkipUpdate()
		{
			if (!Env.flags.Has(EnvFlags.PlayStateLoaded))
			{
				return true;
			}

			if (Env.tutorial != null)
			{
				return true;
			}

			if (Full)
			{
				return true;
			}

			if (!Env.serverTime.HasValidServerTime)
			{
				return true;
			}

			if (GameplayController.Present)
			{
				return true;
			}

			return false;
		}

		private void UpdateSeconds()
		{
			// Truncates toward zero: a restore time 90.6 s ahead gives 90, and a time in the past
			// is clamped to 0.
			int seconds = (int)(_energyRestoreTime - Env.serverTime.UtcNow).TotalSeconds;
			seconds = Mathf.Max(0, seconds);

			// The message is sent only when the whole-second value changes.
			if (seconds != _secondsLeftBeforeRestoring)
			{
				_secondsLeftBeforeRestoring = seconds;

				GameMessenger.Get<MessageEnergyRestoreTimeRemaining>().Send(seconds);
			}
		}

		private void CheckForEnergyUpdate()
		{
			// Sending this also reaches OnEnergyChanged here; while the time stays due and energy
			// is not full, the send repeats on every Update.
			if (Env.serverTime.UtcNow >= _energyRestoreTime)
			{
				GameMessenger.Get<MessageEnergyChanged>().Send(Env.play.rules.GetEnergyParamsByTime(Env.serverTime.UtcNow));
			}
		}
	}
}
