using System;

/// <summary>
/// A TipBar showing one line of information.
/// </summary>
[Serializable]
public class InfoTipsBar : TipBar
{
	public void setInfoContent(string content)
	{
		txt = content;
	}
}
