/*
 * Holds a queue of dialogs and shows only its head. AddDialog appends, and shows the new dialog at
 * once only when the queue was empty before. Ok or Cancel removes the head, runs that dialog's
 * callback, and then shows the next dialog or hides the controller when none remain. Awake hides
 * the object, and core points at the instance that woke last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog_Loading shows the loading icon and hides both buttons whatever the button count; the
/// other two values differ only in the name, since the buttons field decides which buttons show.
/// </summary>
public enum DialogType
{
	Dialog_Loading = 0,
	Dialog_Ok = 1,
	Dialog_OkCancel = 2
}

/// <summary>
/// Queues dialogs and shows the first one. Its Ok or Cancel removes it, runs its callback and
/// shows the next.
/// </summary>
public class BelviriaDialogController : BelviriaCustomDialog
{
	class DialogData
	{
		public DialogType type;
		public string title;
		public string message;
		public int buttons;
		public System.Action okCallback;
		public System.Action cancelCallback;
		public string okText;
		public string cancelText;
	}

	public static BelviriaDialogController core;

	public Text titleText;
	public Text messageText;
	public Button okButton;
	public Button cancelButton;
	public Text okButtonText;
	public Text cancelButtonText;
	public GameObject loadingIcon;

	List<DialogData> dialogs = new List<DialogData>();

	void Awake()
	{
		core = this;
		gameObject.SetActive(false);
	}

	public void AddDialog(DialogType type, string title, string message, int buttons = 1, System.Action okCallback = null, System.Action cancelCallback = null, string okText = "Ok", string cancelText = "Cancel")
	{
		dialogs.Add(new DialogData { type = type, title = title, message = message, buttons = buttons, okCallback = okCallback, cancelCallback = cancelCallback, okText = okText, cancelText = cancelText });

		// A count of 1 means the queue was empty before this add; a dialog added while another is
		// showing waits until the ones ahead of it close.
		if(dialogs.Count == 1)
		{
			ShowFirstDialog();
		}
	}

	void ShowFirstDialog()
	{
		if(dialogs.Count == 0)
		{
			Deactivate();
			return;
		}

		DialogData dialog = dialogs[0];
		titleText.text = dialog.title;
		messageText.text = dialog.message;
		okButtonText.text = dialog.okText;
		cancelButtonText.text = dialog.cancelText;

		bool loading = dialog.type == DialogType.Dialog_Loading;
		loadingIcon.SetActive(loading);
		// The button count maps to buttons like this: 0 shows none, 1 shows Ok only, and 2 or more
		// shows Ok and Cancel.
		okButton.gameObject.SetActive(!loading && dialog.buttons >= 1);
		cancelButton.gameObject.SetActive(!loading && dialog.buttons >= 2);

		Activate();
	}

	public void OnOkTriggered()
	{
		CloseFirstDialog(true);
	}

	public void OnCancelTriggered()
	{
		CloseFirstDialog(false);
	}

	void CloseFirstDialog(bool ok)
	{
		if(dialogs.Count == 0)
		{
			return;
		}

		DialogData dialog = dialogs[0];
		// The head is removed before its callback runs, so a callback that calls AddDialog queues
		// behind the dialogs still waiting.
		dialogs.RemoveAt(0);

		System.Action callback = ok ? dialog.okCallback : dialog.cancelCallback;
		if(callback != null)
		{
			callback();
		}

		ShowFirstDialog();
	}

	/// <summary>
	/// Drops every queued dialog without running any callback.
	/// </summary>
	public void RemoveAllDialog()
	{
		dialogs.Clear();
		Deactivate();
	}

	public int GetDialogLength()
	{
		return dialogs.Count;
	}
}
