// Stands in for AndroidKeyboard, the bridge to the native Android chat bar (a text field with a send
// button above the soft keyboard). While the bar is shown its field is the device's keyboard: what is
// typed (Input.TypeText) goes into it, and its send button (the keyboard's return) hands the text to
// the game as the bar's "send" message (AndroidChat.handleAndroid), on a later frame, as the device's
// messages come; the field is then empty again. Closed, it keeps the text the game sets.
using System.Collections;
using UnityEngine;

public class AndroidKeyboard
{
	private static AndroidKeyboard instance;
	private string text = string.Empty;
	private AndroidChat chat;
	private TouchScreenKeyboard bar;
	// The game whose frames watch the bar's send button (a restarted game watches anew).
	private GameMain watcher;

	public static AndroidKeyboard Instance()
	{
		if (instance == null)
			instance = new AndroidKeyboard();
		return instance;
	}

	public void Initialize(AndroidChat chat)
	{
		this.chat = chat;
	}

	public void ShowChatBar(bool show)
	{
		if (bar != null && watcher == GameMain.instance())
			return;
		bar = TouchScreenKeyboard.Open(text);
		watcher = GameMain.instance();
		watcher.StartCoroutine(Send(bar));
	}

	IEnumerator Send(TouchScreenKeyboard shown)
	{
		while (bar == shown)
		{
			if (shown.done)
			{
				string message = shown.text;
				shown.text = string.Empty;
				shown.done = false;
				shown.active = true;
				if (chat != null)
					chat.handleAndroid("send", message);
			}
			yield return null;
		}
	}

	public void CloseChatBar()
	{
		if (bar == null)
			return;
		text = bar.text;
		bar.active = false;
		bar = null;
	}

	public void ShowKeyboard(bool show)
	{
	}

	public void ShowPlus(bool show)
	{
	}

	public void SetSendButtonText(string label)
	{
	}

	public void SetMaxChars(int max)
	{
	}

	public void SetHint(string hint)
	{
	}

	public void SetText(string text)
	{
		this.text = text;
		if (bar != null)
			bar.text = text;
	}

	public string GetText()
	{
		return bar != null ? bar.text : text;
	}
}
