/*
 * Renders one row in a list of idle knights and wires its button to assign that knight to a
 * position. SetRowData reads a Hashtable with name, level, salary, pos and kid keys, fills the
 * icon, title, level and salary labels, and sets the click handler. After a successful assignment
 * the callback closes the pop-up, shows a toast and refreshes the lists of an open GeneralMenu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AssignGeneralItem : ListItem {
	
	public Label bgLabel;
	public Label separateLine;
	public Label salaryLabel;
	

	
	public override void Init() {
		
		// The separator is forced to 4 units tall.
		separateLine.setBackground("between line_list_small", TextureType.DECORATION);
		separateLine.rect.height = 4;
				
	}
	
	public override int Draw(){
		// Children draw inside the group, so their rects are relative to the row; bgLabel is drawn
		// first so it sits beneath the rest.
		GUI.BeginGroup(rect);
			bgLabel.Draw();			
			icon.Draw();
			title.Draw();
			description.Draw();
			btnSelect.Draw();
			salaryLabel.Draw();
			
			separateLine.Draw();
		GUI.EndGroup();
		
		return 0;
		
	}
	
	
	public override void SetRowData(object data) {
		
		// The current city's order selects that city's texture and display name for the knight.
		int cityOrder = GameMain.instance().getCurCityOrder();
		
		Hashtable d = data as Hashtable;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().GeneralSpt().GetTile(General.getGeneralTextureName(d["name"] as string, cityOrder));
		title.txt = General.getKnightShowName(d["name"] as string, cityOrder);
		description.txt = Datas.getArString("Common.Lv") + d["level"];
		salaryLabel.txt = d["salary"] + " " + Datas.getArString("Generals.Ghr");
		btnSelect.txt = Datas.getArString("Common.Assign");
		// The handler closes over d, so each row assigns its own kid to the pos it was given.
		btnSelect.OnClick = new System.Action<object>(delegate(object param) {
			General.instance().assignJob(_Global.INT32(d["pos"]), _Global.INT32(d["kid"]), new CompilerGenerated.NoArgHandler(() => {
				MenuMgr menuMgr = MenuMgr.getInstance();								
				menuMgr.PopMenu("", "trans_pop");
				menuMgr.PushMessage(Datas.getArString("ToastMsg.General_ASSIGNOK"));
				GeneralMenu generalMenu = menuMgr.getMenu("GeneralMenu") as GeneralMenu;
				// GeneralMenu may not be open; its lists are refreshed only when it is found.
				if (generalMenu) {					
					generalMenu.positionList.SetData(General.instance().getLeaders());
					generalMenu.generalTab.setListData(General.instance().getGenerals());
				}
			}));
		});

	}
}
