/*
 * Draws a border label around a traced UI object and pulses it between 100% and 110% of its padded
 * size, keeping it centred. Data or SetTraceObject copies the target's screen rect, pads it by 10
 * by 5 pixels, registers the border as a tracer with NewFteDisplayMgr and starts the pulse.
 * GetTraceRect updates the centre and base size that Update scales from.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NewFteHighlightBorder : UIObject
{
	public Label border;

	private readonly Vector2 AutoExtendRange;

	private readonly float AnimScaleRatio;

	/// <summary>
	/// AnimDirPositive keeps its default of 0. So 0 grows the border, 1 shrinks it and -1 leaves it
	/// idle.
	/// </summary>
	private readonly int AnimDirPositive;

	private readonly int AnimDirNegative;

	private bool isAnimPlaying;

	private float speed;

	private float currAnimScale;

	private Vector2 basicRectSize;

	private Vector2 rectCenter;

	private int animDir;

	private NewFteDisplayData displayData;

	public NewFteHighlightBorder()
	{
		AutoExtendRange = new Vector2(10F, 5F);
		AnimScaleRatio = 1.1F;
		AnimDirNegative = 1;
		speed = 0.3F;
		currAnimScale = 1F;
		basicRectSize = new Vector2(10, 10);
		rectCenter = Vector2.zero;
		animDir = -1;
	}

	public override void Init()
	{
		base.Init();
		InitVariables();
	}

	private void InitVariables()
	{
		isAnimPlaying = false;
	}

	public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}
		border.Draw();
		return 0;
	}

	public override void Update()
	{
		if (isAnimPlaying)
		{
			if (animDir == AnimDirPositive)
			{
				// Scale changes by 0.3 per second, so one sweep from 1.0 to 1.1 takes about a
				// third of a second. Example: a 100x40 target padded to 110x45 peaks at 121x49.5
				// around the same centre.
				currAnimScale += Time.deltaTime * speed;
				if (currAnimScale >= AnimScaleRatio)
				{
					currAnimScale = AnimScaleRatio;
					animDir = AnimDirNegative;
				}
			}
			else if (animDir == AnimDirNegative)
			{
				currAnimScale -= Time.deltaTime * speed;
				if (currAnimScale <= 1F)
				{
					currAnimScale = 1F;
					animDir = AnimDirPositive;
				}
			}
			border.rect.width = basicRectSize.x * currAnimScale;
			border.rect.height = basicRectSize.y * currAnimScale;
			border.rect.x = rectCenter.x - 0.5f * border.rect.width;
			border.rect.y = rectCenter.y - 0.5f * border.rect.height;
		}
	}

	public virtual object Data
	{
		set
		{
	        displayData = value as NewFteDisplayData;
	        if (null == displayData.traceObj)
	        {
	            return;
	        }
	        Rect traceObjRect = displayData.traceObj.ScreenRect;
	        NewFteDisplayMgr.Instance().AddTracerGetRect(displayData.traceObj, (object)this);
	        border.rect = traceObjRect;
	        AutoExtendRect(traceObjRect);
	        StartScaleAnim();
		}
    }

	public virtual void SetTraceObject(UIObject uiObj)
	{
		if (null == uiObj)
		{
			return;
		}
		Rect traceObjRect = uiObj.ScreenRect;
		NewFteDisplayMgr.Instance().AddTracerGetRect(uiObj, (object)this);
		border.rect = traceObjRect;
		AutoExtendRect(traceObjRect);
		StartScaleAnim();
	}

	private void GetTraceRect(Rect traceRect)
	{
        // Unlike AutoExtendRect, this does not touch border.rect. A stopped border keeps its old
        // rect until Update or StopScaleAnim applies the new size.
        rectCenter.x = traceRect.center.x;
        rectCenter.y = traceRect.center.y;
        basicRectSize.x = traceRect.width + AutoExtendRange.x;
		basicRectSize.y = traceRect.height + AutoExtendRange.y;
	}

	private void AutoExtendRect(Rect relRect)
	{
		border.rect.width = relRect.width + AutoExtendRange.x;
		border.rect.height = relRect.height + AutoExtendRange.y;
		border.rect.x = relRect.center.x - 0.5f * border.rect.width;
		border.rect.y = relRect.center.y - 0.5f * border.rect.height;
		rectCenter.x = relRect.center.x;
		rectCenter.y = relRect.center.y;
	}

	public virtual void StartScaleAnim()
	{
		currAnimScale = 1F;
		animDir = AnimDirPositive;
		isAnimPlaying = true;
		// The base size is read from border.rect, so AutoExtendRect must run first for the padding
		// to be included.
		basicRectSize.x = border.rect.width;
		basicRectSize.y = border.rect.height;
	}

	public virtual void StopScaleAnim()
	{
		currAnimScale = 1F;
		isAnimPlaying = false;
		border.rect.width = basicRectSize.x;
		border.rect.height = basicRectSize.y;
		border.rect.x = rectCenter.x - 0.5f * border.rect.width;
		border.rect.y = rectCenter.y - 0.5f * border.rect.height;
	}
}
