// Stand-in for the analytics service (Env.gameAnalytics): each event logs one line with its name
// and values.
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Analytics
{
	public class GameAnalytics
	{
		public readonly DeepLinkingEvents deepLinking = new DeepLinkingEvents();

		public void ECO__CURRENCY_SINK_TO_BUY_ENDLESS_MODE_TICKET(TicketRef ticket, long price, CountableItemType currency)
		{
			Debug.Log(string.Format("Analytics: ECO__CURRENCY_SINK_TO_BUY_ENDLESS_MODE_TICKET {0} {1} {2}", ticket.id, price, currency));
		}

		public void PROG__MISSION_STARTED()
		{
			Debug.Log("Analytics: PROG__MISSION_STARTED");
		}

		public void PROG__MISSION_ENDED(bool completed, bool skipped)
		{
			Debug.Log(string.Format("Analytics: PROG__MISSION_ENDED {0} {1}", completed, skipped));
		}

		public void PROG__ENDL_SYNC(int floor)
		{
			Debug.Log("Analytics: PROG__ENDL_SYNC " + floor);
		}

		public class DeepLinkingEvents
		{
			public void Process(string screen, string select)
			{
				Debug.Log(string.Format("Analytics: DEEP_LINK {0} {1}", screen, select));
			}
		}
	}
}
