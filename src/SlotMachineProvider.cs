/**
 * 一般提供和版本相关的设定。
 */
using System;
using UnityEngine;
using Boo.Lang;
[Serializable]
public class SlotMachineProvider {
	/// <summary>
	/// Returns its argument unchanged, so callers can test a condition and log in one step; only a
	/// true value is logged, and mCount is shared with Log.
	/// </summary>
	public virtual bool Assert(bool isBug) {
		if(isBug) _Global.Log("slot,Assert:"+(mCount++)+", error occurs.");
		return isBug;
	}
	public virtual void Log(string message, string method, int Position){
		_Global.Log("slot,"+(mCount++)+", method"+method+"=>"+message+"pos:"+Position);
	}
    public virtual IScreenplay ProvideScreenplay(){	//返回基础逻辑，不然类里面获取不到逻辑
		return new SlotScreenplay();
	}
	public virtual double StartEvent() {
		return 0.5f;
	}
	
	/// <summary>
	/// Wraps cood into the range 0 to number: cood -250 with number 100 goes -150, -50, 50, and 230
	/// goes 130, 30; the upper wrap runs only when number is positive.
	/// </summary>
	public virtual double GetCoodinates(double cood,double number) {
		while (cood < 0) {
			cood += number;
		}
		if (number>0){
			while (cood >= number)
			{
				cood -= number;
			}
		}
		return cood;
	}
	/// <summary>
	/// x is centerX minus half the width and y is centerY plus half the height, so center (100,
	/// 200) with size 40 by 60 gives x 80, y 230.
	/// </summary>
	public virtual Rect CalculateRect(double centerX, double centerY, double width, double height)
	{
		Rect Rect=new Rect();
		Rect.x=(float)(centerX-0.5f*width);
		Rect.y=(float)(centerY+0.5f*height);
		Rect.width=(float)width;
		Rect.height=(float)height;
		return Rect;
	}

    /// <summary>
    /// Scales a screen point to a 640 by 960 space and flips y: on a 1280 by 1920 screen, (640,
    /// 480) becomes (320, 720).
    /// </summary>
    public virtual Vector2 TransCoordFromScrren(Vector2 v2)
    {
        v2.x = (v2.x / Screen.width) * 640f;
        v2.y = (v2.y / Screen.height) * 960f;
        v2.y = 960f - v2.y;
        return v2;
    }
     [NonSerialized]
     private static SlotMachineProvider mInstance = new SlotMachineProvider();
     public static SlotMachineProvider Instance()
     {
        return mInstance;
      }
    public virtual void SetEventID(string id)
    {
            eventid = id;
    }
    private string eventid = string.Empty;
    private int times;
    /// <summary>
    /// Writes i as text only when the current event info exists and already has slotTimes;
    /// OnSetTimes is called, with i, only in that case.
    /// </summary>
    public virtual void SetTimes(int i)
    {
        HashObject eventDetailInfo = EventCenter.getInstance().getCurEventDetailInfo() as HashObject;
        if (eventDetailInfo != null && eventDetailInfo["slotTimes"] != null)
        {
            eventDetailInfo["slotTimes"].Value = i + "";
            if (OnSetTimes != null)
            {
                OnSetTimes.Call(new object[] { i });
            }
        }
    }
    public ICallable OnSetTimes;
    public virtual string GetEventID()
    {
        return eventid;
    }
     /// <summary>
     /// Falls back to 0 when there is no event info or no slotTimes entry.
     /// </summary>
     public virtual int GetTimes()
    {
        HashObject eventDetailInfo = EventCenter.getInstance().getCurEventDetailInfo();
        if (eventDetailInfo != null)
        {
            if (eventDetailInfo["slotTimes"] != null)
            {
                return _Global.INT32(eventDetailInfo["slotTimes"]);
            }
        }
        return 0;
    }
    private int mCount = 0;
}
