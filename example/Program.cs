// The host's part: it makes the first scene's object, delivers the link given as the first
// argument through the platform, steps a few frames and prints what is shown.
// "--offline" as a second argument takes the network away.
using System;
using UnityEngine;
using Zenmetor.ContractKiller3;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 1 && args[1] == "--offline")
			Application.internetReachability = NetworkReachability.NotReachable;
		Zenmetor.DeepLinking.Deliver(args.Length > 0 ? args[0] : null);
		new GameObject("Env").AddComponent<Env>();
		for (int frame = 0; frame < 3; ++frame)
			Host.Step(1f / 30);

		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			Console.WriteLine("object: " + go.name);
		StoreScreen store = ScreensManager.Instance.GetCurrentScreen() as StoreScreen;
		if (store != null)
			Console.WriteLine("store category: " + store.categoryId + (store.craft ? " (craft)" : "") + ", selected: " + (store.selected == null ? "none" : store.selected.id));
		PVECampaignScreen campaign = ScreensManager.Instance.GetCurrentScreen() as PVECampaignScreen;
		if (campaign != null)
			Console.WriteLine("campaign chapter: " + campaign.selectedChapter.id);
	}
}
