/*
 * Queue item for one wilderness tile, filled from a seed slot and turned into the timer, text and
 * button state shown for it. mergeDataFrom reads the slot's fields and picks cooldown or
 * free-to-survey by comparing freezeEndTime with the current time. calcRemainingTime then builds
 * the labels for that status and moves an expired cooldown to free-to-survey.
 */
using System;

using UnityEngine;
using Boo.Lang;

[Serializable]
public class WildernessVO : QueueItem
{
	public int tileId;
	public int xCoord;
	public int yCoord;
	public int tileType;
	public int tileLevel;
	public int orgTileLevel;
	public int tileCityId;
	public int tileUserId;
	public int tileAllianceId;
	public int tileProvinceId;
	public int tileBlockId;
	public int tileStatus;
	public int inSurvey;
	public bool isActive = true;

	public override void mergeDataFrom(HashObject src)
	{
		rawData = src;
		classType = QueueType.WildernessQueue;
		endTime = getLong("freezeEndTime");
		needed = getLong("freezeNeedTimes");
		// startTime is derived from the end and duration: freezeEndTime 1000 and freezeNeedTimes
		// 300 give startTime 700.
		startTime = endTime - needed;
		this.id = tileId = getInt("tileId");
		xCoord = getInt("xCoord");
		yCoord = getInt("yCoord");
		tileType = getInt("tileType");
		tileLevel = getInt("tileLevel");
		orgTileLevel = getInt("orgTileLevel");
		tileCityId = getInt("tileCityId");
		tileUserId = getInt("tileUserId");
		tileAllianceId = getInt("tileAllianceId");
		tileProvinceId = getInt("tileProvinceId");
		tileBlockId = getInt("tileBlockId");
		tileStatus = (endTime <= GameMain.unixtime() ) ? Constant.WildernessState.FREETOSURVEY : Constant.WildernessState.DURINGCD;
		inSurvey = getInt("inSurvey");
		if(tileStatus == Constant.WildernessState.DURINGCD)
			isActive = false;
	}
	
	public override void calcRemainingTime()
	{
		timeRemaining = endTime - GameMain.unixtime();
		showTime = false;
		// status keeps the value from before the expiry check, so the call that flips an expired
		// cooldown to free-to-survey still builds cooldown labels; the next call builds the
		// free-to-survey ones.
		int status = tileStatus;
		if (status == Constant.WildernessState.DURINGCD) {
			if(timeRemaining < 0.5f) { 
				timeRemaining = 1;
				tileStatus = Constant.WildernessState.FREETOSURVEY;
			}
			showTime = true;
			showSpeedUp = true;
			btnStr = Datas.getArString("Common.Speedup");
			btnAction = "SPEEDUP";
			titleStr = Datas.getArString("OpenPalace.TileRecoveringVar", new UnityScript.Lang.Array(xCoord, yCoord));
		} else if (status == Constant.WildernessState.FREETOSURVEY) {
			timeRemaining = 1;
			if(inSurvey == 0)
				titleStr = Datas.getArString("Common.NoTilesRecovering", new UnityScript.Lang.Array(xCoord, yCoord));
			else
				titleStr = Datas.getArString("OpenPalace.Surveying", new UnityScript.Lang.Array(xCoord, yCoord));
			if(WildernessMgr.instance().canTileSurvey(tileType) == false)
				titleStr = 	Datas.getArString("Common.CannotSurveyVar", new UnityScript.Lang.Array(xCoord, yCoord));
			btnStr = Datas.getArString("Common.ManageButton");
			btnAction = "JUMPTOCASAL";
		} else if (status == Constant.WildernessState.UNCONQUERED) {
			timeRemaining = needed;
			titleStr = Datas.getArString("Common.Available");
			btnStr = Datas.getArString("Common.ManageButton");
			btnAction = "JUMPTOCASAL";
		} else if (status == Constant.WildernessState.DELETED) {
			timeRemaining = 0;
		}
	}
	public override void speed2EndTime(long neweta)
	{
		// Moves startTime by the same amount as endTime so the span stays the same: endTime 1000,
		// startTime 700 and neweta 900 give startTime 600.
		long timeSpeeded = endTime - neweta;
		endTime = neweta;
		startTime -= timeSpeeded;
	}
	
	public override bool willBeRemoveFromBar
	{
		get
		{
			// Only tiles still in cooldown stay on the bar.
			if (tileStatus == Constant.WildernessState.DURINGCD)
				return false;
			return true;
		}
	}
}
