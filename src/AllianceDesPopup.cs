/*
 * Shows an alliance's description in a popup and, for officers whose rights entry grants the
 * bulletin tab, lets them switch into an edit mode and submit new text. OnPush resets the popup to
 * view mode on every push. The single button alternates between entering edit mode and submitting,
 * flipping the editing flag after each click. The visible label and the stored description change
 * only when the server reply reports ok.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class AllianceDesPopup : PopMenu
{
	public Label lblDes;
	public InputText input_des;
	public Label lblTips;
	public SimpleLabel lineTop;
	public SimpleLabel lineBottom;
	public Button btnDone;
	
	private int currentAllianceId;
	private AllianceVO alliance;
	private bool editing = false;
	
	#region implemented abstract members of PopMenu
	public override void Init ()
	{
		base.Init ();
		title.txt = Datas.getArString("Common.Description");
		btnDone.OnClick = new NoArgDelegate(this.btnDone_Click);
		btnDone.txt = Datas.getArString("Common.Edit");
		lblTips.txt = Datas.getArString("Alliance.CanNotChangeDescription");
		input_des.type = TouchScreenKeyboardType.ASCIICapable;
	}
	
	public override void OnPush (object param)
	{
		this.alliance = param as AllianceVO;
		lblDes.txt = alliance.description;
		
		input_des.txt = alliance.description;
		lblDes.visible = true;
		input_des.visible = false;
		lineBottom.SetVisible(true);
		this.editing = false;
		btnDone.txt = Datas.getArString("Common.Edit");
		// The officer type indexes AllianceRights.Rights. Without the bulletinTab right the edit
		// button is hidden and lblTips is shown instead.
		if(AllianceRights.Rights[this.alliance.userOfficerType].haveRights[(int)AllianceRights.RightsType.bulletinTab]){
			btnDone.SetVisible(true);
			lblTips.SetVisible(false);
		}else{
			btnDone.SetVisible(false);
			lblTips.SetVisible(true);
		}
		
	}
	
	void btnDone_Click ()
	{
		// In edit mode a click submits: the view switches back to the label at once, before the
		// server has answered.
		if(this.editing){
			this.input_des.visible = false;
			this.lblDes.visible = true;
			lineBottom.SetVisible(true);
			btnDone.txt = Datas.getArString("Common.Edit");
			// Runs later, when the reply arrives. If "ok" is false, the label keeps the old text
			// and the typed text is not saved to the alliance.
			Action<HashObject> onUpdated = delegate(HashObject result) { 
				if(Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)){
					this.lblDes.txt = this.input_des.txt;
					this.alliance.description = input_des.txt;
					MenuMgr.instance.PushMessage(Datas.getArString("Common.actionSucess"));
				}
			};
			// A null or empty input is sent as an empty string.
			string messg = string.Empty;
			if(this.input_des.txt != null && this.input_des.txt != string.Empty){
				messg = input_des.txt;
			}
			UnityNet.UpdateAllianceDes(alliance.allianceId, messg, onUpdated);
		}else{
			this.input_des.visible = true;
			this.lblDes.visible = false;
			lineBottom.SetVisible(false);
			btnDone.txt = Datas.getArString("Common.Done");
		}
		editing = !editing;
	}
	
	public override void Start ()
	{
		
	}
	
	public override void Update ()
	{
		
	}
	
	public override void DrawItem ()
	{
		this.lblDes.Draw();
		input_des.Draw();
		lineTop.Draw();
		lineBottom.Draw();
		btnDone.Draw();
		lblTips.Draw();
	}
	
	
	#endregion
}
