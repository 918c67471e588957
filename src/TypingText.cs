using System;
using UnityEngine;

/// <summary>
/// A text of the tutorial that types itself out (element type "TypingText"): wholeText appears
/// speed characters a second from the first Update on. ShowAll shows it whole at once (a tap).
/// </summary>
[Serializable]
public class TypingText : SimpleLabel
{
	public string wholeText = string.Empty;
	public float speed = 20;
	// NaN until the first Update (a start before the clock's zero, as ShowAll gives, is a start).
	protected float startTime = float.NaN;

	public virtual bool IsTyping
	{
		get { return wholeText != null && txt.Length < wholeText.Length; }
	}

	public virtual void ShowAll()
	{
		startTime = Time.time - 1000;
		txt = wholeText;
	}

	public override void Update()
	{
		if (wholeText == null)
			return;
		if (float.IsNaN(startTime))
			startTime = Time.time;
		int count = (int)((Time.time - startTime) * speed);
		txt = wholeText.Substring(0, Mathf.Min(count, wholeText.Length));
	}
}
