/*
 * Shows and edits an alliance's minimum level and minimum might for joining. OnPush takes an
 * AllianceVO, copies its limits into the inputs and labels, ticks each checkbox only when its
 * limit is set, and locks the checkboxes and hides Done unless the viewer's officer rank has the
 * Set_Info right. When typing ends, the input handlers strip non-digits and clamp the value. Done
 * commits any pending input, reads MinLevel and MinMight, and sends UpdateAllianceJoinLimit. On an
 * ok reply it writes those values back into the AllianceVO and closes. OnPush must set
 * m_allianceInfo before any input ends, because the handlers read it.
 */
using System.Text;
using UnityEngine;

[System.Serializable]
public class AllianceConditionPopup : PopMenu{

	private bool m_isCanEdit;
	/// <summary>
	/// Blocks a second Done while a request is in flight. It is set before the request is sent and
	/// cleared when the callback runs, whatever the reply.
	/// </summary>
	private bool m_isSendRequest;
	private AllianceVO m_allianceInfo;

	public Button m_btnEdit;
	public Button m_btnClose;
	
	public Label m_lbTitle;
	public Label m_lbNotice;
	
	public CheckBox m_chkConditionLevel;
	public CheckBox m_chkConditionMight;
	public InputText m_editConditionLevel;
	public InputText m_editConditionMight;
	public Label m_lbConditionLevel;
	public Label m_lbConditionMight;
	public SimpleLabel m_lineTop;
	public SimpleLabel m_lineBottom;

	public override void Init(){

		base.Init();

		m_btnEdit.changeToBlue();

		m_isSendRequest = false;

		m_chkConditionLevel.txt = Datas.getArString("Common.Level");
		m_chkConditionMight.txt = Datas.getArString("Common.Might");
		m_editConditionLevel.type = TouchScreenKeyboardType.NumbersAndPunctuation;
		m_editConditionMight.type = TouchScreenKeyboardType.NumbersAndPunctuation;

		m_lbNotice.txt = Datas.getArString("Alliance.InfoReqDesc");
		m_btnEdit.txt = Datas.getArString("Common.Done");
		
		m_editConditionLevel.Init();
		m_editConditionMight.Init();
		m_editConditionMight.SetVisible(true);
		m_editConditionLevel.SetVisible(true);

		
		m_chkConditionMight.OnSelectChanged = (CheckBox ckBox, bool isSelected) => {
		};

		m_chkConditionLevel.OnSelectChanged = (CheckBox chkBox, bool isSelected) => {
		};

		//level input
		m_editConditionLevel.endInput = (string txt) => {
			// An empty entry falls back to the alliance's stored level before the value is cleaned
			// and clamped.
			if( txt.Length == 0){
				m_editConditionLevel.txt = m_allianceInfo.minLevelCanJoin.ToString();
			}
			
			// The text is cleaned to digits only and then clamped to 1..200. For example, "2a5"
			// becomes 25 and is kept, while "350" becomes "200".
			int intTemp =  _Global.INT32(__getValidNumString(m_editConditionLevel.txt));
			
			if( intTemp < 1){
				m_editConditionLevel.txt = "1"; //최소 레벨
			}else if(intTemp > 200){
				m_editConditionLevel.txt = "200"; //최대 레벨
			}else{
				m_editConditionLevel.txt = intTemp.ToString();
			}
			
			m_lbConditionLevel.txt = m_editConditionLevel.txt;
		};

		//might input
		m_editConditionMight.endInput = (string txt) => {
			if( txt.Length == 0){
				m_editConditionMight.txt = m_allianceInfo.minMightCanJoin.ToString();
			}
			
			// Same cleaning as for level, with a clamp to 0..999999999.
			long longTemp = _Global.INT64( __getValidNumString(m_editConditionMight.txt) );
			
			if( longTemp < 0){
				m_editConditionMight.txt = "0";
			}else if(longTemp > 999999999){
				m_editConditionMight.txt = "999999999";
			}else{
				m_editConditionMight.txt = longTemp.ToString();
			}
			
			m_lbConditionMight.txt = m_editConditionMight.txt;
		};

		//request
		System.Action<HashObject> cbOk = (res) => {
			
			m_isSendRequest = false;
			
			// A reply without ok leaves the stored limits untouched. Because the flag was already
			// reset, Done can be pressed again.
			if( !Boo.Lang.Runtime.RuntimeServices.ToBool(res["ok"].Value) ){
				return;
			}

			// The new limits come from the current checkbox and input state, not from the reply.
			m_allianceInfo.minMightCanJoin = this.MinMight;
			m_allianceInfo.minLevelCanJoin = this.MinLevel;
			__updateLimitValue();

			m_btnClose.Click();
		};

		m_btnEdit.OnClick = new System.Action(() => {
			
			if( m_isSendRequest == true){
				return;
			}

			//입력상태였을 경우 입력 데이타 병합.
			m_editConditionLevel.setDone();
			m_editConditionMight.setDone();

			//데이타 범위 조절.
			if(this.MinLevel > 200){
				m_editConditionLevel.txt = "200";
			}
			
			// Unticking the checkbox makes MinLevel report the default of 1.
			if (this.MinLevel < 1){
				m_chkConditionLevel.IsSelect = false;
			}
			
			if ( this.MinMight > 999999999){
				m_editConditionMight.txt = "99999999";
			}
			
			if ( this.MinMight < 0){
				m_chkConditionMight.IsSelect = false;
			}
			
			m_isSendRequest = true;
			m_btnEdit.changeToGrey();
			
			UnityNet.UpdateAllianceJoinLimit(this.MinMight, this.MinLevel, cbOk, null);
		});
	}

