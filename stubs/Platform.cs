// Stand-ins for the platform and its outside services: the deep link the platform delivers, the
// offer wall (Env.fyber) and the support notifications (Env.helpShift).
using UnityEngine;
using Zenmetor.ContractKiller3;

namespace Zenmetor
{
	public static class DeepLinking
	{
		public static string url { get; private set; }

		// The host delivers a link, as the platform does when the game is opened through one.
		public static void Deliver(string link)
		{
			url = link;
			Env.deepLinkURL = link;
		}

		public static void Clear()
		{
			url = null;
		}
	}

	public class Fyber
	{
		public bool offerEnabled { get; private set; }

		public void Open()
		{
			offerEnabled = true;
			Debug.Log("Fyber: offer wall opened");
		}
	}

	public class HelpShift
	{
		public bool notificationsPaused { get; private set; }

		public void PauseDisplayNotifications() { notificationsPaused = true; }
		public void ResumeDisplayNotifications() { notificationsPaused = false; }
	}
}
