using System;
using UnityEngine;

/// <summary>
/// A row of the leaderboard (a MightItem): the rank, the player's name with the alliance's under it,
/// the might. A tap opens the player's profile, which loads the rest of the player's details.
/// </summary>
[Serializable]
public class LeaderboardItem : FullClickItem
{
	public Label lblRank;
	public Label lblName;
	public Label lblMight;

	private MightItem m_data;

	public override void Init()
	{
		base.Init();
		btnDefault.OnClick = new Action(OpenProfile);
		line.setBackground("Dividing_line", TextureType.DECORATION);
	}

	public override void SetRowData(object data)
	{
		m_data = data as MightItem;
		lblRank.txt = m_data.Rank + "";
		lblName.txt = m_data.Name;
		if (!string.IsNullOrEmpty(m_data.AllianceName))
			lblName.txt += "\n" + m_data.AllianceName;
		lblMight.txt = _Global.NumFormat(m_data.Might);
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		DrawDefaultBtn();
		lblRank.Draw();
		lblName.Draw();
		lblMight.Draw();
		line.Draw();
		GUI.EndGroup();
		return 0;
	}

	private void OpenProfile()
	{
		UserDetailInfo info = new UserDetailInfo();
		info.userId = m_data.UserId + "";
		info.userName = m_data.Name;
		info.allianceId = m_data.AllianceId + "";
		info.allianceName = m_data.AllianceName;
		info.might = m_data.Might + "";
		info.viewFrom = UserDetailInfo.ViewFromLeaderBoard;
		MenuMgr.instance.PushMenu("PlayerProfile", info, "trans_pop");
	}
}
