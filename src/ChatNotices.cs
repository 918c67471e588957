using System;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The sale notices of the seed's chatSales ([{saleId, title, detail, image, destination, urgent,
/// startTime, endTime}...]): the ones running now, the one the chat bar shows (the next every
/// SHOW_SECONDS) and the urgent one for the main screen.
/// </summary>
public class ChatNotices
{
	public const double SHOW_SECONDS = 10;

	private static ChatNotices singleton;
	private Array notices = new Array();
	private int current;
	private double shownFor;

	public static ChatNotices instance()
	{
		if (singleton == null)
		{
			// Amid a restart (the old GameMain gone, the new scene's not yet awake; MenuMgr still
			// updates) a blank one serves and is not kept.
			if (GameMain.instance() == null)
				return new ChatNotices();
			singleton = new ChatNotices();
			// A restart (another world or player) starts with no notices.
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate { singleton = null; return null; }));
		}
		return singleton;
	}

	public void InitChatNotices()
	{
		notices = new Array();
		HashObject seed = GameMain.instance().getSeed();
		foreach (HashObject data in _Global.GetObjectValues(seed == null ? null : seed["chatSales"]))
			notices.Add(new Notice(data));
		current = 0;
		shownFor = 0;
	}

	// The notices running now, in the seed's order.
	public Array GetNoticesList()
	{
		Array running = new Array();
		long now = GameMain.unixtime();
		foreach (Notice notice in notices)
			if (notice.IsRunning(now))
				running.Add(notice);
		return running;
	}

	public Notice GetCurrentNotice()
	{
		Array running = GetNoticesList();
		return running.length == 0 ? null : running[current % running.length] as Notice;
	}

	public Notice UrgentNotice
	{
		get
		{
			foreach (Notice notice in GetNoticesList())
				if (notice.Urgent)
					return notice;
			return null;
		}
	}

	public void Update(double deltaTime)
	{
		shownFor += deltaTime;
		if (shownFor < SHOW_SECONDS)
			return;
		shownFor = 0;
		current++;
	}
}
