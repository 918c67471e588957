/*
 * Holds the author, world id and highest chat id for maintenance chat, and sends get and send
 * requests through UnityNet. The private constructor fills the author from the user name and the
 * world id from Datas. Each successful get response advances the stored chat id and refreshes the
 * author and world before the caller's callback runs.
 */
using System;

[System.Serializable]
public class MaintenanceChat {
	[System.NonSerialized]
	static MaintenanceChat singleton;
	
	private string m_Author;
	private int m_WorldId;
	private string m_MaxChatId;
	
	/// <summary>
	/// Init runs only here, so the author and world id are captured when the instance is first
	/// created.
	/// </summary>
	private MaintenanceChat()
    {
		this.Init();
	}
	
	/// <summary>
	/// Lazily creates the instance and registers a restart callback that nulls it, so a restart
	/// captures the user name and world again.
	/// </summary>
	public static MaintenanceChat getInstance () {
		if(singleton == null)
        {
            singleton = new MaintenanceChat();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate { singleton = null; return null; }));
        }
		return singleton;
	}
	
	private void Init()
	{
		if(string.IsNullOrEmpty(m_Author))
			this.m_Author = GameMain.instance().getUserName();
		this.m_WorldId = Datas.instance().worldid();
	}
	
	public virtual string getAuthor() {
		return this.m_Author;
	}
	
	public virtual void setAuthor(string author) {
		this.m_Author = author;
	}
	
	public virtual int getWorldId() {
		return this.m_WorldId;
	}
	
	public virtual void setWorldId(int worldId) {
		this.m_WorldId = worldId;
	}
	
	public virtual string getMaxChatId() {
		return this.m_MaxChatId;
	}
	
	/// <summary>
	/// Keeps the largest id seen by numeric value. For example, with "120" stored, "95" is ignored
	/// and "130" replaces it.
	/// </summary>
	public virtual void setMaxChatId(string chatId) {
		if(_Global.INT32(chatId) > _Global.INT32(this.m_MaxChatId)) {
			this.m_MaxChatId = chatId;
		}
	}
	
	/// <summary>
	/// Sends "get" with the author, the world id as a string, and the highest chat id. No error
	/// callback is passed, so resultFunc runs only on a response whose "ok" is true.
	/// </summary>
	public virtual void reqGetMaintenanceChat(Boo.Lang.ICallable resultFunc) {
		UnityScript.Lang.Array ar = new UnityScript.Lang.Array();
		ar.Add("get");
		ar.Add(this.getAuthor());
		ar.Add(this.getWorldId().ToString());
		ar.Add(this.getMaxChatId());
		Action<HashObject> chatResultFunc = delegate(HashObject result) {
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)) {
				this.setMaxChatId(_Global.GetString(result["chatId"]));
				this.setAuthor(_Global.GetString(result["author"]));
				this.setWorldId(_Global.INT32(result["serverId"]));
				if(resultFunc != null) resultFunc.Call(new object[]{result});
			}
		};
		
		UnityNet.reqGetMaintenanceChat(ar, chatResultFunc, null);
	}
	
	/// <summary>
	/// Sends "send" with the author, world id and content. On an "ok" response, resultFunc is
	/// called with no arguments.
	/// </summary>
	public virtual void reqSendMaintenanceChat(string content, Boo.Lang.ICallable resultFunc) {
		UnityScript.Lang.Array ar = new UnityScript.Lang.Array();
		ar.Add("send");
		ar.Add(this.getAuthor());
		ar.Add(this.getWorldId().ToString());
		ar.Add(content);
		Action<HashObject> chatResultFunc = delegate(HashObject result) {
                                                if(Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)){
                                                    if(resultFunc != null) resultFunc.Call(new object[]{});
                                                }
                                            };
		UnityNet.reqSendMaintenanceChat(ar, chatResultFunc, null);
	}
	
}
