/*
 * Turns a link URL into a screen switch inside the game. After StartProcessing, each Update reads
 * Env.deepLinkURL. A non-empty value is parsed into the pending _screen and _select fields, but
 * only when CanReactToDeepLinking allows it, and the URL sources are cleared either way. A caller
 * checks HaveLink and then calls ProcessLink, which reports the link to analytics, looks the
 * screen name up in ScreenActions and passes the select value to that handler. Most handlers
 * resolve a reference item and switch ScreensManager to a store or campaign screen.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace Services
{
    public partial class DeepLinking : Service
    {
        // Service lifecycle

        public DeepLinking()
        {
        }

        /// <summary>
        /// Query parameter names read by GetLinkFromUrl: the first picks the handler in
        /// ScreenActions, the second becomes that handler's argument.
        /// </summary>
        private const string SCREEN_KEY        = "screen";
        private const string SELECT_KEY        = "select";
        
        /// <summary>
        /// Looked up with Find by OpenDealsCategoryScreen, the fallback target when an mbox or pack
        /// link cannot be opened.
        /// </summary>
        private const string CATEGORY_DEALS    = "deals";

        /// <summary>
        /// Stays false until StartProcessing, so Update ignores Env.deepLinkURL until then; nothing
        /// in this class sets it back to false.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Pending link from the last accepted URL; HaveLink tests _screen for null, and
        /// ProcessLink resets both after dispatch.
        /// </summary>
        private string _screen;
        private string _select;
        
        /// <summary>
        /// Handles links to current build.
        /// Listen for url changes in env. 
        /// </summary>
        public override void StartUp()
        {
            base.StartUp();
            Init();
        }

        public override void Update()
        {
            if (_enabled)
            {
                // Polled every frame, so a URL stored in Env at any time is picked up on the next
                // Update.
                CheckForURL();
            }
        }

        // Link processing public API
        /// <summary>
		/// Starts proccessing deep link
		/// </summary>
        public void StartProcessing()
        {
            // Only enables polling; a URL already waiting in Env.deepLinkURL is handled on the
            // next Update.
            _enabled = true;
        }

        public bool HaveLink
        {
            get
            {
                // Can be true even when "select" was missing, because GetLinkFromUrl assigns both
                // out values independently and the select field is then null.
                return _screen != null;
            }
        }

        public void ProcessLink()
        {
            // Call only when HaveLink is true, since the static overload uses the screen as a
            // dictionary key; clearing afterwards keeps the same link from being acted on twice.
            ProcessLink(_screen, _select);
            _screen = _select = null;
        }

        #region LinkProcessing
        // URL processing

        private void Init()
        {
        }

        // Update Loop processing

        private void CheckForURL()
        {
			string url = Env.deepLinkURL;
			if (url != null && !string.IsNullOrEmpty(url))
			{
				Debug.Log("DDD: CheckForURL " + url);
				ProcessUrl(url);
                // Both sources are emptied even when CanReactToDeepLinking refused the URL, so a
                // link that arrives during a tutorial or gameplay is dropped rather than deferred.
                Zenmetor.DeepLinking.Clear();
				Env.deepLinkURL = string.Empty;
			}
        }

        public void ProcessUrl(string url)
        {
			if (CanReactToDeepLinking ())
			{
				ParseUrl(url);
			}
        }

        private void ParseUrl(string url)
        {
            // The out arguments write straight into the fields, so they are replaced whether or
            // not parsing succeeds: a URL without "screen" leaves _screen null and discards any
            // earlier pending link.
            if (GetLinkFromUrl(url, out _screen, out _select))
            {
            } 
        }
        #endregion

        // Static part below

        private static bool CanReactToDeepLinking()
        {
            Play play = Env.play;
            // The blocking checks apply only once Env.play and its reference data exist; before
            // that, every link is accepted and kept pending. After that, a running tutorial,
            // active gameplay or a ScreensManager with switching disabled rejects it.
            if ((play != null) && (play.reference != null))
            {
                if (Env.tutorial != null) return false;
                if (GameplayController.isGameplayActive) return false;
                if (ScreensManager.Instance != null)
                {
                    if (!ScreensManager.Instance.IsSwitchEnabled) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the "screen" value to its handler, matching keys case-sensitively. For example
        /// "?screen=weapon&amp;select=X" calls OnWeaponLink("X"); the pvp, offerwall and bank
        /// handlers ignore their argument.
        /// </summary>
        static Dictionary<string, Action<string>> ScreenActions =
            new Dictionary<string, System.Action<string>>()
        {
            { "weapon", OnWeaponLink },
            { "campaign", OnCampaignLink },
            { "mbox", OnMBoxLink },
            { "pack", OnPackLink },
            { "pvp", OnPVPLink },
            { "category", OnStoreCategory },
            { "categorycraft", OnStoreCraftCategory },
            { "offerwall", OnOpenOfferWall },
            { "bank", OnOpenBank }
        };

        #region Logger
        /// <summary>
        /// Named logger used by the handlers below to report links that cannot be resolved.
        /// </summary>
        public class Logger : LoggerSingleton<DeepLinking.Logger>
        {
            public Logger() { SetLoggerName("DeepLinking"); }		
        }
        #endregion

        private static void ProcessLink(string screen, string select)
        {
            // Every dispatched link reaches analytics, including screen names with no handler,
            // which are then ignored without any log entry.
            Env.gameAnalytics.deepLinking.Process(screen, select);
            Action<string> action;
            if (ScreenActions.TryGetValue(screen, out action))
            {
                action(select);
            }
        }

        private static bool IsInMenu()
        {
            return ScreensManager.Exists();
        }

        private static void OnWeaponLink(string weaponStoreId)
        {
            OpenWeaponStoreWithStoreItemId(weaponStoreId);
        }

        private static void OpenWeaponStoreWithStoreItemId(string storeItemId)
        {
            // The id must name a StoreItemRef whose item is a PlayerWeaponRef, with a category
            // shown in the store and the item not hidden; each failure logs and leaves the current
            // screen unchanged.
            StoreItemRef storeitemRef = Env.play.reference.Get<StoreItemRef>(storeItemId);
            if (storeitemRef == null)
            {
                DeepLinking.Logger.Error("Could not find storeItem for ID {0}", storeItemId);
                return;
            }

            PlayerWeaponRef weaponRef = storeitemRef.item as PlayerWeaponRef;
            if (weaponRef == null)
            {
                DeepLinking.Logger.Error("The item with ID {0} is not of expected type ({1})", storeItemId, typeof(PlayerWeaponRef).Name);
                return;
            }

            CategoryRef category = Env.play.GetItemCategory(storeitemRef);
            if (category == null)
            {
                DeepLinking.Logger.Error("No category found for StoreItemRef {0}", storeItemId);
                return;
            }

            if (!category.in_store)
            {
                DeepLinking.Logger.Info("Weapon with ID {0} has its categorie set to be hidden in store", storeItemId);
                return;
            }

            if (Env.play.IsHiddenInStore(storeitemRef))
            {
                DeepLinking.Logger.Info("Weapon with ID {0} is DLC item available after the DLC request", storeItemId);
                return;
            }

            // The first callback sets the store to the weapon's category; the second asks the
            // opened store to select the weapon by the PlayerWeaponRef id, not by the store item
            // id from the link.
            ScreensManager.Instance.SwitchTo<StoreScreen>((s) =>
            {
                StoreScreen.SetupAsDefault(category.id);
            },
            (s) =>
            {
                (s as StoreScreen).SelectAfterUpdate(weaponRef.id);
            });
        }

        private static void OnCampaignLink(string chapterId)
        {
            // A missing chapter logs and aborts; otherwise the campaign screen selects the chapter
            // through the callback given to its Init.
            ChapterRef chapter = Env.play.reference.Get<ChapterRef>(chapterId);
            if (chapter == null)
            {
                DeepLinking.Logger.Error("No chapter found for ChapterId {0}", chapterId);
                return;
            }

            ScreensManager.Instance.SwitchTo<PVECampaignScreen>((s) =>
            {
                (s as PVECampaignScreen).Init((c) =>
                {
                    c.SelectChapter(chapter);
                });
            });
        }

        private static void OnPVPLink(string pvp)
        {
            DefaultScreenController currentScreen = ScreensManager.Instance.GetCurrentScreen();
            // Skips the switch when the PVP landing screen is already the current screen.
            if (!(currentScreen is PVPLandingScreen))
            {
                ScreensManager.Instance.SwitchTo<PVPLandingScreen>();
            }
        }

        private static void OnStoreCategory(string categoryId)
        {
            SelectCategory(categoryId, false);
        }

        private static void OnStoreCraftCategory(string categoryId)
        {
            SelectCategory(categoryId, true);
        }

        /// <summary>
        /// Opens the store on the category alone, with no item selected; craft chooses SetupAsCraft
        /// over SetupAsDefault, and categories with in_store false are refused.
        /// </summary>
        private static void SelectCategory(string categoryId, bool craft)
        {
            CategoryRef category = Env.play.reference.Get<CategoryRef>(categoryId);
            if (category == null)
            {
                DeepLinking.Logger.Error("No category found for CategoryID {0}", categoryId);
                return;
            }

            if (!category.in_store)
            {
                DeepLinking.Logger.Info("Cannot select category with ID {0} since its set to be hidden in store.", categoryId);
                return;
            }

            ScreensManager.Instance.SwitchTo<StoreScreen>((s) =>
            {
                if (craft)
                {
                    StoreScreen.SetupAsCraft(category.id);
                }
                else
                {
                    StoreScreen.SetupAsDefault(category.id);
                }
            });
        }

        private static void OnMBoxLink(string mboxStoreId)
        {
            // Any failure to open the item falls back to the deals category, so an unknown or
            // hidden id still lands in the store.
            if (!LinkStoreItem(mboxStoreId))
            {
                OpenDealsCategoryScreen();
            }
        }

        private static void OnPackLink(string packStoreId)
        {
            if (!LinkStoreItem(packStoreId))
            {
                OpenDealsCategoryScreen();
            }
        }

        /// <summary>
        /// Returns true only when the store switch was requested. The checks match
        /// OpenWeaponStoreWithStoreItemId without the item type test, and selection uses the store
        /// item id from the link.
        /// </summary>
        private static bool LinkStoreItem(string storeItemId)
        {
            StoreItemRef storeItemRef = Env.play.reference.Get<StoreItemRef>(storeItemId);
            if (storeItemRef == null)
            {
                DeepLinking.Logger.Error("Could not find storeItem for ID {0}", storeItemId);
                return false;
            }

            CategoryRef category = Env.play.GetItemCategory(storeItemRef);
            if (category == null)
            {
                DeepLinking.Logger.Error("No category found for StoreItemRef {0}", storeItemId);
                return false;
            }

            if (!category.in_store)
            {
                DeepLinking.Logger.Info("Item with ID {0} has its categorie set to be hidden in store", storeItemId);
                return false;
            }
            
            if (Env.play.IsHiddenInStore(storeItemRef))
            {
                DeepLinking.Logger.Info("The item with ID {0} is DLC item available after the DLC request", storeItemId);
                return false;
            }

            ScreensManager.Instance.SwitchTo<StoreScreen>((s) =>
            {
                StoreScreen.SetupAsDefault(category.id);
            },
            (s) =>
            {
                (s as StoreScreen).SelectStoreItemAfterUpdate(storeItemId);
            });

            return true;
        }

        private static void OpenDealsCategoryScreen()
        {
            // If no deals category is found, nothing opens and nothing is logged.
            CategoryRef category = Env.play.reference.Find<CategoryRef>(CATEGORY_DEALS);
            if (category != null)
            {
                ScreensManager.Instance.SwitchTo<StoreScreen>((s) =>
                {
                    StoreScreen.SetupAsDefault(category.id);
                });
            }
        }

        private static void OnOpenOfferWall (string offerWall)
        {
            // Opens only when Env.fyber exists and its offerEnabled flag is false, and then only
            // through the connection check.
            if (Env.fyber != null && !Env.fyber.offerEnabled)
            {
                Env.play.CheckConnectionAndInvoke (Env.fyber.Open);
            }
        }

        private static void OnOpenBank (string bank)
        {
            // The dialog is created only when CheckConnectionAndInvoke runs the callback.
            Env.play.CheckConnectionAndInvoke(() =>
            {
                BankDialog.Create();
            });
        }
        
        // Actual url parsing
        public static bool GetLinkFromUrl(string url, out string screen, out string select)
        {
            // Because &= does not short-circuit, both lookups always run and both out values are
            // always assigned; the result is true only when both keys are present.
            bool parseOK = true;

            Dictionary<string, string> requestParameters = GetRequestParametersFromURL(url);
            parseOK &= requestParameters.TryGetValue(SCREEN_KEY, out screen);
            parseOK &= requestParameters.TryGetValue(SELECT_KEY, out select);

            return parseOK;
        }

        public static Dictionary<string, string> GetRequestParametersFromURL(string url)
        {
            Dictionary<string, string> requestParameters = new Dictionary<string, string>();

            // Splitting on both '?' and '&' makes item 0 the text before the query, which the loop
            // skips. For example "x?screen=pack&select=p1" gives {screen: pack, select: p1}.
            char[] schemSplitter = { '?', '&' };
            string[] items = url.Split (schemSplitter);
            for (int index = 1; index < items.Length; index ++)
            {
	            // Values are not URL-decoded, and a pair without '=' is skipped. A repeated key
	            // keeps its last value, and text after a second '=' is dropped, so "a=b=c" gives
	            // a→b.
	            string[] keyValue = items [index].Split ("=".ToCharArray ());
	            if (keyValue.Length > 1)
	            {
		            requestParameters [keyValue [0]] = keyValue [1];
	            }
            }

            return requestParameters;
        }
    }
}
