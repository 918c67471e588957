using System;
using UnityEngine;

/// <summary>
/// A toast: a line of text shown for a few seconds at a position, or moving from one position to
/// another. OnStartShow and OnFinishShow tell MenuMgr when a toast appears and goes.
/// </summary>
[Serializable]
public class FloatMessage : UIObject
{
	public Label message;
	public Label icon;
	[NonSerialized]
	public Action OnStartShow;
	[NonSerialized]
	public Action OnFinishShow;

	private bool showing;
	private bool showImage;
	private bool move;
	private float startTime;
	private float showTime;
	private Rect startRect;
	private Rect endRect;

	public void StartShow(string msg, Rect position, float time)
	{
		StartShow(msg, position, position, time, false, false);
	}

	public void StartShow(string msg, Rect position, float time, bool showImage)
	{
		StartShow(msg, position, position, time, showImage, false);
	}

	/// <summary>
	/// A new toast replaces the one on show. With move the text travels from startPos to endPos
	/// over the time shown, else it stays at startPos.
	/// </summary>
	public void StartShow(string msg, Rect startPos, Rect endPos, float time, bool showImage, bool move)
	{
		message.txt = msg;
		startRect = startPos;
		endRect = move ? endPos : startPos;
		showTime = time;
		this.showImage = showImage;
		this.move = move;
		startTime = Time.time;
		rect = startRect;
		if (!showing)
		{
			showing = true;
			if (OnStartShow != null)
				OnStartShow();
		}
	}

	public override void Update()
	{
		if (showing && Time.time - startTime >= showTime)
			forceFinish();
	}

	public override void FixedUpdate()
	{
		if (showing && move)
			rect = Lerp(startRect, endRect, Mathf.Clamp01((Time.time - startTime) / showTime));
	}

	public void forceFinish()
	{
		if (!showing)
			return;
		showing = false;
		if (OnFinishShow != null)
			OnFinishShow();
	}

	public override int Draw()
	{
		if (!showing)
			return -1;
		GUI.BeginGroup(rect);
		message.rect = new Rect(0, 0, rect.width, rect.height);
		message.Draw();
		if (showImage)
			icon.Draw();
		GUI.EndGroup();
		return 0;
	}

	private static Rect Lerp(Rect a, Rect b, float t)
	{
		return new Rect(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.width, b.width, t), Mathf.Lerp(a.height, b.height, t));
	}
}
