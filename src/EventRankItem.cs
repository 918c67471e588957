/*
 * Shows one ranking row: rank, name with the alliance on a second line when present, and score.
 * Clicking anywhere on the row opens EventRankAwardPreviewMenu with that row's data.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventRankItem : FullClickItem
{
	public Label lblRank;
	public Label lblName;
	public Label lblScore;
	
	/// <summary>
	/// Kept so PreViewReward can pass the same row to the preview menu.
	/// </summary>
	private HashObject m_data;
    public override void  Init ()
	{
        base.Init();
		btnDefault.OnClick = PreViewReward;
		line.setBackground("Dividing_line",TextureType.DECORATION);
		line.rect.height = 3;
    }
	
	public override void  Update ()
	{
	}
	
	public override void  SetRowData ( object _data  )
	{
		m_data = _data as HashObject;
		lblRank.txt = (string)m_data["rank"].Value;
		lblName.txt = (string)m_data["name"].Value;
		// The alliance line is added only when its string is non-empty.
		if (_Global.GetString(m_data["allianceName"])!= string.Empty)
			lblName.txt += "\n"+m_data["allianceName"].Value;
		lblScore.txt = (string)m_data["score"].Value;
	}
	
	public override int Draw ()
	{
		// Children draw in coordinates relative to rect until EndGroup.
		GUI.BeginGroup(rect);
		DrawDefaultBtn();
		lblRank.Draw();
		lblName.Draw();
		lblScore.Draw();
		line.Draw();
		GUI.EndGroup();
		
		return 0;
	}
	
	public virtual void  PreViewReward ()
	{		
		MenuMgr.getInstance().PushMenu("EventRankAwardPreviewMenu",m_data, "trans_pop");
	}
}
