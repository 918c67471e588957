/*
 * Popup offering to create or join an alliance, above a description block laid out in its PopMenu
 * form. Each button closes the popup first and then passes its operation name to JoinAllianceTip.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class JoinAlliancePopupMenu : PopMenu
{
	public Button createAllianceBtn;

	public Button joinAllianceBtn;

	public JoinAllianceDes joinAllianceObj;

	public override void Init()
	{
		base.Init();
		createAllianceBtn.Init();
		joinAllianceBtn.Init();
		joinAllianceObj.Init();
		createAllianceBtn.txt = Datas.getArString("AllianceJoiner.CreateAllianceBtn");
		joinAllianceBtn.txt = Datas.getArString("AllianceJoiner.JoinAllianceBtn");
		createAllianceBtn.OnClick = delegate()
		{
			handleCreateBtn();
		};
		joinAllianceBtn.OnClick = delegate()
		{
			handleJoinsBtn();
		};
	}

	private void handleCreateBtn()
	{
		close();
		JoinAllianceTip.getInstance().handleOperation("createAlli");
	}

	private void handleJoinsBtn()
	{
		close();
		JoinAllianceTip.getInstance().handleOperation("joinAlli");
	}

	public override void DrawItem()
	{
		createAllianceBtn.Draw();
		joinAllianceBtn.Draw();
		joinAllianceObj.Draw();
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		// The block is placed at the popup's origin and given its full width before layout, since
		// SetLayout reads that width.
		joinAllianceObj.rect.x = 0f;
		joinAllianceObj.rect.y = 0f;
		joinAllianceObj.rect.width = rect.width;
		joinAllianceObj.SetLayout("PopMenu");
	}

	public override void OnPopOver()
	{
		// Tip rows are removed here and rebuilt by the next SetLayout.
		joinAllianceObj.Clear();
	}
}
