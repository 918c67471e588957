/*
 * Wraps a GearInformationTip popup that shows an Arm, and tracks whether its line-in has finished.
 * Init wires the tip's line-in and line-out callbacks. ShowTip and CloseTip start showing or
 * hiding the tip and clear the finished flag, which OnInFinish sets once the tip reports the
 * line-in end. When the tip reports the line-out end, OnOutFinish hides it and frees its
 * resources.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


/// <summary>
/// 팝업 창 선택된 대상에 대한 정보
/// </summary>
[System.Serializable]
public class GearArmTip {

	public GearInformationTip tip;	
	
	#region Member
	
	/// <summary>
	/// True from the tip's line-in callback until the next ShowTip or CloseTip.
	/// </summary>
	bool isInFinish;	
	
	#endregion
	
	public GearArmTip()
	{
	}
	
	#region Callback Functions
	
	public virtual void Init()
	{
		tip.Init();
		tip.SetVisible(false);
		tip.OnLineInFinish = OnInFinish;
		tip.OnLineOutFinish = OnOutFinish;
		isInFinish = false;
	}
	
	public virtual bool IsShowTip()
	{
		return tip.isVisible();
	}
	
	public virtual void ShowTip(Arm arm)
	{
		tip.Show();
		tip.SetVisible(true);
		tip.TheArm = arm;	// 아머 설정을 가장 뒤로 옮김
		isInFinish = false;
	}
	
	public virtual void SetIsShowCompare(bool show)
	{
		tip.SetIsShowCompare(show);
	}
	
	public virtual void CloseTip()
	{
		tip.Hide();
		isInFinish = false;
	}
	
	public virtual bool IsInFinish()
	{
		return isInFinish;
	}
	
	protected virtual void OnInFinish()
	{
		isInFinish = true;		
	}	

	protected virtual void OnOutFinish()
	{
		tip.SetVisible(false);
		tip.DestroyResource();
	}
	
	public virtual void Draw()
	{
		tip.Draw();
	}
	
	public virtual void OnPopOver()
	{
		tip.OnPopOver();	
	}
	
	#endregion	
	
}
