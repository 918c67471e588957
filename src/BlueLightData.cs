using System;

/// <summary>
/// The blue light offer of the payment screens: gems bought so far (cur) toward the goal (max),
/// from the seed's and payment replies' "blueLight" ({cur, max, showIcon}). showIcon puts its
/// button on the main chrome until the player opens it from there (hide_flag).
/// </summary>
[Serializable]
public class BlueLightData
{
	public long cur;
	public long max;
	public bool showIcon;
	// Set when the offer is opened from the main chrome's button.
	public bool hide_flag;

	public virtual void init(HashObject seed)
	{
		cur = max = 0;
		showIcon = false;
		hide_flag = false;
		updateWithData(seed == null ? null : seed["blueLight"]);
	}

	public virtual void updateWithData(HashObject data)
	{
		if (data == null)
			return;
		if (data["cur"] != null)
			cur = _Global.INT64(data["cur"]);
		if (data["max"] != null)
			max = _Global.INT64(data["max"]);
		if (data["showIcon"] != null)
			showIcon = _Global.GetBoolean(data["showIcon"]);
	}

	/// <summary>
	/// The offer was opened from the main chrome: once seen, its button goes away.
	/// </summary>
	public virtual void openWithMainChrome()
	{
		if (hide_flag)
			showIcon = false;
	}
}
