using System;
using UnityEngine;

/// <summary>
/// A text that leads somewhere when pressed: a web page (setUrlLinker) or a place in the game
/// (setInnerLinker, through DefaultActionHandler).
/// </summary>
[Serializable]
public class Linker : Button
{
	protected string m_destination;

	public void setUrlLinker(string text, string url)
	{
		txt = text;
		m_destination = url;
		OnClick = new Action(OpenUrl);
	}

	public void setInnerLinker(string text, string destination)
	{
		txt = text;
		m_destination = destination;
		OnClick = new Action(OpenInner);
	}

	private void OpenUrl()
	{
		Application.OpenURL(m_destination);
	}

	private void OpenInner()
	{
		DefaultActionHandler(m_destination);
	}

	/// <summary>
	/// Opens an in-game destination: the help link opens the bugs and issues page; any other
	/// destination is the name of the menu to open.
	/// </summary>
	public static void DefaultActionHandler(string destination)
	{
		if (string.IsNullOrEmpty(destination))
			return;
		if (destination == Constant.LinkerType.HELP)
			MenuMgr.getInstance().PushMenu("BugsAndIssues", null, "trans_pop");
		else
			MenuMgr.getInstance().PushMenu(destination, null, "trans_pop");
	}
}
