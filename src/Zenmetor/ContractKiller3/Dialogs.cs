/*
 * Each dialog is a MonoBehaviour on a GameObject of its own, made by a static factory that sets
 * its fields and stores its callback. A button method destroys the dialog's object and then runs
 * the callback. DialogWait is kept to a single object that can be shown and hidden by name.
 * LoadingScreen is only ever added.
 */
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	/// <summary>
	/// Each dialog stands on its own object while it is open; its buttons are public methods.
	/// </summary>
	public class BankDialog : MonoBehaviour
	{
		public static BankDialog Create()
		{
			return new GameObject("BankDialog").AddComponent<BankDialog>();
		}
	}

	public class StandardDialog : MonoBehaviour
	{
		public string title;
		public string text;
		public string buttonText;
		private Action _onButton;

		public static StandardDialog CreateWithButton(string title, string text, Action onButton, string buttonText)
		{
			StandardDialog dialog = new GameObject("StandardDialog").AddComponent<StandardDialog>();
			dialog.title = title;
			dialog.text = text;
			dialog.buttonText = buttonText;
			dialog._onButton = onButton;
			return dialog;
		}

		/// <summary>
		/// Unity destroys the object at the end of the frame, so the callback still runs while the
		/// dialog exists. The callback is called without a null check, so CreateWithButton needs a
		/// non-null action.
		/// </summary>
		public void OnButton()
		{
			Destroy(gameObject);
			_onButton();
		}
	}

	public class ResultCheckpointDialog : MonoBehaviour
	{
		public bool isCheckpoint;
		public bool highScore;
		private Action _onNext;

		public static ResultCheckpointDialog Create(Action onNext, bool isCheckpoint, bool highScore)
		{
			ResultCheckpointDialog dialog = new GameObject("ResultCheckpointDialog").AddComponent<ResultCheckpointDialog>();
			dialog._onNext = onNext;
			dialog.isCheckpoint = isCheckpoint;
			dialog.highScore = highScore;
			return dialog;
		}

		public void OnNext()
		{
			Destroy(gameObject);
			_onNext();
		}
	}

	public class DialogWait : MonoBehaviour
	{
		public static void ShowModal()
		{
			// At most one DialogWait exists, so a second ShowModal keeps the one already shown.
			// HideModal does nothing when none is found.
			if (FindObjectOfType<DialogWait>() == null)
				new GameObject("DialogWait").AddComponent<DialogWait>();
		}

		public static void HideModal()
		{
			DialogWait wait = FindObjectOfType<DialogWait>();
			if (wait != null)
				Destroy(wait.gameObject);
		}
	}

	public class LoadingScreen : MonoBehaviour
	{
		public static void ShowDefaultLoading()
		{
			// Unlike DialogWait, this is not checked, so each call adds one more LoadingScreen
			// object.
			new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		}
	}
}
