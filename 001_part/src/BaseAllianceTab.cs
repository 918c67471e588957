using System;
using UnityEngine;

/// <summary>
/// Tab base that hosts its own navigator stack and keeps the title in step with pushes and pops.
/// </summary>
[System.Serializable]
public class BaseAllianceTab : UIObject {
	protected NavigatorController nc;
    protected MenuHead menuHead;
	public override void Init()
	{
		nc = new NavigatorController();
		nc.Init();
		// Both hooks refresh the title, so subclasses only need to override updateTitle.
		nc.popedFunc = popedFunc;
		nc.pushedFunc = pushedFunc;
	}
	
	public override void onShow()
	{
		updateTitle();
	}
    public override void setMenuHead(MenuHead mh){
        this.menuHead = mh;
    }
	public override void showRoot()
	{
		if (nc != null)
		{
			nc.pop2Root();
		}
	}
	
	public override int Draw()
	{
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

	protected  override void popedFunc(NavigatorController nc)
	{
		updateTitle();
	}
	protected override void pushedFunc(NavigatorController nc)
	{
		updateTitle();
	}
	
	protected override void updateTitle()   { }

    public override NavigatorController getmyNacigator()
    {
        return nc;
    }

    public override bool OnBackButton()
    {
        if (getmyNacigator() == null)
        {
            return false;
        }
        // With one screen or none on the stack there is nothing to pop, so false lets the back
        // press go elsewhere.
        if (getmyNacigator().NCStack.length <= 1)
        {
            return false;
        }
        getmyNacigator().pop();
        return true;
    }
	
}
