/*
 * Draws one row of the user-settings list: a user name and a remove button. SetRowData reads "uid"
 * and "name" from a Hashtable and records which tab UserSettingMenu is showing. Remove then calls
 * the block or ignore removal for that uid; on success it shows a toast and makes the menu reload
 * its list.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class UserSettingItem : ListItem
{
	int userId;
	int listType;

	public Button removeBtn;
	public Label userName;
	public Label divideLine;

	public override void SetRowData(object data)
	{
		UserSettingMenu menu  = MenuMgr.getInstance().getMenu("UserSettingMenu") as UserSettingMenu;

		// The tab is captured when the row is filled, and handleClick later uses this value.
		listType = menu.getListType ();
		userId =  _Global.INT32((data as Hashtable ) ["uid"]);
		userName.txt = (data as Hashtable) ["name"] as string;
	}

	public override int Draw()
	{
		GUI.BeginGroup (rect);

		userName.Draw ();
		removeBtn.Draw ();
		divideLine.Draw ();

		GUI.EndGroup ();

		return 0;
	}

	void handleClick()
	{
		// Any list type other than these two does nothing on click.
		if(listType == Constant.UserSetting.BLOCK_USER)
		{
			UserSetting.getInstance().removeBlockUser(userId,new CompilerGenerated.ObjectHandler(successFunc));
		}
		else if(listType == Constant.UserSetting.IGNORE_USER)
		{
			UserSetting.getInstance().removeIgnoreUser(userId,new CompilerGenerated.ObjectHandler(successFunc));
		}

	}

	void successFunc(object data)
	{
		MenuMgr.instance.PushMessage(Datas.getArString("Settings.UserToast"));

		UserSettingMenu menu  = MenuMgr.getInstance().getMenu("UserSettingMenu") as UserSettingMenu;

		menu.displayInfor();
	}

	public override void Init()
	{
		userName.Init ();
		divideLine.Init ();
		removeBtn.Init ();
		removeBtn.OnClick = handleClick;
		removeBtn.txt = Datas.getArString("Settings.UserRemove");
		
	}
}
