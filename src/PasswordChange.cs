using System;
using UnityEngine;

/// <summary>
/// Signing in to an account with its email and password (login.php: email, password -> naid,
/// privetor_id, access_token, as register.php answers). Pushed on its own when the account was changed
/// elsewhere (GameMain.AccountUpdate: the seed updates stop until the player signs in again), and
/// PlayerSetting's "I have an account" page (PlayerSetting.login).
/// </summary>
[Serializable]
public class PasswordChange : SubMenu
{
	public Label message;
	public Label email;
	public TextField emailTextField;
	public Label password;
	public PasswordField passwordTextField;
	public Button btnLogin;

	public override void Init()
	{
		rect = new Rect(20, 180, 600, 600);
		base.Init();
		btnClose.rect = new Rect(rect.width - 70, 10, 60, 60);
		InitParts();
	}

	public override void Init(ComposedMenu parent)
	{
		base.Init(parent);
		InitParts();
	}

	private void InitParts()
	{
		title.rect = new Rect(0, 20, rect.width, 50);
		title.txt = Datas.getArString("Settings.IHaveID");
		message.rect = new Rect(30, 80, rect.width - 60, 80);
		email.rect = new Rect(30, 170, 200, 50);
		email.txt = Datas.getArString("Settings.Email");
		emailTextField.rect = new Rect(230, 170, rect.width - 260, 50);
		emailTextField.Init();
		password.rect = new Rect(30, 240, 200, 50);
		password.txt = Datas.getArString("Settings.Password");
		passwordTextField.rect = new Rect(230, 240, rect.width - 260, 50);
		passwordTextField.Init();
		btnLogin.rect = new Rect((rect.width - 200) / 2, 330, 200, 60);
		btnLogin.txt = Datas.getArString("Settings.Login");
		btnLogin.OnClick = new Action(Login);
		btnBack.rect = new Rect(20, 10, 100, 60);
		btnBack.txt = Datas.getArString("Common.Back");
	}

	public override void OnPush(object param)
	{
		// On its own the page says why the player must sign in again.
		message.txt = m_parent == null ? Datas.getArString("Settings.PasswordChanged") : string.Empty;
		emailTextField.txt = Datas.instance().getEmail();
		passwordTextField.txt = string.Empty;
	}

	private void Login()
	{
		if (emailTextField.txt == string.Empty || passwordTextField._txt == string.Empty)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_1600"));
			return;
		}
		WWWForm form = new WWWForm();
		form.AddField("email", emailTextField.txt);
		form.AddField("password", passwordTextField._txt);
		UnityNet.DoRequest("login.php", form, new CompilerGenerated.HashObjectHandler(LoginSuccess), null);
	}

	private void LoginSuccess(HashObject result)
	{
		Datas.instance().setNaid(_Global.GetString(result["naid"]));
		Datas.instance().setAccessToken(_Global.GetString(result["access_token"]));
		Datas.instance().setPrivetorId(_Global.INT64(result["privetor_id"]));
		Datas.instance().setEmail(emailTextField.txt);
		GameMain.instance().LoginSucess();
		MenuMgr.instance.PopMenu(string.Empty);
	}

	public override void OnPop()
	{
		if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
	}

	public override void DrawTitle()
	{
		title.Draw();
		if (m_parent == null)
			btnClose.Draw();
		else
			btnBack.Draw();
	}

	public override void DrawItem()
	{
		message.Draw();
		email.Draw();
		emailTextField.Draw();
		password.Draw();
		passwordTextField.Draw();
		btnLogin.Draw();
	}
}
