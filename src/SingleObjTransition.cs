/*
 * Slides one UIObject horizontally. BeginPush moves it from the screen width to 0, and BeginPop
 * moves it from 0 to the screen width; both notify a SubMenu at the start. Update must then be
 * called every frame. It moves the object by the speed until the object passes the end point,
 * snaps it there, drops the object and calls the end delegate once.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class SingleObjTransition
{
	protected UIObject			currUIObj;
	
	protected int					fadeinSpeed;
	protected Vector3				startPoint;
	
	protected Vector3				endPoint;
	protected bool					isPush;
	
	protected ICallable endDelegate;
	
	public SingleObjTransition ()
	{
		fadeinSpeed = 90;
		startPoint	= Vector3.zero;
		endPoint    = Vector3.zero;
		isPush 		= true;
	}
	
	public virtual object Speed{
		set{
			fadeinSpeed = (int)value;	
		}
	}
	
	public virtual void BeginPush (UIObject obj, object @params, ICallable endDel)
	{
		isPush 		= true;
		// Both Begin methods reset the speed to 180, so a value set earlier through Speed or in
		// the constructor is overwritten.
		fadeinSpeed = 180;
		startPoint.x = KBN.MenuMgr.SCREEN_WIDTH;
		endPoint.x	= 0;
		currUIObj 	= obj;
		currUIObj.SetVisible (true);
		currUIObj.rect.x = startPoint.x;
		endDelegate	= endDel;
		
		if(obj is SubMenu){
			(obj as SubMenu).OnPush(@params);
		}
	}
	
	public virtual void BeginPop (UIObject obj, ICallable endDel)
	{
		isPush 		= false;
		fadeinSpeed = 180;
		startPoint.x = 0;
		endPoint.x	= KBN.MenuMgr.SCREEN_WIDTH;
		currUIObj 	= obj;
		currUIObj.SetVisible (true);
		currUIObj.rect.x = startPoint.x;
		endDelegate	= endDel;
		
		if(obj is SubMenu){
			(obj as SubMenu).OnPop();
		}
	}
	
	public virtual void Update ()
	{	
		if (null == currUIObj)	return;
		
		// Tracing a push from 960 at 180: 780, 600, and so on down to 60, then -120, which counts
		// as reached, so it snaps to 0 and the callback runs.
		if (!IsReach ()) {
			int step = isPush ? -fadeinSpeed : fadeinSpeed;
			currUIObj.rect.x += step;
		} else {
			currUIObj.rect.x = endPoint.x;
			currUIObj = null;
			
			if (null != endDelegate) {
				endDelegate.Call (new object[0]);
			}
		}
	}
	
	/// <summary>
	/// The end counts as reached only when the object is strictly past it, so landing exactly on
	/// the end point takes one more step before the snap.
	/// </summary>
	private  bool IsReach ()
	{
		// Reach
		return isPush ? currUIObj.rect.x < endPoint.x : currUIObj.rect.x > endPoint.x;

	}
}
