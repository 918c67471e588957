/*
 * Shows the detail panel for one resource: an icon, a title, and a column of row names beside a
 * column of matching values. Init must run before Draw. setData fills the texts from a data array
 * and a type number. The back button pops this detail view off the castle menu's overview content.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ResourceItemObj : UIObject {
	public Button btnBack;
	public Label labelName;
	public Label picIcon;
	public Label labelItemsName;
	public Label labelItemsValues;
	public Label frameBg;
	
	private String pathPic ;
	
	public override void Init()
	{
		btnBack.Init();
		labelName.Init();
		picIcon.Init();
		labelItemsName.Init();
		labelItemsValues.Init();
		frameBg.Init();
	}
	
	void handleBtn()
	{
		
        	// The menu is looked up on each click, and nothing happens when no NewCastleMenu is
        	// found.
        	NewCastleMenu curMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		if (curMenu) {
			curMenu.overviewContent.popSubResource();
		}
	}
	
    public override int Draw()
    {
        GUI.BeginGroup(rect);
        frameBg.Draw();
        btnBack.Draw();
        // The click handler is set again on every Draw call, always to handleBtn.
        btnBack.OnClick = new Action(handleBtn);
   		labelName.Draw();
        picIcon.Draw();
        labelItemsName.Draw();
        labelItemsValues.Draw();
        GUI.EndGroup();
        return 0;
    }
	
	public virtual void setData(UnityScript.Lang.Array data , int type)
	{
		// Types 1 to 4 show eight rows and need at least eight data entries; any other type shows
		// seven rows and needs seven. Names and values line up only because both columns use the
		// same "\n\n" row separator.
		if (type == 1 || type == 2 || type == 3 || type == 4) {
	    		labelItemsName.txt = Datas.getArString("OpenPalace.BaseBuildingProduction") + "\n\n" + Datas.getArString("OpenPalace.UrbanPraefectBonus")
	    		+ "\n\n" + Datas.getArString("OpenPalace.resbonus")+ "\n\n" + Datas.getArString("OpenPalace.WildsBonus")+ "\n\n" 
				+ Datas.getArString("OpenPalace.ItemBonus")+ "\n\n" + Datas.getArString("OpenPalace.OtherBonus") + "\n\n" + Datas.getArString("OpenPalace.TotalBonus") 
				+ "\n\n" + Datas.getArString("OpenPalace.TotalTimeReduction");
			
			// Entries 1 to 6 are given a percent sign, while the first and last entries are shown
			// plain.
			labelItemsValues.txt = data[0] + "\n\n" + data[1] + "%\n\n" + data[2] + "%\n\n" + data[3] + "%\n\n" + data[4] + "%\n\n" 
				+ data[5] + "%\n\n" + data[6] + "%\n\n" + data[7];
			
		} else {
			labelItemsName.txt = Datas.getArString("OpenPalace.baseprod") + "\n\n" + Datas.getArString("MainChrome.TaxRate") + "\n\n"+ Datas.getArString("Common.Population") + "\n\n" 
				+ Datas.getArString("ShowGoldToolTip.GeneralSalary") + "\n\n"+ Datas.getArString("OpenPalace.ItemBonus")+"\n\n" + Datas.getArString("OpenPalace.TotalBonus") + "\n\n" + Datas.getArString("OpenPalace.TotalTimeReduction");
			
			// The fourth value gets a unit string from Generals.Ghr appended after a space.
			labelItemsValues.txt = data[0] + "\n\n" + data[1] + "%\n\n" + data[2] + "\n\n" + data[3] + " " + Datas.getArString("Generals.Ghr")
			+ "\n\n" + data[4] + "\n\n" +  data[5] + "\n\n" + data[6];
		}
		
		// The icon tile name and the title key are both built from type, e.g. type 2 gives the
		// tile "icon_rec2".
		pathPic = "icon_rec" +type;
		picIcon.useTile = true;
		picIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(pathPic);
        labelName.SetFont(FontSize.FontMedium, FontType.FontBold);
        labelName.SetNormalTxtColor(FontColor.FC_SHADOW);
		labelName.txt =Datas.getArString("ResourceName." + _Global.ap + type);
		
	}
}
