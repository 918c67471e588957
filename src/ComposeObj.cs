/*
 * Drives a mail compose form with recipient, subject and body fields. setData fills the fields and
 * read-only flags from a Hashtable and picks the mode. The send button then routes the text either
 * to an alliance invite, which also carries the stored extra parameter, or to a plain message.
 * Both paths reply through a ResultCallback into handleResult. On success it shows a toast, closes
 * the sub menu or the menu, and runs the optional callback from setSeccessFunc.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class ComposeObj : UIObject
{
	public Button btnSend;
	public Label labelTitle;
	public Label labelTo;
	public Label labelSubject;
	public InputText txtTo;
	public InputText txtSubject;
	public InputTextArea txtMessage;
	public Label icon;
	
	private ICallable successFunc;
	private object _Param;
	private int _Type;
	[NonSerialized]
	public static int InviteMail = 1;
	
	/// <summary>
	/// Adapts a typed handler to the ICallable shape the senders expect. It passes only the first
	/// argument, cast with as, so an argument of another type reaches the handler as null.
	/// </summary>
	private class ResultCallback : ICallable
	{
		private readonly Action<HashObject> handler;

		public ResultCallback(Action<HashObject> _handler)
		{
			handler = _handler;
		}

		public object Call(object[] args)
		{
			handler(args[0] as HashObject);
			return null;
		}
	}
	
	public override void Init()
	{
		labelTitle.Init();
		btnSend.Init();
		labelTo.Init();
		labelSubject.Init();
		txtTo.Init();
		txtSubject.Init();		
		txtMessage.Text.setKeyboardMultiLine();
		btnSend.OnClick = new Action(handleSend);
		txtMessage.Init();
	}

	public override int Draw()
    {
        GUI.BeginGroup(rect);
        labelTitle.Draw();
        btnSend.Draw();
        labelTo.Draw();
        labelSubject.Draw();
        txtTo.Draw();
		icon.Draw();
        txtSubject.Draw();
        txtMessage.Draw();
        GUI.EndGroup();

        return 0;
    }
	public override void Update(){
		base.Update();
		txtMessage.Update();
	}
	void handleSend(){
		string toName = txtTo.txt;
		string subject = txtSubject.txt;
		string messageBody = txtMessage.Text.txt;
		// An empty recipient sends nothing, while the subject and body may be empty; the on-screen
		// keyboard is deactivated before sending.
		if (toName == string.Empty)
			return;
		if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
		if (_Type == ComposeObj.InviteMail) {
			Alliance.getInstance().SendInvite(toName, subject, messageBody, new ResultCallback(handleResult), _Param);
		}else{
			Message.getInstance().SendMessage(toName, subject, messageBody, new ResultCallback(handleResult));
		}
	}
	
	/// <summary>
	/// Acts only when the "ok" field is truthy; a failed reply changes nothing, so the form stays
	/// open with its text.
	/// </summary>
	void handleResult(HashObject data){
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(data["ok"].Value)) {
			MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.SentMailSuccess"));
	        if (EmailMenu.getInstance().isInSubMenu)
	            EmailMenu.getInstance().PopSubMenu();
	        else
				MenuMgr.getInstance().PopMenu(string.Empty);
			if(successFunc!=null)
				successFunc.Call(new object[0]);
		}
	}
	public virtual void clearKeyboard(){
		if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
		if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
		if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
	}
	
	/// <summary>
	/// Reads the keys name, subject, messageBody, title, type, param and the two read-only flags. A
	/// type equal to InviteMail shows the invitation icon and selects the invite path in
	/// handleSend. Character limits are 15 for the recipient, 36 for the subject and 2000 for the
	/// body.
	/// </summary>
	public virtual void setData(object param){
		System.Collections.Hashtable data = param as System.Collections.Hashtable;
		txtTo.maxChar = 15;
		txtTo.SetDisabled(_Global.ToBool(data["readonlyto"]));
		txtTo.txt = _Global.ToString(data["name"]);
		_Global.Log("setdisabled InputText"+_Global.ToBool(data["readonlyto"]));
		txtSubject.maxChar = 36;
		txtSubject.SetDisabled(_Global.ToBool(data["readonlysubject"]));
		txtSubject.txt = _Global.ToString(data["subject"]);
		_Global.Log("setdisabled InputText"+_Global.ToBool(data["readonlysubject"]));
		_Param = data["param"];
		_Type = _Global.INT32(data["type"]);
		txtMessage.Text.maxChar = 2000;
		txtMessage.SetTextContent(_Global.ToString(data["messageBody"]));
		labelTitle.txt = _Global.ToString(data["title"]);
		btnSend.txt = Datas.getArString("Common.Send_button");
		labelSubject.txt = Datas.getArString("Common.Subject");
		labelTo.txt = Datas.getArString("Common.To");		
		if(_Type == InviteMail){
			icon.visible = true;
			icon.mystyle.normal.background = TextureMgr.instance().LoadTexture("Invitations_small2",TextureType.DECORATION);
		}else{
			icon.visible = false;
		}
	}
	public virtual void setSeccessFunc(ICallable _func){
		successFunc = _func;
	}
}
