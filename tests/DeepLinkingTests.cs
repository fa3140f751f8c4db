/*
 * Checks how a deep link is handled once the platform delivers it. Open passes the link to
 * Zenmetor.DeepLinking.Deliver, which also sets Env.deepLinkURL, then steps one frame and returns
 * the current screen. The tests expect a handled link to open the store on the right category and
 * item, a failing item to fall back to deals, and a link arriving during gameplay to leave the
 * screen unchanged.
 */
using System.Collections.Generic;
using Services;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;

public class DeepLinkingTests : GameTest
{
	private static DefaultScreenController Open(string link)
	{
		Zenmetor.DeepLinking.Deliver(link);
		Host.Step(0.02f);
		return ScreensManager.Instance.GetCurrentScreen();
	}

	[Fact]
	public void AWeaponLinkOpensTheStoreOnThatWeapon()
	{
		StoreScreen store = Open("app://open?screen=weapon&select=store_rifle") as StoreScreen;

		// A handled link is consumed in both places it was stored: DeepLinking.url becomes null
		// and Env.deepLinkURL becomes the empty string, not null.
		Assert.Equal("weapons", store.categoryId);
		Assert.Equal("store_rifle", store.selected.id);
		Assert.Null(Zenmetor.DeepLinking.url);
		Assert.Equal(string.Empty, Env.deepLinkURL);
	}

	[Fact]
	public void TheUrlGivesScreenAndSelect()
	{
		string screen, select;
		// The select value is cut at the next '=', so "a=b" yields "a"; a link without select
		// returns false but still fills screen and leaves select null.
		Assert.True(DeepLinking.GetLinkFromUrl("app://open?screen=pack&select=a=b", out screen, out select));
		Assert.Equal("pack", screen);
		Assert.Equal("a", select);
		Assert.False(DeepLinking.GetLinkFromUrl("app://open?screen=pvp", out screen, out select));
		Assert.Equal("pvp", screen);
		Assert.Null(select);

		// The bare key "flag" is dropped and the repeated key keeps its last value, so the only
		// entry left is screen with value "b".
		Dictionary<string, string> parameters = DeepLinking.GetRequestParametersFromURL("app://open?screen=a&flag&screen=b");
		Assert.Equal("b", Assert.Single(parameters).Value);
	}

	[Fact]
	public void AFailedItemFallsBackToDealsAndGameplayDropsLinks()
	{
		// The item of this link can't be selected, so the store opens on the deals category with
		// no selection.
		StoreScreen store = Open("app://open?screen=mbox&select=store_unknown") as StoreScreen;
		Assert.Equal("deals", store.categoryId);
		Assert.Null(store.selected);

		// Gameplay counts as running only with both a GameplayController object and the flag; the
		// pvp link is then consumed without changing the screen.
		new GameObject("Gameplay").AddComponent<GameplayController>();
		Env.flags.Set(EnvFlags.GameplayRunning);
		Assert.Same(store, Open("app://open?screen=pvp"));
		Assert.Null(Zenmetor.DeepLinking.url);
	}
}
