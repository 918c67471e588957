/*
 * Runs the sign-up form for a new account: the player enters an email and the password twice,
 * CheckInput validates the fields, and Register sends the request through UnityNet. On success
 * RegisterSuccess stores the returned naid, id, access token and email in Datas, grants the
 * sign-up rewards, reports the login to GameMain and closes the whole menu. OnPush empties all
 * three fields each time the form is shown, and OnPop hides any open on-screen keyboard.
 */
using System;
using System.Text;
using UnityEngine;

[Serializable]
public class CreatPrivetorId : SubMenu
{
	public  Label email;
	public  TextField emailTextField;
	public  Label password;
	public  TextField passwordTextField;
	public  Label password2;
	public  TextField password2TextField;
	public  Button btnCreat;
	public  Label backLabel;
	public Label passwordRule;

	public  override  void  Init ( ComposedMenu parent  )
	{
		base.Init(parent);
		title.SetFont(FontSize.Medium, FontType.Bold);
		title.txt = Datas.getArString("Settings.CreatAccount_Title");
		email.txt = Datas.getArString("Settings.Email");
		password.txt = Datas.getArString("Settings.Password");
		password2.txt = Datas.getArString("Settings.PasswordAgain");
		btnCreat.txt = Datas.getArString("Common.Create");
		btnCreat.OnClick = new CompilerGenerated.ObjectHandler(this.Register);
		passwordTextField.txt = System.String.Empty; //清空密码
		password2TextField.txt = System.String.Empty; //清空密码
		passwordRule.txt = Datas.getArString("Settings.PasswordRule");
		emailTextField.Init();
		emailTextField.setReadEndEnable(true);
		}

	public  override  void  DrawItem (  )
	{
		title.Draw();
		backLabel.Draw();
		email.Draw();
		emailTextField.Draw();
		password.Draw();
		passwordTextField.Draw();
		password2.Draw();
		password2TextField.Draw();
		passwordRule.Draw();
		btnBack.Draw();
		btnCreat.Draw();
		}

	public  virtual  void  Register ( System.Object  param  )
	{
		// Nothing is sent unless CheckInput passes, and CheckInput shows its own error message.
		if (this.CheckInput() == false)
		{
			return;
		}

		UnityNet.Register(emailTextField.txt, passwordTextField.txt, new CompilerGenerated.HashObjectHandler(RegisterSuccess), null);
    }

	public virtual void RegisterSuccess(HashObject result)
    {
        // Logs the successful sign-up under the position set on PrivetorId.
        UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 303);
		Datas.instance().setNaid(_Global.GetString(result["naid"]));
		Datas.instance().setPrivetorId(_Global.INT64(result["privetor_id"]));
		Datas.instance().setAccessToken((string)result["access_token"].Value);
		Datas.instance().setEmail(emailTextField.txt);
		AddRewards(result["rewards"]);
		GameMain.instance().LoginSucess();
		// Pops the whole menu, not just this submenu, once the login has been reported.
		MenuMgr.instance.PopMenu(string.Empty);
    }

    private bool CheckInput()
    {
        // The checks run in order: an empty email or password first, then a mismatch between the
        // two password fields. For example, typing abc and then abd clears both password fields
        // and shows the invalid-password message, while the email is kept.
        if (emailTextField.txt == System.String.Empty ||
            passwordTextField.txt == System.String.Empty)
        {
            ErrorMgr.instance().PushError("", Datas.getArString("Error.err_1600"));
            return false;
        }
        else if (passwordTextField._txt != password2TextField._txt)
        {
            ErrorMgr.instance().PushError(null, Datas.getArString("Settings.InvalidPassword"));
            passwordTextField.txt = System.String.Empty; //清空密码
            password2TextField.txt = System.String.Empty; //清空密码
            return false;
        }
        else if (passwordTextField._txt == System.String.Empty)
        {
            ErrorMgr.instance().PushError(null, Datas.getArString("Settings.InputPassword"));
            passwordTextField.txt = System.String.Empty; //清空密码
            password2TextField.txt = System.String.Empty; //清空密码
            return false;
        }

        return true;
    }

	public  override  void  OnPush ( object param  )
	{
		//清空所有密码
		passwordTextField.txt = System.String.Empty; 
		password2TextField.txt = System.String.Empty;
		emailTextField.txt = System.String.Empty;
	}

	public  virtual  void  AddRewards ( HashObject  rewards  )
	{
		object seed = GameMain.instance().getSeed();
		
		int gem = _Global.INT32(rewards["gems"]);
		Payment.instance().AddGems(gem);
		// The rater alert opens only when the rewards hold a gems entry and its value is positive;
		// the gem count is added to Payment before this check.
		if (rewards["gems"] != null && gem > 0)
		{
			GameMain.instance().CheckAndOpenRaterAlert();
		}
		
        // Item and chest rewards are maps from item id, a string key parsed to int, to a count.
        // For example, a key 1001 with value 2 calls AddItem(1001, 2). Both maps go through the
        // same AddItem call.
        UnityScript.Lang.Array keys = _Global.GetObjectKeys(rewards["items"]);
		HashObject items = rewards["items"];
        for (int i = 0; i < keys.length; i++)
		{
			MyItems.instance().AddItem(_Global.INT32(keys[i]), _Global.INT32(items[(string)keys[i]]));
		}
		
		HashObject chests = rewards["chests"];
		keys = _Global.GetObjectKeys(chests);
		for (int i = 0; i < keys.length; i++)
		{
			MyItems.instance().AddItem(_Global.INT32(keys[i]), _Global.INT32(chests[(string)keys[i]]));
		}
	}

	public  override  void  DrawBackground (  )
	{
		}

	public  override  void  OnPop (  )
	{
		if (InputText.getKeyBoard() != null)
		{
			InputText.getKeyBoard().active = false;
		}
	}

	public  override  void  DefaultBack ( object   parram  )
	{
		// Logs the back action under the shared PrivetorId.BIPosition before returning to the
		// parent submenu.
		UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 301);
		m_parent.PopSubMenu();
		}
}
