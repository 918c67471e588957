// Stands in for AndroidKeyboard, the bridge to the native Android chat bar (a text field with a send
// button above the soft keyboard). Nobody types into it: it keeps the text the game sets, and sends
// nothing. The bar's messages come into the game through AndroidChat.handleAndroid (e.g. "send").
public class AndroidKeyboard
{
	private static AndroidKeyboard instance;
	private string text = string.Empty;

	public static AndroidKeyboard Instance()
	{
		if (instance == null)
			instance = new AndroidKeyboard();
		return instance;
	}

	public void Initialize(AndroidChat chat)
	{
	}

	public void ShowChatBar(bool show)
	{
	}

	public void CloseChatBar()
	{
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
	}

	public string GetText()
	{
		return text;
	}
}
