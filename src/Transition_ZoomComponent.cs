/*
 * Runs a pop menu's transition through two child transitions: the fade on its background menu and
 * the zoom-move on its popup. On the first update after StartTrans it fetches and starts both.
 * Fade-in runs the background until it finishes and then the popup, while fade-out runs the popup
 * first and then the background. The menu involved must be a PopMenuComponent whose children use
 * exactly those two transition types.
 */
using UnityEngine;

[System.Serializable]
public class Transition_ZoomComponent:Transition
{

	private Transition_Fade transitionBG ;
	private Transition_ZoomMovePop transitionMenu ;
	
	private Vector2 startPos ;
	private bool hasSetTransition ;

	public override void StartTrans(UIObject curMenu,UIObject nextMenu)
	{
		m_bFin = false;
		m_curMenu = curMenu ;
		m_nextMenu = nextMenu ;	
		hasSetTransition = false ;
	}
	
	public override void SetStartPos(Vector2 _pos)
	{
		startPos = _pos ; 
	}

	public override void FadeinUpdate()
	{
		if(!hasSetTransition)
		{
			// The next menu is the one appearing, so its children supply the transitions;
			// hasSetTransition limits this setup to once per StartTrans.
			transitionBG = (m_nextMenu as PopMenuComponent).bgMenu.transition as Transition_Fade ;
			transitionMenu = (m_nextMenu as PopMenuComponent).popMenu.transition as Transition_ZoomMovePop ;

			transitionBG.StartTrans() ;
			transitionBG.FadeinUpdate() ;
			transitionMenu.StartTrans(m_curMenu,(m_nextMenu as PopMenuComponent).popMenu) ;
			// The position stored by SetStartPos before the first update is the point the popup
			// zooms from.
			transitionMenu.SetStartPos (startPos) ;
			transitionMenu.FadeinUpdate() ;
			hasSetTransition = true ;
		}

		if(transitionBG.IsFin())
		{
			if(transitionMenu.IsFin())
				m_bFin = true ;
			else
				transitionMenu.FadeinUpdate() ;
		}
		else 
			transitionBG.FadeinUpdate() ;
	}

	public override void FadeoutUpdate()
	{
		if(!hasSetTransition)
		{
			// Fade-out takes the transitions from the current menu instead, passing m_nextMenu on
			// so the popup transition can enable it when done.
			transitionBG = (m_curMenu as PopMenuComponent).bgMenu.transition as Transition_Fade ;
			transitionMenu = (m_curMenu as PopMenuComponent).popMenu.transition as Transition_ZoomMovePop ;

			transitionBG.StartTrans() ;
			transitionBG.FadeoutUpdate() ;
			transitionMenu.StartTrans((m_curMenu as PopMenuComponent).popMenu,m_nextMenu) ;
			transitionMenu.SetStartPos (startPos) ;
			transitionMenu.FadeoutUpdate() ;
			hasSetTransition = true ;
		}		

		if(transitionMenu.IsFin())
		{
			if(transitionBG.IsFin())
				m_bFin = true ;
			else
				transitionBG.FadeoutUpdate() ;
		}
		else 
			transitionMenu.FadeoutUpdate() ;
		
	}
	
}
