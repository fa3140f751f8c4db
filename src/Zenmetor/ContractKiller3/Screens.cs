/*
 * ScreensManager keeps one current screen. SwitchTo removes the old screen's object and puts the
 * new screen on an object of its own. A StoreScreen takes its category from static setup at update
 * time, so SetupAsDefault or SetupAsCraft has to come before the switch. Selecting an item has to
 * happen in the onUpdated callback, once the list exists. A PVECampaignScreen calls back into its
 * owner only when Init is called in onInit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	/// <summary>
	/// Shows one menu screen at a time; each screen comes on its own object.
	/// </summary>
	public class ScreensManager : MonoBehaviour
	{
		public static ScreensManager Instance { get; private set; }

		private DefaultScreenController _currentScreen;
		private bool _switching;

		public bool IsSwitchEnabled { get { return !_switching; } }

		public static bool Exists()
		{
			return Instance != null;
		}

		public DefaultScreenController GetCurrentScreen()
		{
			return _currentScreen;
		}

		public void SwitchTo<T>(Action<DefaultScreenController> onInit = null, Action<DefaultScreenController> onUpdated = null) where T : DefaultScreenController
		{
			// IsSwitchEnabled reports false while the steps below run, callbacks included.
			_switching = true;
			if (_currentScreen != null)
				Destroy(_currentScreen.gameObject);
			// The old object is destroyed only at the end of the frame, so for the rest of the
			// frame both screens exist.
			_currentScreen = new GameObject(typeof(T).Name).AddComponent<T>();
			if (onInit != null)
				onInit(_currentScreen);
			// The order matters: onInit runs before UpdateScreen, so it can set what the update
			// reads, and onUpdated runs after, so it sees the result.
			_currentScreen.UpdateScreen();
			if (onUpdated != null)
				onUpdated(_currentScreen);
			_switching = false;
		}

		private void Awake()
		{
			Instance = this;
		}
	}

	public class DefaultScreenController : MonoBehaviour
	{
		public virtual void UpdateScreen()
		{
		}
	}

	public class StoreScreen : DefaultScreenController
	{
		private static string _setupCategoryId;
		private static bool _setupCraft;

		public string categoryId;
		public bool craft;
		public List<StoreItemRef> items = new List<StoreItemRef>();
		public StoreItemRef selected;

		/// <summary>
		/// Sets the category the store opens on next.
		/// </summary>
		public static void SetupAsDefault(string categoryId)
		{
			_setupCategoryId = categoryId;
			_setupCraft = false;
		}

		public static void SetupAsCraft(string categoryId)
		{
			_setupCategoryId = categoryId;
			_setupCraft = true;
		}

		public override void UpdateScreen()
		{
			// The setup is not cleared, so each later store switch opens the same category until
			// setup is called again.
			categoryId = _setupCategoryId;
			craft = _setupCraft;
			items = Env.play.reference.GetAll<StoreItemRef>().FindAll(i => i.category_id == categoryId && !Env.play.IsHiddenInStore(i));
		}

		public void SelectAfterUpdate(string itemId)
		{
			// This searches the items of the last update, so before UpdateScreen it finds nothing
			// and leaves selected null.
			selected = items.Find(i => i.item_id == itemId);
		}

		public void SelectStoreItemAfterUpdate(string storeItemId)
		{
			selected = items.Find(i => i.id == storeItemId);
		}
	}

	public class PVECampaignScreen : DefaultScreenController
	{
		private Action<PVECampaignScreen> _onUpdated;

		public ChapterRef selectedChapter;

		/// <summary>
		/// The callback runs with this screen once it has updated.
		/// </summary>
		public void Init(Action<PVECampaignScreen> onUpdated)
		{
			_onUpdated = onUpdated;
		}

		public override void UpdateScreen()
		{
			// Without Init, the update does nothing, and selectedChapter stays null unless
			// SelectChapter is called.
			if (_onUpdated != null)
				_onUpdated(this);
		}

		public void SelectChapter(ChapterRef chapter)
		{
			selectedChapter = chapter;
		}
	}

	public class PVPLandingScreen : DefaultScreenController
	{
	}
}
