/*
 * Shows the player's name and account id together with the platform game-service account, and lets
 * the player link that account and open leaderboards, achievements and challenges. Init styles the
 * link button and sets its texts per store (iTunes or Google Play). OnPush greys the three feature
 * buttons, then initUIViewAndTexts decides which controls are shown and active from the seed, the
 * signed-in and bound Game Center ids, or the Google sign-in state. Game Center id and server
 * setting notices rerun that method, and bindGameCenter starts linking on iOS or sign-in and
 * sign-out on Android.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class GameCenterId : SubMenu
{
	public  Label username;

	public  Label message;

	public  Label gcIntroMessage;

	public  Label gcIntroIcon;

	public  Button btnBind;

	public  Button btnChallenge;

	public  Button btnAchievement;

	public  Button btnLeaderborad;

	public  Label lblAchievement;

	public  Label lblLeaderboard;

	public  Label lblBack;

	public  Label line;

	public  Label line2;

	/// <summary>
	/// Holds the leaderboard, achievement and challenge buttons in that order; the Android branch
	/// relies on index 2 being the challenge button.
	/// </summary>
	private  Button[] uis;

	public  Label gamecenterIdBind;

	public  Label privetorId;

	/// <summary>
	/// The Game Center player id that is linked to the account; it is refreshed in
	/// initUIViewAndTexts and compared with auth.
	/// </summary>
	private string bind; 

	/// <summary>
	/// The Game Center player id currently signed in on the device; an empty value means no player
	/// is signed in.
	/// </summary>
	private string auth;

	public  override  void  Init ( ComposedMenu parent  )
	{
		base.Init (parent);
		TextureMgr textureMgr = TextureMgr.instance();
		string cg_cen_logo_texture_name = "gamecentericon";
		btnBind.OnClick = new CompilerGenerated.ObjectHandler(this.bindGameCenter);
    
		#region ios
		if (Datas.GetPlatform () == Datas.AppStore.ITunes) {
			btnBind.txt = Datas.getArString ("GameCenter.LinkGameCenterBtn");
			btnBind.mystyle.normal.background = textureMgr.LoadTexture ("button_60_grey_normal", TextureType.BUTTON );
			btnBind.mystyle.active.background = textureMgr.LoadTexture ("button_60_grey_down", TextureType.BUTTON );
			btnBind.mystyle.border.left = 35;
			btnBind.mystyle.border.right = 35;
			btnBind.mystyle.border.top = 0;
			btnBind.mystyle.border.bottom = 0;
			btnBind.rect.x = 155;
			btnBind.rect.y = 320;
			btnBind.rect.width = 300;
			btnBind.rect.height = 85;
			int offsetX = 0;
			// contentOffset returns a copy of a Vector2 struct, so the copy is changed and then
			// assigned back for the change to take effect.
			UnityEngine.Vector2 vector = btnBind.mystyle.contentOffset;
			vector.x = offsetX;
			btnBind.mystyle.contentOffset = vector;
			int offsetY = 0;
			UnityEngine.Vector2 vector1 = btnBind.mystyle.contentOffset;
			vector1.y = offsetY;
			btnBind.mystyle.contentOffset = vector1;
			gcIntroMessage.txt = Datas.getArString ("GameCenter.Description");
			title.txt = Datas.getArString ("GameCenter.Title");
		}
		#endregion
        
		#region android
		else if (Datas.GetPlatform () == Datas.AppStore.GooglePlay) {
			btnBind.txt = Datas.getArString ("GameCenter.LinkGameCenterBtn_android");
			btnBind.mystyle.normal.background = textureMgr.LoadTexture ("btn_g+base", TextureType.DECORATION );
			btnBind.mystyle.active.background = textureMgr.LoadTexture ("btn_g+press", TextureType.DECORATION );
			btnBind.mystyle.border.left = 70;
			btnBind.mystyle.border.right = 10;
			btnBind.mystyle.border.top = 1;
			btnBind.mystyle.border.bottom = 1;
			btnBind.rect.x = 155;
			btnBind.rect.y = 320;
			btnBind.rect.width = 300;
			btnBind.rect.height = 68;
			int offsetX = 17;
			UnityEngine.Vector2 vector = btnBind.mystyle.contentOffset;
			vector.x = offsetX;
			btnBind.mystyle.contentOffset = vector;
			int offsetY = -3;
			UnityEngine.Vector2 vector1 = btnBind.mystyle.contentOffset;
			vector1.y = offsetY;
			btnBind.mystyle.contentOffset = vector1;
			// Only the Android branch swaps the intro icon and gives the achievement and
			// leaderboard labels their icons; those labels stay hidden until a sign-in is
			// detected.
			cg_cen_logo_texture_name = "googlegamecentericon";
			gcIntroMessage.txt = Datas.getArString ("GameCenter.Description_android");
			title.txt = Datas.getArString ("GameCenter.Title_android");
			lblAchievement.mystyle.normal.background = textureMgr.LoadTexture ("gameservice_achievements_icon", TextureType.DECORATION );
			lblLeaderboard.mystyle.normal.background = textureMgr.LoadTexture ("gameservice_leaderboard_icon", TextureType.DECORATION );
		}
		#endregion
        
		line2.mystyle.normal.background = textureMgr.LoadTexture ("between line",TextureType.DECORATION);
		gcIntroIcon.mystyle.normal.background = textureMgr.LoadTexture (cg_cen_logo_texture_name,TextureType.ICON);
  
		uis = new Button[]{btnLeaderborad, btnAchievement, btnChallenge};


		btnChallenge.txt = Datas.getArString ("GameCenter.Challenges");
		btnAchievement.txt = Datas.getArString ("GameCenter.Achievements");
		btnLeaderborad.txt = Datas.getArString ("GameCenter.Leaderboards");


		btnLeaderborad.OnClick = new CompilerGenerated.ObjectHandler(this.showLeaderboard);
		btnAchievement.OnClick = new CompilerGenerated.ObjectHandler(this.showAchievement);
		btnChallenge.OnClick = new CompilerGenerated.ObjectHandler(this.showChallenge);

		lblAchievement.SetVisible(false);
		lblLeaderboard.SetVisible(false);
	}

	
	public  override  void  DrawItem (  )
	{
		lblBack.Draw();
		username.Draw();
		btnBack.Draw();
		message.Draw();
		btnBind.Draw();
		gamecenterIdBind.Draw();
		privetorId.Draw();
		line.Draw();
		line2.Draw();
		gcIntroIcon.Draw();
		title.Draw();
		gcIntroMessage.Draw();
		btnChallenge.Draw();
		btnAchievement.Draw();
		btnLeaderborad.Draw();
		lblAchievement.Draw();
		lblLeaderboard.Draw();
	}

	public  override  void  OnPush ( object param  )
	{
		foreach (Button ui in uis)
		{
			// Greying all three buttons on every push gives a known starting state, and
			// initUIViewAndTexts turns them blue only where allowed. A notification refresh skips
			// this step.
			ui.changeToGrey();
		}

		initUIViewAndTexts();
	}

	private void initUIViewAndTexts()
	{
		username.txt = "";
		HashObject seed = GameMain.instance().getSeed();

		// Each level of seed.players.u<tvuid>.n is checked before indexing further, so a missing
		// player entry leaves the name empty.
		if (seed != null && seed["players"] != null && seed["players"]["u" + Datas.instance().tvuid()] != null && seed["players"]["u" + Datas.instance().tvuid()]["n"] != null)
		{
			username.txt = (string)seed["players"]["u" + Datas.instance().tvuid()]["n"].Value;
		}

		privetorId.txt = System.String.Format("{0}: {1}", Datas.getArString("Settings.PrivetorID"), Datas.instance().getEmail());

		if (Datas.GetPlatform () == Datas.AppStore.ITunes)
		{
            #region ios gamecenter
			auth = Datas.instance().GetGameCenterPlayerId();
			bind = Datas.instance().GetGameCenterPlayerId_Binded();
			if (string.IsNullOrEmpty(auth))
			{
				message.txt = Datas.getArString("GameCenter.NotLoggedIn");
			}
			else
			{
				message.txt = Datas.getArString("GameCenter.SignedInAs") + "\n" + Datas.instance().GetGameCenterAlias();
			}
			gamecenterIdBind.txt = string.Format("{0}: {1}", Datas.getArString("Common.GameCenterID"), Datas.instance().GetGameCenterAlias_Binded());
			btnBind.txt = Datas.getArString ("GameCenter.LinkGameCenterBtn");
			btnBind.changeToGrey();
			// Linking is allowed only when the server turns it on (gameCenterBindOpen == 1) and a
			// Game Center player is signed in.
			if (seed != null && seed["serverSetting"] != null && _Global.INT32(seed["serverSetting"]["gameCenterBindOpen"]) == 1 && !string.IsNullOrEmpty(auth))
			{
				// Worked cases with linking open and a player signed in: auth A with an empty bind
				// gives a blue Link button, auth A with bind B gives a blue Switch button, and
				// auth A with bind A leaves the link button grey and turns the three feature
				// buttons blue. With linking closed or no player signed in, everything stays grey.
				if (auth != bind)
				{
					if (!string.IsNullOrEmpty(bind))
					{
						btnBind.txt = Datas.getArString("GameCenter.SwitchAccountBtn");
					}
					else
					{
						btnBind.txt = Datas.getArString("GameCenter.LinkGameCenterBtn");
					}
					btnBind.changeToBlue();
				}
				else
				{
					foreach (Button ui in uis)
					{
						ui.SetVisible(true);
						ui.changeToBlue();
					}
				}
			}

			Datas.DeviceInfo device_info = Datas.instance().getDeviceInfo();
			// Challenges are hidden when device info is missing or IsSupportGameCenterV6 returns
			// false.
			if (device_info == null || !device_info.IsSupportGameCenterV6())
				btnChallenge.SetVisible(false);
            #endregion
		}
		else if (Datas.GetPlatform () == Datas.AppStore.GooglePlay)
		{
            #region android
			gamecenterIdBind.txt = string.Format ("{0}:{1}", Datas.getArString ("Common.GameCenterID_android"), NativeCaller.GetGoogleAccountName ());

			message.txt = "";
			if (NativeCaller.IsSignInGameServices ()) {
				btnBind.SetVisible (false);
				btnBind.txt = Datas.getArString ("GameCenter.SwitchAccountBtn");
				// The loop stops before the last index, so only the leaderboard and achievement
				// buttons are shown, and challenge (uis[2]) is hidden on Android.
				for (int i = 0; i < uis.Length - 1; i++) {
					uis [i].SetVisible (true);
					uis [i].changeToBlue ();
				}
				lblAchievement.SetVisible (true);
				lblLeaderboard.SetVisible (true);
				uis [2].SetVisible (false);
			} else {
				// When not signed in, every feature button and icon label is hidden and only the
				// link button remains.
				message.txt = Datas.getArString ("GameCenter.NotLoggedIn_android") + "\r\n" + Datas.instance ().GetGameCenterAlias ();
				for (int i = 0; i < uis.Length; i++) {
					uis [i].SetVisible (false);
				}
				lblAchievement.SetVisible (false);
				lblLeaderboard.SetVisible (false);
				btnBind.SetVisible (true);
				btnBind.txt = Datas.getArString("GameCenter.LinkGameCenterBtn_android");
			}
            #endregion
		}
	}


	public  override  void  Update (  )
	{
		}

	public override  void  handleNotification(string type, object body)
	{
		// Only these two notices matter here, because either can change the bound id, the
		// signed-in id or the gameCenterBindOpen flag.
		if (type == Constant.Notice.GAMECENTER_ID_CHANGED || type == Constant.Notice.SERVER_SETTING_CHANGED)
		{
			initUIViewAndTexts();
		}
	}

	protected virtual void bindGameCenter(System.Object clickParam)
	{
    
		#region ios
		if (Datas.GetPlatform () == Datas.AppStore.ITunes) {
			string alias = Datas.instance ().GetGameCenterAlias ();
			// This mirrors the blue-button rule: the server check starts only for a signed-in
			// player whose id differs from the bound one. OnBindChecked then leaves the menu when
			// it receives true and refreshes the view when it receives false.
			if (!string.IsNullOrEmpty (auth) && auth != bind) {
				Boo.Lang.ICallable onComplete = new CompilerGenerated.BoolHandler(this.OnBindChecked);
				GameMain.instance ().CheckGameCenterIdForBind (onComplete, auth, alias);
			}
		} else if (Datas.GetPlatform () == Datas.AppStore.GooglePlay) {
			// On Google Play the same button signs out and refreshes the view when the player is
			// already signed in, signs in and leaves the menu when Google services are available,
			// and otherwise shows Google's error dialog.
			if (NativeCaller.IsSignInGameServices ()) {
				NativeCaller.LogoutGameServices ();
				initUIViewAndTexts ();
			} else if (NativeCaller.IsGoogleServiceAvailable ()) {
				NativeCaller.AuthehticatLocalUser ();
				DefaultBack (null);
			} else {
				NativeCaller.ShowGoogleErrorDialog ();
			}
		}
		#endregion
	}

	protected virtual void showLeaderboard(System.Object clickParam)
	{
    
        GameCenterHelper.ShowLeaderboardUI();
	}

	protected virtual void showAchievement(System.Object clickParam)
	{
        GameCenterHelper.ShowAchievementsUI();
	}

	protected virtual void showChallenge(System.Object clickParam)
	{
        GameCenterHelper.showChallengeUI();
	}

	internal void OnBindChecked(bool restart)
	{
		if (restart)
		{
			DefaultBack(null);
		}
		else
		{
			initUIViewAndTexts();
		}
	}

}
