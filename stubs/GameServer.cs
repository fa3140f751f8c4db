// Stand-in for the game server (Env.cgs) and its clock (Env.serverTime): the answers come at once,
// with this machine's UTC clock as the server's.
using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class CGS
	{
		public void SendCmd_startEndlessMission(StartEndlessMissionCmdParams cmdParams, Action<StartEndlessMissionCmdResponse> callback)
		{
			callback(new StartEndlessMissionCmdResponse { serverTime = DateTime.UtcNow, rewards = new List<Reward>() });
		}

		public void SendCmd_checkPointEndlessMission(CheckPointEndlessMissionCmdParams cmdParams, Action<CheckPointEndlessMissionCmdResponse> callback)
		{
			callback(new CheckPointEndlessMissionCmdResponse
			{
				status = cmdParams.additionalScore < 0 ? CheckPointEndlessMissionCmdResponse.Status.INVALID_SCORE : CheckPointEndlessMissionCmdResponse.Status.OK,
				serverTime = DateTime.UtcNow,
				rewards = new List<Reward>()
			});
		}

		public void SendCmd_finishEndlessMission(FinishEndlessMissionCmdParams cmdParams, Action<FinishEndlessMissionCmdResponse> callback)
		{
			callback(new FinishEndlessMissionCmdResponse { serverTime = DateTime.UtcNow, rewards = new List<Reward>() });
		}
	}

	public class ServerTime
	{
		public bool HasValidServerTime { get { return true; } }
		public DateTime UtcNow { get { return DateTime.UtcNow; } }
	}
}
