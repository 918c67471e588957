using System;

/// <summary>
/// One timed job shown in the queue bar: a building, a research, a training, a march, a scout or a
/// wild tile. Subclasses fill it from server data (mergeDataFrom) and decide what the bar shows.
/// </summary>
[Serializable]
public class QueueItem
{
	public int id;
	public int cityId;
	public int itemType;
	public int level;
	public string itemName;

	public long startTime;
	public long endTime;
	public long needed;
	public long timeRemaining;

	public QueueType classType;

	public string titleStr;
	public bool showTime = true;
	public bool showSpeedUp = true;
	public string btnStr;
	public string btnAction;
	public bool showExtraButton;
	public string extraBtnStr;
	public string extraBtnAction;

	public int help_cur;
	public int help_max;
	public bool helpNeedCheck;
	protected bool helpAsked;

	public HashObject rawData;

	public virtual void mergeDataFrom(HashObject src)
	{
		rawData = src;
	}

	/// <summary>
	/// needed is the whole span and timeRemaining what is left of it, e.g. start 1000, end 1600 read
	/// at 1450 gives 600 and 150; once the end has passed timeRemaining is zero or less.
	/// </summary>
	public virtual void calcRemainingTime()
	{
		needed = endTime - startTime;
		timeRemaining = endTime - GameMain.unixtime();
	}

	public virtual bool willBeRemoveFromBar
	{
		get { return timeRemaining <= 0; }
	}

	/// <summary>
	/// The new end time moves the start back by the same amount, so the span stays as it was.
	/// </summary>
	public virtual void speed2EndTime(long neweta)
	{
		long saved = endTime - neweta;
		endTime = neweta;
		startTime -= saved;
		calcRemainingTime();
	}

	/// <summary>
	/// Alliance help can be asked once per job, while it runs and the helpers' limit is not reached.
	/// </summary>
	public virtual bool canUseHelp()
	{
		return !helpAsked && help_cur < help_max && timeRemaining > 0;
	}

	public virtual void helpSended()
	{
		helpAsked = true;
	}

	public virtual int getInt(string key)
	{
		return _Global.INT32(rawData == null ? null : rawData[key]);
	}

	public virtual long getLong(string key)
	{
		return _Global.INT64(rawData == null ? null : rawData[key]);
	}

	public virtual string getString(string key)
	{
		return _Global.GetString(rawData == null ? null : rawData[key]);
	}
}
