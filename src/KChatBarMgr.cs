using UnityEngine;

/// <summary>
/// The native chat bar (Android only) outlives no menu: it is closed when the menus go away.
/// </summary>
public class KChatBarMgr
{
	public static void closeChatBar()
	{
		if (RuntimePlatform.Android == Application.platform)
			AndroidKeyboard.Instance().CloseChatBar();
	}
}