	/// <summary>
	/// An unticked checkbox yields 0. OnPush ticks the box only when the stored value is above 0,
	/// so showing and saving agree.
	/// </summary>
	public virtual int MinMight {
		get {
			return m_chkConditionMight.IsSelect ? _Global.INT32(m_editConditionMight.txt) : 0;
		}
	}
	
	/// <summary>
	/// An unticked checkbox yields 1. This matches OnPush, which ticks the box only for stored
	/// levels above 1.
	/// </summary>
	public virtual int MinLevel {
		get {
			return m_chkConditionLevel.IsSelect ? _Global.INT32(m_editConditionLevel.txt) : 1;
		}
	}

	//lablel 과 inputTText에 반영.
	private void __updateLimitValue(){
		//레벨
		m_editConditionLevel.txt = m_allianceInfo.minLevelCanJoin.ToString();
		m_lbConditionLevel.txt = m_editConditionLevel.txt;
		
		//mighj
		m_editConditionMight.txt = m_allianceInfo.minMightCanJoin.ToString();
		m_lbConditionMight.txt = m_editConditionMight.txt;
	}

	override public void OnPush(object param){
		m_allianceInfo = param as AllianceVO;

		// The rights table is indexed by the viewer's officer type, and the entry at Set_Info
		// decides whether editing is allowed.
		m_isCanEdit = AllianceRights.Rights[m_allianceInfo.userOfficerType].haveRights[(int)AllianceRights.RightsType.Set_Info];//연맹원 정보 권한

		m_lbTitle.txt = m_allianceInfo.name;// 연맹 이름
	
		__updateLimitValue();

		//권한여부에 따른 상태 처리.
		if(m_isCanEdit == true){
			m_btnEdit.SetVisible(true);

			//Check버튼 인터래트브 처리
			m_chkConditionLevel.LockState = false;
			m_chkConditionMight.LockState = false;
		}else{
			m_btnEdit.SetVisible(false);

			//Check버튼 인터래트브 처리
			m_chkConditionLevel.LockState = true;
			m_chkConditionMight.LockState = true;
		}


		//체크정보 표시 
		m_chkConditionMight.IsSelect = (m_allianceInfo.minMightCanJoin > 0);
		// These checkbox states feed MinMight and MinLevel if Done is pressed without changes.
		m_chkConditionLevel.IsSelect = (m_allianceInfo.minLevelCanJoin > 1);
	}
	
	public override void DrawItem(){

		m_lbNotice.Draw();
		m_btnEdit.Draw();

		((Button)m_chkConditionLevel).Draw();
		((Button)m_chkConditionMight).Draw();
		m_editConditionLevel.Draw();
		m_editConditionMight.Draw();

		m_lineTop.Draw();
		m_lineBottom.Draw();
	}
	
	public override void Start() {
	}
	
	public override void Update() {
	}

	/// <summary>
	/// Keeps only the characters '0' to '9', so "-12,5" becomes "125" and a minus sign never
	/// survives.
	/// </summary>
	private string __getValidNumString( string numString){
		StringBuilder sb = new StringBuilder(16);
		
		for(int i = 0; i != numString.Length; i ++){
			if('0' <= numString[i] && numString[i] <= '9'){
				sb.Append(numString[i]);
			}
		}
		return sb.ToString();
	}
	
}
