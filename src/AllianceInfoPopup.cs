/*
 * Shows a popup with one alliance's details and lets a player who is not in an alliance ask to
 * join it. Init sets the fixed text, colours and the click handler once. Each OnPush reads the
 * alliance id, decides whether the join notice or the join button shows, and asks the server for
 * the alliance info. The reply callback fills the labels and compares the player's might and title
 * with the alliance's limits. The click handler sends the join request for the id that the last
 * OnPush stored.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AllianceInfoPopup : PopMenu {

	public SimpleLabel labelAllianceName;
	public SimpleLabel labelAllianceFounder;
	public SimpleLabel labelAllianceMembersCount;
	public SimpleLabel labelAllianceRanking;
	public SimpleLabel labelAllianceMight;
	
	public SimpleLabel labelAllianceDesc;
	public Label labelJoinAllianceNotice;
	public Button buttonRequestJoin;
    public Label l_ToJoin;
    public Label l_ToJoin_Might;
    public Label l_ToJoin_Level;

	public SimpleLabel line;

	public LoadingLabel waitingLabel;
	
	/// <summary>
	/// Set by OnPush and read later by HandlerRequestToJoin, so a join request goes to the alliance
	/// the popup last opened.
	/// </summary>
	int currentAllianceId;
	public override void Init () {
		base.Init ();
		// The loading label gets a fixed rect before Init, and it stays visible until a successful
		// reply arrives.
		waitingLabel.layout = new Rect(240, 200, 128, 128);
		waitingLabel.Init();
		line.setBackground("between line", TextureType.DECORATION);

        // All six detail labels share one brown text colour, the same RGB(79, 69, 52) used below
        // for a requirement the player meets.
        labelAllianceDesc.mystyle.normal.textColor = new Color(79 / 255f, 69 / 255f, 52 / 255f, 1);
        labelAllianceFounder.mystyle.normal.textColor = new Color(79 / 255f, 69 / 255f, 52 /255f, 1);
        labelAllianceMembersCount.mystyle.normal.textColor = new Color(79 / 255f, 69 / 255f, 52/255f, 1);
        labelAllianceMight.mystyle.normal.textColor = new Color(79 / 255f, 69 / 255f, 52 / 255f, 1);
        labelAllianceName.mystyle.normal.textColor = new Color(79 / 255f, 69 / 255f, 52 / 255f, 1);
        labelAllianceRanking.mystyle.normal.textColor = new Color(79 / 255f, 69 / 255f, 52 / 255f, 1);



        l_ToJoin.txt = Datas.getArString("Alliance.InfoJoinReqs");
        buttonRequestJoin.txt = Datas.getArString("Alliance.RequestJoin_Button");
        // The click handler reads currentAllianceId when it runs, not when it is bound here.
        buttonRequestJoin.OnClick = new System.Action(HandlerRequestToJoin);
	}

    /// <summary>
    /// The param must be a Hashtable with an "allianceId" entry, or the cast or the lookup fails
    /// before anything is requested.
    /// </summary>
    public override void OnPush(System.Object param) {
		waitingLabel.visible = true;
		currentAllianceId = _Global.INT32((param as Hashtable)["allianceId"]);
        int embassyMax;
        // A player already in an alliance sees neither the notice nor the button. A player with no
        // embassy (max level 0) sees the build-embassy notice. Anyone else sees the button.
        if (Embassy.instance().isInAlliance()) {
            labelJoinAllianceNotice.visible = false;
            buttonRequestJoin.visible = false;
        } else {
            embassyMax = Building.instance().getMaxLevelForType(Constant.Building.EMBASSY);
            if (embassyMax == 0) {
                labelJoinAllianceNotice.visible = true;
                buttonRequestJoin.visible = false;
            } else {
                labelJoinAllianceNotice.visible = false;
                // The button starts grey and only turns blue after the reply shows the player
                // meets both limits.
                buttonRequestJoin.changeToGrey();
                buttonRequestJoin.visible = true;
            }
        }



		// The request is asynchronous, so the labels keep their earlier text until this callback
		// runs.
		UnityNet.GetAllianceInfo(currentAllianceId, 
		                         delegate(HashObject result) {
			// Everything below, including hiding the loading label, runs only when the reply has a
			// truthy "ok".
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)) {
				var allianceName = Convert.ToString(result["allianceInfo"]["allianceName"].Value);
				var founderName = Convert.ToString(result["allianceInfo"]["leaderName"].Value);
				var membersCount = Convert.ToString(result["allianceInfo"]["number"].Value);
				var ranking = Convert.ToString(result["allianceInfo"]["ranking"].Value);
				var might = Convert.ToString(result["allianceInfo"]["might"].Value);
				var desc = Convert.ToString(result["allianceInfo"]["descript"].Value);
                // The limit is read through INT32 and then widened to long for the comparison with
                // the player's might.
                long mightLimit = _Global.INT32(result["allianceInfo"]["mightLimit"]);
                var levelLimit = _Global.INT32(result["allianceInfo"]["levelLimit"]);

				waitingLabel.visible = false;

				labelAllianceDesc.txt = Datas.getArString("Common.Description") + ": \n" + desc;
				labelAllianceFounder.txt = Datas.getArString("allianceTitle.title1") + ": " + founderName;
				labelAllianceMembersCount.txt = Datas.getArString("Alliance.Members") + ": " + membersCount;
				labelAllianceMight.txt = Datas.getArString("Common.Might") + ": " + might;
				labelAllianceName.txt =   Datas.getArString("ShowCreateAlliance.AllianceName") + ": " + allianceName;
				labelAllianceRanking.txt = Datas.getArString("Common.Ranking" )+": " + ranking;
                title.txt = allianceName;
                labelJoinAllianceNotice.txt = Datas.getArString("Alliance.BuildAnEmbassy");
                // The might requirement turns red when the player is below it. For example, with a
                // limit of 5000 and a player might of 4000 it is drawn in RGB(255, 48, 48).
                if (KBNPlayer.Instance().getMight() < mightLimit)
                    l_ToJoin_Might.mystyle.normal.textColor = _Global.RGB(255, 48, 48);
                else
                    l_ToJoin_Might.mystyle.normal.textColor = _Global.RGB(79, 69, 52);

                // The level limit is compared with the player's title value, not a building level.
                if (KBNPlayer.Instance().getTitle() < levelLimit)
                    l_ToJoin_Level.mystyle.normal.textColor = _Global.RGB(255, 48, 48);
                else
                    l_ToJoin_Level.mystyle.normal.textColor = _Global.RGB(79, 69, 52);

                l_ToJoin_Might.txt = string.Format("{0} {1} {2}", Datas.getArString("Common.Might"), Datas.getArString("Alliance.InfoRequired"), mightLimit);
                l_ToJoin_Level.txt = string.Format("{0} {1} {2}", Datas.getArString("Common.Level"), Datas.getArString("Alliance.InfoRequired"), levelLimit);
                // The button turns blue only when both limits are met. For example, might 6000
                // against a limit of 5000 but title 3 against a limit of 5 still leaves it grey.
                if (mightLimit > KBNPlayer.Instance().getMight() || levelLimit > KBNPlayer.Instance().getTitle())
                {
                    buttonRequestJoin.changeToGrey();
                }
                else
                {
                    buttonRequestJoin.changeToBlue();
                }
                
			}
		},
		delegate(string msg, string errorCode) {
		}, true);
	}

	//加入部落请求
	void HandlerRequestToJoin()
	{
		// The listener is passed with the request and shows a confirmation toast.
		System.Action popNameListener = delegate() {
            var str = Datas.getArString("ToastMsg.Alliance_RequestJoin");
            MenuMgr.instance.PushMessage(str);
		};
        Alliance.getInstance().reqJoinAlliance(Datas.getArString ("HtmlAllianceRequest.SendRequest"),
                currentAllianceId, Datas.getArString("HtmlAllianceRequest.InterestInJoining"),
		                              	                              popNameListener);
	}
	
	public override void Start () { }

	public override void Update()
	{
		// Only the loading label needs a per-frame update, which drives its animation.
		waitingLabel.Update();
	}

	public override void DrawItem()
	{
		labelAllianceName.Draw();
		labelAllianceFounder.Draw();
		labelAllianceMembersCount.Draw();
		labelAllianceRanking.Draw();
		labelAllianceMight.Draw();
		labelAllianceDesc.Draw();
		line.Draw();
		
		// The loading label is drawn after the details and the button, so it sits on top of them
		// while visible.
		labelJoinAllianceNotice.Draw();
		buttonRequestJoin.Draw();
		waitingLabel.Draw();

        l_ToJoin.Draw();
        l_ToJoin_Might.Draw();
        l_ToJoin_Level.Draw();
	}

}
