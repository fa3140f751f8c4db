/*
 * Env's Awake loads the strings and the reference data from Resources, builds the Play model and
 * the shared helpers into static fields, creates the ScreensManager and then starts the services.
 * Each frame, Update runs every service and then handles a pending deep link. Restart shuts the
 * services down, destroys every object and adds a new Env, whose Awake replaces every static
 * field. All other code reaches game state through these statics, so they hold values only once an
 * Env has woken.
 */
using System;
using System.Collections.Generic;
using Analytics;
using Services;
using UnityEngine;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	/// <summary>
	/// The object the first scene holds: it sets the game up and runs its services each frame.
	/// </summary>
	public class Env : MonoBehaviour
	{
		public static Play play;
		public static object tutorial;
		public static string deepLinkURL;
		public static GameAnalytics gameAnalytics;
		public static Fyber fyber;
		public static HelpShift helpShift;
		public static EnvFlagSet flags;
		public static CGS cgs;
		public static StaticData staticData;
		public static PlayTime playTime;
		public static RealTime realTime;
		public static ServerTime serverTime;
		public static Watchdog watchdog;
		public static Store store;

		private static List<Service> _services = new List<Service>();
		private static Services.DeepLinking _deepLinking;

		private void Awake()
		{
			// The "strings" and "reference" text assets have to be in Resources. If either is
			// missing, the cast yields null and Awake throws before any service starts.
			Strings.Load((Resources.Load("strings") as TextAsset).text);
			play = new Play(new Reference((Resources.Load("reference") as TextAsset).text), new GameState());
			tutorial = null;
			// A link the platform delivered before the start is still handled.
			deepLinkURL = Zenmetor.DeepLinking.url;
			gameAnalytics = new GameAnalytics();
			fyber = new Fyber();
			helpShift = new HelpShift();
			flags = new EnvFlagSet();
			cgs = new CGS();
			staticData = new StaticData();
			playTime = new PlayTime();
			realTime = new RealTime();
			serverTime = new ServerTime();
			watchdog = new Watchdog();
			store = new Store();
			new GameObject("ScreensManager").AddComponent<ScreensManager>();
			flags.Set(EnvFlags.PlayStateLoaded);

			_deepLinking = new Services.DeepLinking();
			_services = new List<Service> { _deepLinking, new Energy() };
			foreach (Service service in _services)
				service.StartUp();
			// Processing starts only after every service, Energy included, has run its StartUp.
			_deepLinking.StartProcessing();
		}

		private void Update()
		{
			foreach (Service service in _services)
				service.Update();
			// This runs each frame after all services have updated, so a link is processed on the
			// first frame HaveLink reports one.
			if (_deepLinking.HaveLink)
				_deepLinking.ProcessLink();
		}

		/// <summary>
		/// Starts the game again as at launch.
		/// </summary>
		public static void Restart()
		{
			foreach (Service service in _services)
				service.ShutDown();
			_services.Clear();
			// Passing true includes inactive objects. Destroy takes effect only at the end of the
			// frame, and the new Env is created after this search, so it is not among the objects
			// destroyed.
			foreach (GameObject go in FindObjectsOfType<GameObject>(true))
				Destroy(go);
			// The new Env builds a fresh PlayTime whose stack is empty, so any scale still pushed
			// could never be popped. The scale is therefore set back to 1 here.
			Time.timeScale = 1;
			// AddComponent runs Awake at once, so every static is rebuilt before Restart returns.
			new GameObject("Env").AddComponent<Env>();
		}
	}

	[Flags]
	public enum EnvFlags
	{
		GameplayRunning = 1,
		PlayStateLoaded = 2
	}

	public class EnvFlagSet
	{
		private EnvFlags _flags;

		public void Set(EnvFlags flag) { _flags |= flag; }
		public void Reset(EnvFlags flag) { _flags &= ~flag; }
		/// <summary>
		/// All bits of the argument must be set. With only GameplayRunning (1) set, asking for
		/// GameplayRunning|PlayStateLoaded (3) gives 1 &amp; 3 = 1, not 3, so the result is false.
		/// </summary>
		public bool Has(EnvFlags flag) { return (_flags & flag) == flag; }
	}

	public class StaticData
	{
		public bool LastMissionCompleted;
		public bool LastMissionIsEndless;
		public bool MapChangesShowed;
		public bool RateMeShowed;
	}

	public class PlayTime
	{
		private readonly Stack<float> _timeScales = new Stack<float>();

		public void PushTimeScale(float timeScale)
		{
			// Pushes and pops have to pair. Starting at scale 1, pushing 0 and then 0.5 stacks [1,
			// 0]. Popping twice brings back 0 and then 1. A pop on an empty stack throws
			// InvalidOperationException.
			_timeScales.Push(Time.timeScale);
			Time.timeScale = timeScale;
		}

		public void PopTimeScale()
		{
			Time.timeScale = _timeScales.Pop();
		}
	}

	public class RealTime
	{
		public float Delta { get { return Time.unscaledDeltaTime; } }
	}

	public class LoggerSingleton<T> where T : LoggerSingleton<T>, new()
	{
		private static T _instance;
		private string _name;

		/// <summary>
		/// The first Error or Info call creates the single T through its parameterless constructor.
		/// </summary>
		private static T Instance { get { return _instance ?? (_instance = new T()); } }

		protected void SetLoggerName(string name)
		{
			_name = name;
		}

		public static void Error(string format, params object[] args)
		{
			// The prefix is whatever name the instance set through SetLoggerName; if none was set,
			// the line starts with ": ". The format must be valid for string.Format.
			Debug.LogError(Instance._name + ": " + string.Format(format, args));
		}

		public static void Info(string format, params object[] args)
		{
			Debug.Log(Instance._name + ": " + string.Format(format, args));
		}
	}
}
