/*
 * Switches menus in a single update with no animation: fade-in enables the next menu, fade-out
 * hides the current one and enables the next if there is one, and both then mark the transition
 * finished and drop their menu references.
 */
using System;
using UnityEngine;


[Serializable]
public class Transition_immediate:Transition
{
	public override void StartTrans(UIObject curMenu,UIObject nextMenu)
	{
		m_bFin = false;
		m_nextMenu = nextMenu;
		m_curMenu = curMenu;
	}

	public override void FadeinUpdate()
	{
		if(IsFin())
			return ;

		m_nextMenu.SetDisabled(false) ;
		m_curMenu = null;
		m_nextMenu = null ;
		m_bFin = true ;
	}

	public override void FadeoutUpdate()
	{
		if(IsFin())
			return ;

		if(m_nextMenu)
			m_nextMenu.SetDisabled(false) ;
		m_curMenu.SetVisible(false) ;
		m_curMenu = null ;
		m_nextMenu = null ;
		m_bFin = true ;
	}
	
}
