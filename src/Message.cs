using System.Collections;
using Boo.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The mail service: the headers of the inbox (system and player letters), the outbox and the
/// battle reports, fetched from the server a box at a time (only what is newer than the newest
/// header held), the full text of a letter or report on demand, sending a letter, and the counts
/// the mail button and the lists show.
/// </summary>
public class Message
{
	private static Message singleton;

	// Headers (HashObject), newest first.
	private Array inbox = new Array();
	private Array outbox = new Array();
	private Array reports = new Array();
	// "<boxType>:<id>" of the letters and reports deleted on the server: they are listed and counted
	// no more (the headers stay, so the lists' indexes hold).
	private Hashtable deleted = new Hashtable();
	private MessageStatistics statistics = new MessageStatistics();

	public static Message getInstance()
	{
		if (singleton == null)
		{
			singleton = new Message();
			// A restart (another world or player) starts with no headers.
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate { singleton = null; return null; }));
		}
		return singleton;
	}

	public MessageStatistics MessageStatistics
	{
		get { return statistics; }
	}

	/// <summary>
	/// Fetches the system letters (isSys) or the player letters newer than those held, then calls
	/// done.
	/// </summary>
	public void DownLoadInboxs(bool isSys, ICallable done)
	{
		int fromId = isSys ? statistics.SysMaxId : statistics.InboxMaxId;
		DownLoad("inbox", isSys, fromId, inbox, done);
	}

	public void DownLoadOutboxs(ICallable done)
	{
		DownLoad("outbox", false, statistics.OutboxMaxId, outbox, done);
	}

	public void DownLoadReports(ICallable done)
	{
		DownLoad("report", false, statistics.ReportMaxId, reports, done);
	}

	// Request: boxType, isSys (1/0), fromId. Reply: "messages", the new headers.
	private void DownLoad(string boxType, bool isSys, int fromId, Array box, ICallable done)
	{
		WWWForm form = new WWWForm();
		form.AddField("boxType", boxType);
		form.AddField("isSys", isSys ? 1 : 0);
		form.AddField("fromId", fromId);
		UnityNet.DoRequest("getMessageHeaders.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			if (!_Global.GetBoolean(result["ok"]))
				return;
			foreach (HashObject header in _Global.GetObjectValues(result["messages"]))
			{
				if (boxType == "inbox")
					header["isSys"] = new HashObject(isSys ? 1 : 0);
				AddHeader(box, header);
			}
			UpdateStatistics();
			if (done != null)
				done.Call(new object[0]);
		}), null);
	}

	// Reports are keyed "rid", letters "messageId".
	private static int IdOf(HashObject header)
	{
		return _Global.INT32(header["rid"] != null ? header["rid"] : header["messageId"]);
	}

	// Newer first: by unixTime where the headers have it (system and player letters are numbered
	// apart), then by id.
	private static bool IsNewer(HashObject a, HashObject b)
	{
		long ta = _Global.INT64(a["unixTime"]);
		long tb = _Global.INT64(b["unixTime"]);
		return ta != tb ? ta > tb : IdOf(a) > IdOf(b);
	}

	/// <summary>
	/// Keeps the box newest first; a header already held is replaced.
	/// </summary>
	private void AddHeader(Array box, HashObject header)
	{
		for (int i = box.length - 1; i >= 0; i--)
		{
			HashObject held = box[i] as HashObject;
			if (IdOf(held) == IdOf(header) && _Global.INT32(held["isSys"]) == _Global.INT32(header["isSys"]))
				box.RemoveAt(i);
		}
		int at = 0;
		while (at < box.length && IsNewer(box[at] as HashObject, header))
			at++;
		box.Splice(at, 0, header);
	}

	/// <summary>
	/// boxType: "inbox", "system", "outbox" or "report".
	/// </summary>
	public bool IsDeleted(string boxType, int id)
	{
		return deleted.ContainsKey(boxType + ":" + id);
	}

	/// <summary>
	/// The letters or reports ids ("1,2") of the box that the server has deleted.
	/// </summary>
	public void Deleted(string boxType, string ids)
	{
		foreach (string id in ids.Split(','))
			deleted[boxType + ":" + id] = true;
		UpdateStatistics();
	}

	private void UpdateStatistics()
	{
		statistics.AllInboxCount = 0;
		statistics.AllOutBoxCount = 0;
		statistics.AllReportCount = 0;
		statistics.UnReadInobxCount = 0;
		statistics.UnReadReportCount = 0;
		statistics.InboxMaxId = 0;
		statistics.SysMaxId = 0;
		foreach (HashObject header in inbox)
		{
			if (_Global.INT32(header["isSys"]) == 1)
				statistics.SysMaxId = System.Math.Max(statistics.SysMaxId, IdOf(header));
			else
				statistics.InboxMaxId = System.Math.Max(statistics.InboxMaxId, IdOf(header));
			if (IsDeleted(_Global.INT32(header["isSys"]) == 1 ? "system" : "inbox", IdOf(header)))
				continue;
			statistics.AllInboxCount++;
			if (_Global.INT32(header["messageRead"]) == 0)
				statistics.UnReadInobxCount++;
		}
		statistics.ReportMaxId = 0;
		foreach (HashObject header in reports)
		{
			statistics.ReportMaxId = System.Math.Max(statistics.ReportMaxId, IdOf(header));
			if (IsDeleted("report", IdOf(header)))
				continue;
			statistics.AllReportCount++;
			if (_Global.INT32(header["messageRead"]) == 0)
				statistics.UnReadReportCount++;
		}
		statistics.OutboxMaxId = 0;
		foreach (HashObject header in outbox)
		{
			statistics.OutboxMaxId = System.Math.Max(statistics.OutboxMaxId, IdOf(header));
			if (!IsDeleted("outbox", IdOf(header)))
				statistics.AllOutBoxCount++;
		}
	}

	/// <summary>
	/// The header at index (newest first) of the inbox, the reports, or else the outbox; null past
	/// the end.
	/// </summary>
	public HashObject getMessageHeader(int type, int index)
	{
		Array box = type == EmailMenu.INBOX_TYPE ? inbox : type == EmailMenu.REPORT_TYPE ? reports : outbox;
		if (index < 0 || index >= box.length)
			return null;
		return box[index] as HashObject;
	}

	private void MarkRead(Array box, int id, bool isSys)
	{
		foreach (HashObject header in box)
			if (IdOf(header) == id && (box != inbox || _Global.INT32(header["isSys"]) == (isSys ? 1 : 0)))
				header["messageRead"] = new HashObject(1);
		UpdateStatistics();
	}

	/// <summary>
	/// Fetches a letter of the box ("inbox" or "outbox") and hands the reply
	/// (messageBody, and isInvitation / destination / displayTxt when the letter has them) to
	/// resultFunc; the letter counts as read from then on.
	/// </summary>
	public void view(string boxType, int messageId, ICallable resultFunc, bool isSys)
	{
		WWWForm form = new WWWForm();
		form.AddField("boxType", boxType);
		form.AddField("messageId", messageId);
		form.AddField("isSys", isSys ? 1 : 0);
		UnityNet.DoRequest("viewMessage.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			if (!_Global.GetBoolean(result["ok"]))
				return;
			MarkRead(boxType == "outbox" ? outbox : inbox, messageId, isSys);
			resultFunc.Call(new object[] { result });
		}), null);
	}

	/// <summary>
	/// Fetches the battle report rid as seen from side (attacker or defender) and hands it to
	/// successFunc; the report counts as read from then on.
	/// </summary>
	public void viewMarchReport(int reportId, int side, ICallable successFunc)
	{
		WWWForm form = new WWWForm();
		form.AddField("rid", reportId);
		form.AddField("side", side);
		UnityNet.DoRequest("viewReport.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			if (!_Global.GetBoolean(result["ok"]))
				return;
			MarkRead(reports, reportId, false);
			successFunc.Call(new object[] { result });
		}), null);
	}

	/// <summary>
	/// Sends a letter to the player named toName; resultFunc gets the reply, ok or not. A letter sent
	/// is in the outbox: its header is fetched before resultFunc hears of it.
	/// </summary>
	public void SendMessage(string toName, string subject, string body, ICallable resultFunc)
	{
		WWWForm form = new WWWForm();
		form.AddField("toName", toName);
		form.AddField("subject", subject);
		form.AddField("message", body);
		UnityNet.DoRequest("sendMessage.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
				DownLoadOutboxs(new CompilerGenerated.NoArgHandler(delegate() { resultFunc.Call(new object[] { result }); }));
			else
				resultFunc.Call(new object[] { result });
		}), null);
	}
}
