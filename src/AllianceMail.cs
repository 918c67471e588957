/*
 * Popup for writing an alliance or player mail. OnPush fills the title, recipient, subject and
 * body from a Hashtable and keeps that table in data, so it must run before Send. Send goes
 * through buttonHandler to senderFunc, which sets the mail type and passes the request to
 * Alliance. The success callback, wrapped in ActionCallable so it fits an ICallable parameter,
 * closes the popup and shows a toast.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;

[System.Serializable]
public class AllianceMail : PopMenu{
	public Label l_title;
	public Button btn_Cancel ;
	public Button btn_Send ;
	public Label l_message ;
	public Label l_subject ;
	public Label l_to1;
	public Label l_to2;
	public InputText it_subject ;
	public InputText it_message ;
	public CheckBox chk_isOfficer ; 
	public Texture2D line_texture;
	protected Hashtable data ;
	
	public override void Init(){
		base.Init();
		l_to1.txt =  Datas.getArString("Common.To") + ":";		
		l_subject.txt = Datas.getArString("Common.Subject") + ":" ;
		l_message.txt = Datas.getArString("Common.Message") + ":" ;
		
		btn_Cancel.txt =  Datas.getArString("Common.Cancel");
		btn_Send.txt = Datas.getArString("Common.Send_button");
		
		btn_Cancel.OnClick = new Action<object>(buttonHandler);
		btn_Send.OnClick = new Action<object>(buttonHandler);
		// Only Send carries a click parameter; Cancel and the close button have none, so
		// buttonHandler's default branch closes the popup for them.
		btn_Send.clickParam = "SEND";
		btnClose.OnClick = new Action<object>(buttonHandler);
		
		TextureMgr t = TextureMgr.instance();
		if (Alliance.getInstance().IsHaveRights(AllianceRights.RightsType.ALLIANCE_SYSTEM_MAIL)) {
			chk_isOfficer.picOnSelected = t.LoadTexture("check_box_1",TextureType.DECORATION);
			chk_isOfficer.picOnUnselected = t.LoadTexture("check_box_2",TextureType.DECORATION);
			chk_isOfficer.txt = Datas.getArString("Alliance.OnBehalfOfAlliance");
			chk_isOfficer.SetVisible(true);
		} else {
			chk_isOfficer.SetVisible(false);
		}
		// Cleared on every Init, so each new mail starts unticked.
		chk_isOfficer.IsSelect=false;
		
	}	
	public override void DrawItem(){
		drawTexture(line_texture, 45, 85, 500, 17);
		
		it_subject.Draw();
		it_message.Draw();		
		
		l_title.Draw();
		l_to1.Draw();
		l_to2.Draw();
		l_subject.Draw();
		l_message.Draw();
		btnClose.Draw();
		btn_Send.Draw();
		btn_Cancel.Draw();		
		chk_isOfficer.Draw();
		
	}	
	
	public override void OnPush(object param){
		base.OnPush(param);
		data = param as Hashtable;
		l_title.txt = data["title"] as string;	
			
		// Places the recipient name 10 pixels right of the localized "To:" label, whose width
		// varies by language.
		l_to2.rect.x = l_to1.rect.x + l_to1.GetWidth() + 10;
		l_to2.txt = data["toname"] as string;	
		it_subject.txt = data["subject"] as string;
		string strtmp = (data["message"] as string);
		strtmp = string.IsNullOrEmpty(strtmp) ? string.Empty : strtmp;
		it_message.txt =  strtmp;

		// The checkbox is hidden for any other type, such as "user", even when the player has the
		// system-mail right.
		if(!object.Equals(data["type"], "allianceall") && !object.Equals(data["type"], "alliancesys")) {
			chk_isOfficer.SetVisible(false);
		}
	}
	
	protected virtual void senderFunc(string toStr, string subject, string message){
		if(string.IsNullOrEmpty(subject)) subject = string.Empty;
		if(string.IsNullOrEmpty(message)) message = string.Empty;
		// For non-user mail the checkbox picks the type: ticked gives "alliancesys", unticked
		// "allianceall". The value is written back into data.
		if(!object.Equals(data["type"], "user")) {
			if(chk_isOfficer.IsSelect) {
				data["type"] = "alliancesys";
			} else {
				data["type"] = "allianceall";
			}
		}
		Alliance.getInstance().reqAllianceSendMessage(Convert.ToInt32(data["toIds"]),data["tileId"] as string,subject,message,data["type"] as string,new ActionCallable(sendOk));
	}
	
	protected virtual void sendOk(){
		close();
		MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_MailSucess"));
	}
	
	protected virtual void buttonHandler(object clickParam){ 
		switch( clickParam as string) { 
			case "SEND":
				senderFunc(l_to2.txt,it_subject.txt,it_message.txt);
				break;
			default :
				close(); 
				break; 
		} 
	}	
}

public class ActionCallable : ICallable{
	private Action action;
	
	public ActionCallable(Action action){
		this.action = action;
	}
	
	/// <summary>
	/// Ignores args and returns null; with a null action the call does nothing.
	/// </summary>
	public object Call(object[] args){
		if(action != null) action();
		return null;
	}
}
