/*
 * One row of the prestige popup list: a bonus title, a description and up to three stars, filled
 * from a HashObject with lvBonus, lvDesc and prestige keys as built by PrestigeConfirmMenu.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class PrestigeDescItem : ListItem {
	
	static private int X_INIT = 45;
	static private int STAR_WIDTH = 25;
	static private int STAR_OFFSET = 14;
	
	public Label l_LvBonus ;
	public Label l_DescTxt ;
	public Label l_Star1 ;
	public Label l_Star2 ;
	public Label l_Star3 ;
	
	private HashObject m_data ;
	
	public override void Init() {
		l_Star1.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
		l_Star2.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
		l_Star3.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
	}
	
	/// <summary>
	/// Stars are drawn from third to first, so where they meet the first star is drawn last.
	/// </summary>
	public override int Draw() {
		GUI.BeginGroup(rect);
		l_LvBonus.Draw();
		l_DescTxt.Draw();
		l_Star3.Draw();
		l_Star2.Draw();
		l_Star1.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void SetRowData(object data) {
		m_data = data as HashObject;
		l_LvBonus.txt = (string)m_data["lvBonus"].Value;
		l_DescTxt.txt = (string)m_data["lvDesc"].Value;
		int prestige = _Global.INT32( m_data["prestige"] );
		l_Star1.SetVisible( prestige >= 1 );
		l_Star2.SetVisible( prestige >= 2 );
		l_Star3.SetVisible( prestige >= 3 );
		
		l_Star1.rect.x = X_INIT;
		l_Star2.rect.x = l_Star1.rect.x+STAR_OFFSET;
		l_Star3.rect.x = l_Star2.rect.x+STAR_OFFSET;
		
		// Text starts just past the last visible star. Stars sit at x 45, 59 and 73. Prestige 2
		// gives 45 + 25 + 14 + 5 = 89, and prestige 3 gives 103.
		l_LvBonus.rect.x = X_INIT + STAR_WIDTH + (prestige-1)*STAR_OFFSET + 5;
		l_DescTxt.rect.x = l_LvBonus.rect.x;
	}
}
