/*
 * Base for alliance tabs that each hold their own stack of views in a NavigatorController. Init
 * creates the controller and routes its push and pop callbacks to updateTitle, which subclasses
 * override. Draw, Update and FixedUpdate forward to the controller, and OnBackButton pops one view
 * while more than the root is stacked.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BaseAllianceTab : UIObject {
	protected NavigatorController nc;
    protected MenuHead menuHead;
	public override void Init()
	{
		// Init must run before Draw, because Draw uses nc without a null check.
		nc = new NavigatorController();
		nc.Init();
		nc.popedFunc = popedFunc;
		nc.pushedFunc = pushedFunc;
	}
	
	public virtual void onShow()
	{
		updateTitle();
	}
    public virtual void setMenuHead(MenuHead mh){
        this.menuHead = mh;
    }
	public virtual void showRoot()
	{
		if (nc != null)
		{
			nc.pop2Root();
		}
	}
	
	public override int Draw()
	{
		// The group makes the controller's items draw relative to this tab's rect.
		GUI.BeginGroup(rect);
		nc.DrawItems();
		GUI.EndGroup();
		return 0;
	}
	
	public override void FixedUpdate()
	{
        if (nc!=null)
        {
            nc.u_FixedUpdate();
        }
	}
	public override void Update ()
	{
        if (menuHead)
        {
            menuHead.Update();
        }
		if (nc!=null)
		{
			nc.u_Update();
		}
	}

	protected  virtual void popedFunc(NavigatorController nc)
	{
		updateTitle();
	}
	protected virtual void pushedFunc(NavigatorController nc)
	{
		updateTitle();
	}
	
	protected virtual void updateTitle()   { }

    public virtual NavigatorController getmyNacigator()
    {
        return nc;
    }

    /// <summary>
    /// Returns false when there is no controller or only the root view is stacked, which leaves the
    /// back press for the caller to handle. Otherwise it pops one view and reports that it handled
    /// the press.
    /// </summary>
    public virtual bool OnBackButton()
    {
        if (getmyNacigator() == null)
        {
            return false;
        }
        if (getmyNacigator().NCStack.length <= 1)
        {
            return false;
        }
        getmyNacigator().pop();
        return true;
    }
	
}
