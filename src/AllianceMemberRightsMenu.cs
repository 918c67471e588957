/*
 * Init must run before SetData or DrawItem, since it builds postButtons and wires each tab to set
 * selected. Each frame, DrawItem reads the picked post's rights straight from
 * AllianceRights.Rights, so server updates to the table show without reopening the menu.
 */
using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// The alliance posts and their rights (AllianceRights): a tab per post, the rights of the one picked.
/// SetData(userId, officerType, readOnly, onChange) opens it on the member's post; unless read-only,
/// Confirm hands (userId, the post picked) to onChange, which makes the change and closes the menu.
/// </summary>
[Serializable]
public class AllianceMemberRightsMenu : PopMenu
{
	public Button btnChancellor;
	public Button btnViceChancellor;
	public Button btnOfficer;
	public Button btnMember;
	public Label rightName;
	public Label rightMark;
	public Button btnConfirm;

	private Button[] postButtons;
	private int userId;
	private int selected;
	private bool readOnly;
	private ICallable onChange;

	public override void Init()
	{
		rect = new Rect(20, 120, 600, 720);
		base.Init();
		title.rect = new Rect(0, 20, rect.width, 50);
		title.txt = Datas.getArString("Alliance.MemberRights");
		btnClose.rect = new Rect(rect.width - 70, 10, 60, 60);
		postButtons = new Button[] { btnChancellor, btnViceChancellor, btnOfficer, btnMember };
		for (int i = 0; i < postButtons.Length; i++)
		{
			// A fresh local per pass: the for loop shares one i across passes, so a lambda
			// capturing i would see 4 after the loop.
			int post = Constant.Alliance.Chancellor + i;
			postButtons[i].rect = new Rect(20 + i * 140, 80, 140, 60);
			postButtons[i].txt = Datas.getArString("allianceTitle.title" + post);
			postButtons[i].OnClick = new Action(delegate() { selected = post; });
		}
		btnConfirm.rect = new Rect((rect.width - 200) / 2, rect.height - 90, 200, 60);
		btnConfirm.txt = Datas.getArString("Common.Confirm");
		btnConfirm.OnClick = new Action(Confirm);
	}

	public virtual void SetData(int userId, int officerType, bool isReadOnly, ICallable onChange)
	{
		this.userId = userId;
		// Any type outside Chancellor..Member, such as 0 for no post, opens on Member, keeping the
		// index into AllianceRights.Rights valid.
		selected = officerType >= Constant.Alliance.Chancellor && officerType <= Constant.Alliance.Member ? officerType : Constant.Alliance.Member;
		readOnly = isReadOnly;
		this.onChange = onChange;
		// Hiding Confirm when read-only or without a callback keeps the button from reaching
		// Confirm with a null onChange.
		btnConfirm.SetVisible(!readOnly && onChange != null);
	}

	private void Confirm()
	{
		onChange.Call(new object[] { userId, selected });
	}

	public override void DrawItem()
	{
		foreach (Button b in postButtons)
			b.Draw();
		// One label pair is moved and redrawn for every right, 45 px apart from y 160: right 3
		// sits at y 295.
		bool[] rights = AllianceRights.Rights[selected].haveRights;
		for (int i = 0; i < rights.Length; i++)
		{
			rightName.rect = new Rect(40, 160 + i * 45, rect.width - 160, 40);
			rightName.txt = Datas.getArString("AllianceRights.Right" + i);
			rightName.Draw();
			rightMark.rect = new Rect(rect.width - 110, 160 + i * 45, 70, 40);
			rightMark.txt = rights[i] ? Datas.getArString("Common.Yes") : Datas.getArString("Common.No");
			rightMark.Draw();
		}
		btnConfirm.Draw();
	}
}
