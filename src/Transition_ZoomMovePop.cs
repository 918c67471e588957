/*
 * Zooms a menu out from, or back into, a screen point. The x position is eased with SmoothDamp,
 * and the scale is the fraction of the horizontal distance covered, which also drives alpha and
 * the y position. StartTrans stores the menus and their rects, SetStartPos picks the origin, and
 * each FadeinUpdate or FadeoutUpdate call advances one frame until m_bFin is set.
 */
using UnityEngine;

[System.Serializable]
public class Transition_ZoomMovePop:Transition
{

	private float moveSpeed ;
	private float startAlpha ;
	
	private Vector2 curPos ;
	private Vector2 tarPos ;
	private Vector2 startPos ;
	private Rect rect ;

	private float scale ;
	private bool hasSetPos ;
	
	public Transition_ZoomMovePop()
	{
		moveSpeed = 10 ;
		startAlpha = 0.3f ;
	}
	
	public override void StartTrans(UIObject curMenu,UIObject nextMenu)
	{
		m_nextMenu = nextMenu ;
		m_curMenu = curMenu ;
		if(nextMenu != null)
			rectNextMenu = nextMenu.rect ;
		if(curMenu != null)
			rectCurMenu = curMenu.rect ;
		m_bFin = false;
		hasSetPos = false ;
	}
	
	public override void SetStartPos(Vector2 _pos)
	{
		startPos = _pos ;
		// Vector2.zero means no origin was given, so the screen centre is used.
		if(startPos == Vector2.zero)
		{
			startPos = new Vector2(KBN.MenuMgr.SCREEN_WIDTH * 0.5f, KBN.MenuMgr.SCREEN_HEIGHT * 0.5f );
		}
	}
	
	public override void FadeinUpdate()
	{
		if(IsFin())
			return ;

		if(!hasSetPos)
		{
			curPos = startPos ;
			tarPos = new Vector2(rectNextMenu.x, rectNextMenu.y);
			rect.width = rectNextMenu.width ;
			rect.height = rectNextMenu.height ; 
			hasSetPos = true ;
		}
		// moveSpeed is passed by ref as SmoothDamp's current velocity, so it changes every frame
		// and is not reset by StartTrans; the smoothing time is 0.07 seconds and the speed is
		// capped at 2000.
		curPos.x = Mathf.SmoothDamp(curPos.x, tarPos.x,ref moveSpeed,0.07f,2000) ;
		// Within 1 pixel of the target the menu snaps to full scale; otherwise, with start x 400,
		// target 100 and current 250, scale is 150 / 300 = 0.5.
		if (Mathf.Abs(curPos.x - tarPos.x) < 1) 
		{
			scale = 1 ;
			curPos = tarPos ;
		}	
		else scale = (startPos.x - curPos.x) / (startPos.x - tarPos.x);
		
		m_nextMenu.SetScale(scale) ;
		// Alpha follows scale but never drops below startAlpha (0.3).
		if(scale < startAlpha)
			m_nextMenu.SetColor(new Color(1,1,1,startAlpha)) ;
		else
			m_nextMenu.SetColor(new Color(1,1,1,scale)) ;
		if(scale < 1)
		{
			// y moves by the same fraction, and both coordinates are divided by scale before being
			// written, so curPos.x 250 at scale 0.5 gives rect.x 500.
			curPos.y = startPos.y -scale * (startPos.y - tarPos.y);
			rect.x = curPos.x/scale ;
			rect.y = curPos.y/scale ;
			m_nextMenu.rect = rect ;
		}
		else
		{
			rect.x = rectNextMenu.x ;
			rect.y = rectNextMenu.y ;
			m_nextMenu.rect = rect ;
			m_nextMenu.SetDisabled(false) ;
			m_curMenu = null;
			m_nextMenu = null ;
			m_bFin = true ;
		}
	}
	
	public override void FadeoutUpdate()
	{
		if(IsFin())
			return ;

		if(!hasSetPos)
		{
			curPos = new Vector2(rectCurMenu.x, rectCurMenu.y);
			tarPos = startPos ;
			rect.width = rectCurMenu.width ;
			rect.height = rectCurMenu.height ; 
			hasSetPos = true ;
		}
		curPos.x = Mathf.SmoothDamp(curPos.x, tarPos.x,ref moveSpeed,0.07f) ;
		// On fade-out, scale is the share of the distance still left to startPos, so it falls from
		// 1 at the menu's original x toward 0 at the origin.
		scale = (startPos.x-curPos.x)/(startPos.x - rectCurMenu.x);
		curPos.y = startPos.y -scale * (startPos.y - rectCurMenu.y);
		// On arrival the menu is hidden and its stored rect written back, so the next show starts
		// from that layout.
		if (Mathf.Abs(curPos.x - tarPos.x) < 1)
		{
			if(m_nextMenu)
				m_nextMenu.SetDisabled(false) ;
			m_curMenu.SetVisible(false) ;
			m_curMenu.rect = rectCurMenu;
			m_curMenu = null;
			m_nextMenu = null ;
			m_bFin = true ;
		}
		else
		{
			if(scale < startAlpha)
				m_curMenu.SetColor(new Color(1,1,1,startAlpha)) ;
			else
				m_curMenu.SetColor(new Color(1,1,1,scale)) ;	
			m_curMenu.SetScale(scale) ;
			rect.x = curPos.x /scale ;
			rect.y = curPos.y /scale ;
			m_curMenu.rect = rect ;
		}		
	}
}
