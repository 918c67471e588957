/*
 * Pop-up that lists idle knights for a position chosen by the caller. OnPush reads positionId and
 * title from the passed Hashtable. It builds one row per idle knight and hands the rows to a
 * ScrollList that uses an AssignGeneralItem as its row template. With no idle knights it shows the
 * empty-state label instead. OnPopOver clears the list.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class AssignGeneralMenu : PopMenu {
	
	public Label separateLine;
	public ScrollList listView;
	public AssignGeneralItem assignGeneralItem;
	public Label noGeneralLabel;
	
	
	public override void Init() {
		base.Init();
		// The template is initialised before listView receives it as the row template.
		assignGeneralItem.Init();
		listView.Init(assignGeneralItem);
		noGeneralLabel.txt = Datas.getArString("Generals.NoGeneral");
		
		separateLine.setBackground("between line", TextureType.DECORATION);
	}
	
	public override void DrawItem() {
		separateLine.Draw();
		
		noGeneralLabel.Draw();
		
		listView.Draw();
	}
	
	public override void Update() {
		listView.Update();
	}
	
	public override void OnPush(object p) {
		int position = _Global.INT32((p as Hashtable)["positionId"]);
		
		title.txt = Datas.getArString("Common.Assign") + " " + (p as Hashtable)["title"];
		
		Array idleKinghts = General.instance().getIdleKinghtsList();
		// DrawItem draws both the list and the label every frame; the visibility set here decides
		// which one appears.
		if (idleKinghts.length > 0) {
			listView.SetVisible(true);
			noGeneralLabel.SetVisible(false);
			Array list = new Array();
			foreach (object k in idleKinghts) {
				HashObject knight = k as HashObject;
				list.Push(new Hashtable {
					{"name", knight["knightName"].Value},
					{"level", knight["knightLevel"].Value},
					{"salary", (_Global.INT32(knight["knightLevel"]) * 20) + ""},
					{"pos", position},
					{"kid", knight["knightId"].Value},
				});
			}
			
			listView.SetData(list);
			listView.ResetPos();
		} else {
			listView.SetVisible(false);
			noGeneralLabel.SetVisible(true);
		}
	}
	
	public override void OnPopOver()
	{
		listView.Clear();
	}
}
