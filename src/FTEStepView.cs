using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// What one step of the tutorial (FTEMgr) shows: its elements (ElementFactory makes them from the
/// step's uiElements) over a mask of maskAlpha, in a 640x960 group that the step's in and out
/// effects move or fade. Elements marked belowMask are drawn under the mask. Elements of the
/// "next" group (buttons, hands, lights) appear once the texts have finished showing.
/// </summary>
[Serializable]
public class FTEStepView : UIElement
{
	public StepVO stepVO;
	public Array elements = new Array();
	public Array elementVOs = new Array();
	protected float showTime;
	protected float closeTime = -1;

	public virtual void Init(StepVO vo)
	{
		stepVO = vo;
		rect = new Rect(0, 0, MenuMgr.SCREEN_WIDTH, MenuMgr.SCREEN_HEIGHT);
		foreach (object entry in vo.uiElements)
		{
			ElementVO elvo = entry as ElementVO;
			UIElement element = ElementFactory.getInstance().creatElement(elvo);
			if (element == null)
				continue;
			element.SetVisible(elvo.visible);
			elements.Add(element);
			elementVOs.Add(elvo);
		}
		if (vo.fadeInEffect != null)
			vo.fadeInEffect.target = this;
		if (vo.fadeOutEffect != null)
			vo.fadeOutEffect.target = this;
		showTime = Time.time;
	}

	/// <summary>
	/// Done fading in and not closing.
	/// </summary>
	public virtual bool IsShown
	{
		get { return closeTime < 0 && Time.time - showTime >= stepVO.fadeInTime; }
	}

	/// <summary>
	/// Starts fading out; IsClosed once that is over.
	/// </summary>
	public virtual void Close()
	{
		if (closeTime < 0)
			closeTime = Time.time;
	}

	public virtual bool IsClosed
	{
		get { return closeTime >= 0 && Time.time - closeTime >= stepVO.fadeOutTime; }
	}

	public virtual bool HasMask()
	{
		return stepVO.showMask;
	}

	/// <summary>
	/// A text of the step is still typing or fading in.
	/// </summary>
	public virtual bool IsTextShowing()
	{
		foreach (object element in elements)
		{
			if ((element is TypingText && (element as TypingText).IsTyping) || (element is NPCView && (element as NPCView).IsTyping)
				|| (element is FTEStoryText && (element as FTEStoryText).IsTyping))
				return true;
		}
		return false;
	}

	public virtual void ShowAllText()
	{
		foreach (object element in elements)
		{
			if (element is TypingText)
				(element as TypingText).ShowAll();
			else if (element is NPCView)
				(element as NPCView).ShowAll();
			else if (element is FTEStoryText)
				(element as FTEStoryText).ShowAll();
		}
	}

	/// <summary>
	/// The data of the step's shown light that p (screen units) is inside, null if none; with
	/// action, only a light of that action.
	/// </summary>
	public virtual ElementVO LightAt(Vector2 p, string action)
	{
		for (int i = 0; i < elements.length; i++)
		{
			FTELight light = elements[i] as FTELight;
			ElementVO elvo = elementVOs[i] as ElementVO;
			if (light != null && light.isVisible() && light.rect.Contains(new Vector2(p.x - rect.x, p.y - rect.y)) && (action == null || elvo.action == action))
				return elvo;
		}
		return null;
	}

	public override void Update()
	{
		foreach (object element in elements)
			(element as UIElement).Update();
		// Of the menu parts the step points at, only the last one on the screen is lit (the
		// furthest the player has come): its light and hand.
		string shown = null;
		for (int i = elementVOs.length - 1; i >= 0 && shown == null; i--)
		{
			GenRect gen = (elementVOs[i] as ElementVO).genRect;
			if (gen != null && gen.found)
				shown = gen.target;
		}
		for (int i = 0; i < elementVOs.length; i++)
		{
			GenRect gen = (elementVOs[i] as ElementVO).genRect;
			if (gen != null && gen.target != shown)
				(elements[i] as UIElement).SetVisible(false);
		}
		if (closeTime >= 0)
		{
			if (stepVO.fadeOutEffect != null)
				stepVO.fadeOutEffect.doEffect(Time.time - closeTime, stepVO.fadeOutTime);
		}
		else if (stepVO.fadeInEffect != null)
			stepVO.fadeInEffect.doEffect(Time.time - showTime, stepVO.fadeInTime);
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		Color oldColor = GUI.color;
		GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a * alpha);
		GUI.BeginGroup(rect);
		DrawElements(true);
		if (HasMask())
			DrawMask();
		DrawElements(false);
		GUI.EndGroup();
		GUI.color = oldColor;
		return -1;
	}

	protected virtual void DrawMask()
	{
		if (Event.current.type != EventType.Repaint)
			return;
		Color oldColor = GUI.color;
		GUI.color = new Color(0, 0, 0, oldColor.a * stepVO.maskAlpha);
		GUI.DrawTexture(new Rect(0, 0, rect.width, rect.height), TextureMgr.instance().LoadTexture("mask", TextureType.FTE));
		GUI.color = oldColor;
	}

	protected virtual void DrawElements(bool belowMask)
	{
		bool textShowing = IsTextShowing();
		for (int i = 0; i < elements.length; i++)
		{
			ElementVO elvo = elementVOs[i] as ElementVO;
			if (elvo.belowMask != belowMask || (textShowing && elvo.group == "next"))
				continue;
			(elements[i] as UIElement).Draw();
		}
	}
}
