/*
 * Throttles a general's gear saves and gear mounts to the server. Callers queue Knight and Arm
 * objects, and Update, run each frame, sends at most one of each per Constant.Gear.NetInterval
 * seconds. A success reply resyncs the shared GearWeaponry from its seed. A failure re-parses
 * GearWeaponry, and a failed save also notifies listeners through the public callable fields.
 * Skill unlocks skip the queues and write the reply back into the arm.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 名将服务器端 战将换装及备件安装
/// </summary>
[System.Serializable]
public class GearNet
{
	[System.NonSerializedAttribute]
	private	static	GearNet			sInstance = new GearNet();
	/// <summary>
	/// The single shared instance, created when the class loads.
	/// </summary>
	public	static	GearNet			Instance() { return sInstance; }	
	/// <summary>
	/// 战将更新队列
	/// </summary>
	Queue<Knight>	knights = new Queue<Knight>();
	double time				= 0;
	
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 战将挂载备件队列
	/// </summary>
	Queue<Arm>		mounts = new Queue<Arm>();
	
	/// <summary>
	/// 战将解锁技能成功时触发的事件,主要用于武将技能窗口解锁技能事件
	/// </summary>
	public	Boo.Lang.ICallable OnUnLockOK = null; 
	/// <summary>
	/// 战将解锁技能失败时触发的事件
	/// </summary>
	public	Boo.Lang.ICallable OnUnLockNotOK = null;
	/// <summary>
	/// 战将换装保存错误时触发的事件用来加载战将备件信息
	/// </summary>
	public	Boo.Lang.ICallable OnAfterKnightError = null;
	
	/// <summary>
	/// Wraps a parameterless System.Action as a Boo ICallable so ErrorMgr can invoke ClickError;
	/// Call ignores its arguments and returns null.
	/// </summary>
	private sealed class CallableAction : Boo.Lang.ICallable
	{
		private System.Action action;
		public CallableAction(System.Action action)
		{
			this.action = action;
		}
		public object Call(object[] args)
		{
			action();
			return null;
		}
	}
	
	public virtual	void	Update()
	{
		time += Time.deltaTime;
		if (time < Constant.Gear.NetInterval)
		{
			return;
		}
		
		// Resetting to zero drops any overshoot. With an interval of 1 and frames of 0.3 s, a send
		// happens at 1.2 s and the count restarts from 0.
		time = 0;
		if (knights != null && knights.Count > 0)
		{
			Knight knight = knights.Dequeue();
			if (knight != null)
				KnightGearSave(knight);
		}
		if (mounts != null && mounts.Count > 0)
		{
			Arm arm = mounts.Dequeue();
			if (arm != null)
				knightGearMount(arm);
		}
	}
	
	public virtual void EnKnightQueue(Knight knight)
	{
		// Contains skips a knight already waiting, so queuing it twice before it is sent gives a
		// single save.
		if (!knights.Contains(knight))
			knights.Enqueue(knight);
	}
	
	public virtual void EnMountQueue(Arm arm)
	{
		if (!mounts.Contains(arm))
			mounts.Enqueue(arm);
	}
	public	virtual	void	knightGearList()
	{
		// The weaponry is emptied before the request; getArmsListOK refills it and only then
		// initialises GearReport.
		GearManager.Instance().GearWeaponry.Clear();		
		UnityNet.knightGearList(getArmsListOK);
	}
	private void getArmsListOK(HashObject seed)
	{
		((IParser)GearManager.Instance().GearWeaponry).Parse(seed);
		GearReport.Instance().Init();
	}
	
	public virtual void	KnightGearSave(Knight knight)
	{
		UnityNet.KnightGearSave(knight, gearKnightSave,gearKnightUnSave);
	}	
	private void gearKnightSave(HashObject seed)
	{
		GearManager.Instance().GearWeaponry.SynSeed();
	}
	private void gearKnightUnSave(string msg, string errorCode)
	{
		Rect size = new Rect(0, 0, 500, 250);
		// The popup's OK button runs ClickError.
		ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_3121"), false, Datas.getArString("Common.OK"), new CallableAction(ClickError), size);
	}
	void ClickError()
	{
		// Rebuilds the weaponry before OnAfterKnightError fires, so listeners reload already
		// rebuilt data.
		GearManager.Instance().GearWeaponry.Parse();
		if(OnAfterKnightError!=null)
			OnAfterKnightError.Call(new object[0]);
	}
	public	virtual	void	knightGearMount(Arm arm)
	{
		if(arm==null)
			return;
		if(arm.Skills==null)
			return;
		// Sends each skill's Stone in skill order; an arm with null Skills sends nothing.
		knightGearMount(arm.PlayerID,(from skill in arm.Skills select skill.Stone).ToArray());
	}
	/// <summary>
	/// 武将装备备件
	//	uniqId 备件唯一编号
	//	ids 宝石顺序标识
	/// </summary>
	private	void	knightGearMount(int uniqId,int[] ids)
	{
		UnityNet.knightGearMount(uniqId,ids,MountOK,MountError);
	}
	
	private void MountOK(HashObject seed)
	{
		GearManager.Instance().GearWeaponry.SynSeed();
	}
	
	private void MountError(string msg, string errorCode)
	{
		GearManager.Instance().GearWeaponry.Parse();
	}
	
	/// <summary>
	/// 装备备件解锁技能
	/// </summary>
	public	virtual	void	knightGearUnlockSkill(int uniqId,int[] ids)
	{	
		UnityNet.knightGearUnlockSkill(uniqId,ids,UnlockOK,OnUnLockNotOK);
	}
	
	private void UnlockOK(HashObject seed)
	{
		if(seed["uniqId"]==null)
			return;
		if(seed["currentExp"]==null)
			return;
		int pId = _Global.INT32(seed["uniqId"]);
		Arm arm = GearManager.Instance().GearWeaponry.GetArm(pId);
		if(arm==null)
			return;
		double currentExp = _Global.INT32(seed["currentExp"]);	
		// Listeners get the arm's old Experence with the new currentExp, for example 40 and 75,
		// because the arm is updated only afterwards.
		if (OnUnLockOK!=null)
			OnUnLockOK.Call(new object[]{pId,arm.Experence,currentExp});
		arm.StarLevel			= _Global.INT32(seed["currentLevel"]);			
		arm.Experence			= _Global.INT32(seed["currentExp"]);
		arm.ToExperence			= _Global.INT32(seed["toExp"]);
		arm.SynSeed();
	}
}
