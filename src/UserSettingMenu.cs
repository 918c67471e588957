/*
 * Shows a two-tab settings screen for blocked users and ignored users, plus a switch for allowing
 * alliance invitations. OnPush reads the tab from the "barIndex" entry of a Hashtable and calls
 * displayInfor. displayInfor clears the list, requests the matching user list from UserSetting and
 * resizes the scroll area; successGetDataList then fills the list or flags the empty-state label.
 * The invitation switch is drawn only on the block tab and is set from the seed's player settings
 * on push. On pop, a changed switch is written back to the seed and sent to the server. Rows call
 * getListType and displayInfor back on this menu.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class UserSettingMenu : Menu {
	public ScrollList scrollList;
	public MenuHead clone_menuHead;
	public MenuHead menuHead;	
	public ToolBar toolBar;
	public UserSettingItem userSettingItem;

	public Label bgMiddleBodyTop;
	public Label noUserSetting;

	public ComposedUIObj invitation;
	public Label invitationBg;
	public SoundItem invitationRecvEnable;

	/// <summary>
	/// Tab index compared with Constant.UserSetting.BLOCK_USER and IGNORE_USER; rows read it
	/// through getListType.
	/// </summary>
	int barIndex = 0;

	/// <summary>
	/// True when the last fetched list was empty; it makes DrawItem show noUserSetting and is reset
	/// on each push.
	/// </summary>
	bool isDisPlay = false;
		
	public override void Init () {
		// A fresh header is cloned on Init and destroyed in OnPopOver.
		menuHead = (MenuHead) GameObject.Instantiate(clone_menuHead);
		menuHead.Init();
		toolBar.Init ();
		bgMiddleBodyTop.Init();
		
		scrollList.Init (userSettingItem);


		noUserSetting.txt = Datas.getArString("Settings.UserBlockNone");
		toolBar.indexChangedFunc = indexChangeFunction;
		toolBar.toolbarStrings = new string[]{
			Datas.getArString ("Settings.UserBlock"),			
			Datas.getArString ("Settings.UserChat")
		};

		bgMiddleBodyTop.useTile = false;
		bgMiddleBodyTop.mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top",TextureType.DECORATION);
		bgMiddleBodyTop.mystyle.border = new RectOffset(27,27,0,0);

		Texture2D t = TextureMgr.instance().LoadTexture("ui_paper_bottom",TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(t,"ui_paper_bottom");
		// Tile count needed to cover the menu height, rounded up: height 801 with 100-high tiles
		// gives (int)(8.0+1) = 9, and height 800 gives (int)(7.99+1) = 8.
		repeatTimes = (int)(((float)rect.height-1)/((float)bgMiddleBodyPic.rect.height)+1);

		invitationBg.useTile = false;
		invitationBg.setBackground("tool bar_bottom", TextureType.BACKGROUND);
		invitationBg.drawTileByGraphics = true;
		invitationRecvEnable.l_text.txt = Datas.getArString ("Alliance.AllowInvitations");
		invitationRecvEnable.b_switch.OnClick = RecvEnable_Click;
		invitationRecvEnable.Init (true);
	}

	void indexChangeFunction(int _value)
	{
		barIndex = _value;
		displayInfor ();
	}

	public static bool IsAllianceAllowInvitations() {

		HashObject seed = GameMain.instance().getSeed();
		// The seed stores a blocking flag, so invitations are allowed when it is false.
		bool result = !_Global.ToBool(seed["playerSettings"][("s" + Constant.BlockSettings.AllianceBlockInvitations)]);
		
		return result;
	}

	public override void OnPop()	{
		// The seed is written only when the switch differs from it. The seed is updated first, so
		// the value sent is derived from the new state: "0" when invitations are now allowed, "1"
		// when blocked.
		if( IsAllianceAllowInvitations() != invitationRecvEnable.b_switch.on)	{
			HashObject seed = GameMain.instance().getSeed();
			seed["playerSettings"][("s" + Constant.BlockSettings.AllianceBlockInvitations)] = new HashObject(_Global.Bool2INT(!invitationRecvEnable.b_switch.on));
			UnityNet.ChangeUserSetting(Constant.BlockSettings.AllianceBlockInvitations, IsAllianceAllowInvitations()?"0":"1", delegate(HashObject data) {
			}, null);
		}
		base.OnPop();
	}

	public override void OnPopOver () {
		scrollList.Clear ();
		TryDestroy(menuHead);
		menuHead = null;
	}

	// onpush
	public override void OnPush (object param) {
		base.OnPush(param);	
		// param must be a Hashtable with a boxed int under "barIndex"; anything else makes the
		// casts throw.
		barIndex = (int)((Hashtable)param)["barIndex"];
		isDisPlay = false;
		menuHead.setTitle (Datas.getArString("Settings.UserSettings"));		
		toolBar.selectedIndex = barIndex;
		displayInfor ();

		invitationRecvEnable.b_switch.SetOn(IsAllianceAllowInvitations());
	}

	public virtual int getListType()
	{
		return barIndex;
	}

	public virtual void displayInfor()
	{
		// Old rows are removed before the asynchronous request, and an empty reply leaves the list
		// cleared.
		scrollList.Clear ();
		if(barIndex == Constant.UserSetting.BLOCK_USER)
		{
			UserSetting.getInstance().getBlockUserList(new CallableDelegate(successGetDataList));

			// On the block tab the list ends where the invitation panel begins; the ignore tab
			// extends down to y 960.
			scrollList.rect.height = invitation.rect.y - scrollList.rect.y;
		}
		else if(barIndex == Constant.UserSetting.IGNORE_USER)
		{
			UserSetting.getInstance().getIgnoreUserList(new CallableDelegate(successGetDataList));
			
			scrollList.rect.height = 960 - scrollList.rect.y;
		}
	}

	void successGetDataList(Array arr)
	{

		if(arr.length == 0)
		{
			isDisPlay = true;
		}
		else
		{	
			isDisPlay = false;
			scrollList.SetData(arr);
			scrollList.ResetPos ();
		}
	}

	public override void Update()
	{
		scrollList.Update ();
	}

	public override void DrawItem()
	{
		if(isDisPlay)
		{
			noUserSetting.Draw ();
		}
		
		scrollList.Draw ();
		toolBar.Draw ();

		if (barIndex == Constant.UserSetting.BLOCK_USER) {
			invitation.Draw ();			
		}
	}

	public override void DrawBackground()
	{
		// The background is drawn only on repaint events, not on layout or input passes.
		if (Event.current.type != EventType.Repaint)
			return;

		base.DrawMiddleBg ();

		bgMiddleBodyTop.Draw ();
	}

	public override void DrawTitle ()
	{
		menuHead.Draw();
	}

	/// <summary>
	/// Empty handler; the switch state is only read back in OnPop.
	/// </summary>
	public virtual void RecvEnable_Click (object param)
	{
	}


	
}
