/*
 * Scales and fades a menu about a point derived from its own rect. Fade-in raises alpha by 30 per
 * call and sets the next menu's scale to (alpha + 1) / 256; fade-out shrinks and fades the current
 * menu in the same steps and then hides it.
 */
using UnityEngine;
using System;

//放大淡入淡出的动画
[Serializable]
public class Transition_ZoomPop : Transition
{
	private bool hiding ;

	private float eclipseTime ;
	
	private float alpha ;
	
	private Color m_curMenuColor ;
	
	private Color m_nextMenuColor ;
	
	private float m_scale ;
	
	public override void FadeinUpdate()
	{
		if(IsFin())
			return ;

		// Alpha goes 30, 60, ... 240, then 270 clamps to 255, so fade-in finishes on the ninth
		// call while scale grows from 31/256 (about 0.12) to 1.
		alpha += 30 ;
		m_scale = alpha + 1 ;
		if(alpha >= 255)
		{
			alpha = 255 ;
			m_scale = 256 ;
			m_bFin = true ;
		}		
		float s = 1.0f * m_scale / 256  ;
		
		m_nextMenuColor.a = 1.0f * alpha / 255 ;
		m_nextMenu.SetColor(m_nextMenuColor) ;
		m_nextMenu.SetScale(1.0f * m_scale / 256) ;
		// The position is offset by half the width lost to scaling and then divided by s; for
		// example x 100, width 200 and s 0.5 give (100 + 50) / 0.5 = 300.
		m_nextMenu.rect.x = (rectNextMenu.x + (1 - s) * rectNextMenu.width / 2) / s;
		m_nextMenu.rect.y = (rectNextMenu.y + (1 - s) * rectNextMenu.height / 2) / s;
		if (m_bFin)
		{
			if(m_nextMenu)
				m_nextMenu.SetDisabled(false) ;
			m_curMenu  = null ;
			m_nextMenu = null ;			
		}
	}
	
	public override void StartTrans(UIObject curMenu,UIObject nextMenu)
	{
		m_nextMenu = nextMenu ;
		m_curMenu = curMenu;
		// Colours are read once here, so later updates change only their alpha; the rects are kept
		// for the position maths and for restoring the current menu.
		if(m_nextMenu)
			m_nextMenuColor = m_nextMenu.GetColor() ;
		if(m_curMenu)
			m_curMenuColor = m_curMenu.GetColor() ;
		alpha = 0 ;
		m_scale = 1 ;
		if(curMenu)
			rectCurMenu = curMenu.rect ;
		if(m_nextMenu)
			rectNextMenu = m_nextMenu.rect ;
		m_bFin = false;
	}

	public override void FadeoutUpdate()
	{
		// This is the field, reset to 0 by StartTrans; FadeoutPercent's parameter of the same name
		// hides it, so the clamp to 255 there leaves the field unchanged.
		alpha += 30 ;
		FadeoutPercent((int)alpha) ;

	}

	virtual protected void FadeoutPercent(int alpha)
	{
		if(IsFin())
			return ;

		m_scale = alpha ; 
		if(alpha >= 255)
		{
			alpha = 255 ;
			m_scale = 255 ;
			if(m_nextMenu)
				m_nextMenu.SetDisabled(false) ;
			m_curMenu.SetVisible(false) ;
			m_bFin = true ;
		}		
		// s = 1 - alpha / 256, so alpha 60 gives about 0.77 and the final 255 gives 1/256, leaving
		// the menu tiny and transparent before it is hidden.
		float s = 1.0f - 1.0f * m_scale / 256  ;
		m_curMenuColor.a = 1 - 1.0f * alpha / 255 ;
		m_curMenu.SetColor(m_curMenuColor) ;
		m_curMenu.SetScale(1 - 1.0f * m_scale / 256) ;
		
		m_curMenu.rect.x = (rectCurMenu.x + (1 - s) * rectCurMenu.width / 2) / s;
		m_curMenu.rect.y = (rectCurMenu.y + (1 - s) * rectCurMenu.height / 2) / s;

		if (m_bFin)
		{
			if(m_curMenu)
				m_curMenu.SetVisible(false) ;
			if(m_nextMenu)
				m_nextMenu.SetDisabled(false) ;
			// The saved x and y are written back so the hidden menu keeps its original position.
			m_curMenu.rect.x = rectCurMenu.x ;
			m_curMenu.rect.y = rectCurMenu.y ;
			m_curMenu = null ;
			m_nextMenu = null ;
		}

	}

	/// <summary>
	/// Jumps straight to the final fade-out state in one call, unless the transition has already
	/// finished.
	/// </summary>
	virtual public void FadeOut2End()
	{
		FadeoutPercent(255) ;
	}

}
