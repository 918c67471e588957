/*
 * Keeps one shared instance that decides whether to show the join-alliance popup and sends the
 * create and join alliance operations to the alliance menu. getInstance builds the instance lazily
 * and registers a restart callback that clears it, so after a restart the next call starts again
 * with the popup disabled. setJoinAllianceTipEnable arms a one-shot flag, and popupJoinAllianceTip
 * consumes it, pushing the popup only for a player without an alliance. Both menu openers push
 * AllianceMenu with the value from hasAllianceBuilding, or show an error when that value is zero.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class JoinAllianceTip
{
	[NonSerialized]
	private static JoinAllianceTip instance = null;
	
	private bool isPopupTip;
	
	public JoinAllianceTip()
	{
		isPopupTip = false;
	}
	
	public static JoinAllianceTip getInstance()
	{
		if(RuntimeServices.EqualityOperator(instance, null))
		{
			instance = new JoinAllianceTip();
			// The callback is registered only when a new instance is built, so each instance
			// registers it once.
			GameMain.instance().resgisterRestartFunc( new ResetInstanceCallback() );
		}
		return instance;
	}
	
	public virtual void setJoinAllianceTipEnable( bool _isPop )
	{
		isPopupTip = _isPop;
	}
	
	public virtual void popupJoinAllianceTip()
	{
		JoinAllianceTip self_ = this;
		if(isPopupTip && !self_.hasJoinAlliance())
		{
			MenuMgr.getInstance().PushMenu("JoinAlliancePopupMenu", null, "trans_zoomComp");
		}
		// Cleared whether or not the menu was pushed, so each enable shows the popup at most once.
		isPopupTip = false;
	}
	
	public virtual void handleOperation( string OpName )
	{
		JoinAllianceTip self_ = this;
		string _OpName_ = OpName;
		if ( _OpName_ == "createAlli" ) 
		{
			self_.openCreateAllianceMenu();
		}
		else if ( _OpName_ == "joinAlli" ) 
		{
			self_.openJoinAllianceMenu();
		}
	}
	
	private void openCreateAllianceMenu()
	{
		JoinAllianceTip self_ = this;
		int allBuildingLevel = self_.hasAllianceBuilding();
		// Zero means no city yielded a positive count, so the build-an-embassy error is shown
		// instead of the menu.
		if(allBuildingLevel != 0)
		{
			Boo.Lang.Hash obj = new Boo.Lang.Hash();
			obj.Add("el", allBuildingLevel);
			obj.Add("submenu", "createAlli");
			object mapArgs = obj;
			MenuMgr.getInstance().PushMenu( "AllianceMenu", mapArgs );
		}
		else
		{
			ErrorDialog noEmbassyDlg = ErrorMgr.instance().m_errorDialog;
			ErrorMgr.instance().PushError("",Datas.getArString("Alliance.BuildAnEmbassy"));
		}
	}
	
	private void openJoinAllianceMenu()
	{
		JoinAllianceTip self_ = this;
		int allBuildingLevel = self_.hasAllianceBuilding();
		if(allBuildingLevel != 0)
		{
			Boo.Lang.Hash obj = new Boo.Lang.Hash();
			obj.Add("el", allBuildingLevel);
			obj.Add("submenu", "joinAlli");
			object mapArgs = obj;
			MenuMgr.getInstance().PushMenu( "AllianceMenu", mapArgs );
		}
		else
		{
			ErrorDialog noEmbassyDlg = ErrorMgr.instance().m_errorDialog;
			ErrorMgr.instance().PushError("",Datas.getArString("Alliance.BuildAnEmbassy"));
		}
	}
	
	private bool hasJoinAlliance()
	{
		bool aHasJoinAlliance = false;
		// Any id of zero or below counts as having no alliance.
		if( Alliance.getInstance().MyAllianceId() <= 0)
			aHasJoinAlliance = false;
		else
			aHasJoinAlliance = true;
		return aHasJoinAlliance;
	}
	
	private int hasAllianceBuilding()
	{
		int level;
		level = default(int);
		int buildingCount = 0;
		HashObject cities = GameMain.instance().getSeed();
		UnityScript.Lang.Array citylist = _Global.GetObjectValues( cities["cities"] );
		// Walks the values under the seed's cities key and stops at the first city whose count is
		// positive; returns 0 for an empty list or when no city gives a positive count.
		for(int i = 0; i < citylist.length; i++)
		{
			level = _Global.INT32((citylist[i] as HashObject)[RuntimeServices.op_Addition(_Global.ap,0)]);
			buildingCount = Building.instance().getCountForType(Constant.Building.EMBASSY, level); 
			if(buildingCount > 0)
				break;
		}
		return buildingCount;
	}
	
	private class ResetInstanceCallback : Boo.Lang.ICallable
	{
		public object Call( object[] args )
		{
			instance = null;
			return null;
		}
	}
}
