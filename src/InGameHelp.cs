/*
 * Shows an in-game help page built from localized strings for a building or another topic. Init
 * fills a scroll view with ten subtitle and text label pairs plus a help link, and maps topic keys
 * to string prefixes. OnPush resolves the prefix for the InGameHelpSetting it receives, fills and
 * stacks the sections that exist, hides the rest and places the link after the last one. OnPopOver
 * empties the scroll view again.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class InGameHelpSetting{
	public string name;
	public string type;
	public string key;
	public System.Object entity;
}

[System.Serializable]
public class InGameHelp : Menu {
	public MenuHead menuHead;
	public Label subTitle;
	public Label content;
	public InGameHelpSetting info;
	
	public Label overviewTitle;
	public Label overview;
	public Label funcTitle;
	public Label backLayer;
	
	public ScrollView scroll;
	public LinkButton helpLink;

	public Label[] subTitles;
	public Label[] texts;
	
	/// <summary>
	/// Maps "b" plus a building id, or "other" plus a key, to the prefix of the IngameHelp string
	/// keys.
	/// </summary>
	public Hashtable nameTable;
	
	public InGameHelp() {
		nameTable = new Hashtable();
	}
	
	public override void Start() {
	}
	
	public override void Update() {
		scroll.Update();
	}
	
	public override void Init() {
		menuHead.Init();
		menuHead.btn_getmore.SetVisible(false);
        menuHead.l_gem.SetVisible(false);
		menuHead.rect.height = 150;
		menuHead.setTitle(Datas.getArString("Settings.Help"));
		
		frameTop.rect = new Rect(0, 85, frameTop.rect.width, frameTop.rect.height);
		
		// Scroll
		scroll.component = new UIObject[0];
		scroll.clearUIObject();
		for (int i = 0;i < 10;i++) {
			scroll.addUIObject(subTitles[i]);
			scroll.addUIObject(texts[i]);
		}
		scroll.addUIObject(helpLink);
		
		helpLink.setInnerLinker(Datas.getArString("IngameHelp.HelpLink"), Constant.LinkerType.HELP);
		
		// Name Table
		nameTable.Clear();
		nameTable.Add("b" + Constant.Building.EMBASSY, "Embassy");
		nameTable.Add("b" + Constant.Building.ACADEMY, "AlchemyLab");
		nameTable.Add("b" + Constant.Building.STOREHOUSE, "Storehouse");
		nameTable.Add("b" + Constant.Building.VILLA, "Cottage");
		nameTable.Add("b" + Constant.Building.GENERALS_QUARTERS, "KnightsHall");
		nameTable.Add("b" + Constant.Building.RALLY_SPOT, "RallyPoint");
		nameTable.Add("b" + Constant.Building.WATCH_TOWER, "WatchTower");
		nameTable.Add("b" + Constant.Building.BARRACKS, "Barracks");
		nameTable.Add("b" + Constant.Building.WALL, "Wall");
		nameTable.Add("b" + Constant.Building.PALACE, "Castle");
		nameTable.Add("b" + Constant.Building.FARM, "Storehouse");
		nameTable.Add("b" + Constant.Building.SAWMILL, "Storehouse");
		nameTable.Add("b" + Constant.Building.QUARRY, "Storehouse");
		nameTable.Add("b" + Constant.Building.MINE, "Storehouse");
		nameTable.Add("b" + Constant.Building.RELIEF_STATION, "Reliefstation");
		nameTable.Add("b" + Constant.Building.MUSEUM, "RoundTower");
		nameTable.Add("b" + ConquerContent.CONQUESTHELP, ConquerContent.CONQUESTHELP);
		nameTable.Add("other" + "rank", "Leaderboard");
	}
	
	public override void OnPush(System.Object param) {
		base.OnPush(param);
		info = param as InGameHelpSetting;
		
		subTitle.txt = info.name;
		
		string nameKey = "";
		if (info.type == "building") {
			nameKey = nameTable["b" + info.key] as string;
		} else {
			nameKey = nameTable["other" + info.key] as string;
		}
		
		// Sections stack down from the first subtitle's y, each label getting its text height plus
		// 20. Starting at 10, a 30-high subtitle spans 10 to 60, a 100-high text 60 to 180, and
		// the next section starts at 180.
		int height = (int)subTitles[0].rect.y;
		int i;
		for (i = 0;i < 10;i++) {
			subTitles[i].SetFont();
			texts[i].SetFont();
		}
		// Show
		for (i = 0;i < 10;i++) {
			string key = nameKey + "_Subtitle" + (i+1);
			if (Datas.IsExistString("IngameHelp." + key)) {
				subTitles[i].visible = true;
				texts[i].visible = true;
				
				subTitles[i].txt = Datas.getArString("IngameHelp." + key);
				int txtH = subTitles[i].GetTxtHeight();
				subTitles[i].rect.y = height;
				subTitles[i].rect.height = txtH + 20;
				
				key = nameKey + "_Text" + (i+1);
				texts[i].txt = Datas.getArString("IngameHelp." + key);
				txtH = texts[i].GetTxtHeight();
				texts[i].rect.y = subTitles[i].rect.y + subTitles[i].rect.height;
				texts[i].rect.height = txtH + 20;
				height = (int)(texts[i].rect.y + texts[i].rect.height);
			} else {
				break;
			}
		}
		
		// With no first subtitle, i is 0 and the link is placed where the first section would
		// start.
		helpLink.rect.y = i > 0 ? texts[i-1].rect.y + texts[i-1].rect.height + 10 : height;
		
		// Labels past the last found section are hidden.
		for (int x = i;x < 10;x++) {
			subTitles[x].visible = false;
			texts[x].visible = false;
		}
		
		scroll.AutoLayout();
		scroll.MoveToTop();
	}
	
	public override void DrawItem() {
		subTitle.Draw();
		backLayer.Draw();
		scroll.Draw();
	}
	
	/// <summary>
	/// menuHead is drawn on every GUI event, so its buttons receive input; background and frame
	/// draw only on Repaint, from y 85, the same offset as frameTop.
	/// </summary>
	public override void DrawBackground() {
		menuHead.Draw();
		if (Event.current.type != EventType.Repaint) return;
		bgStartY = 85;
		DrawMiddleBg();
		frameTop.Draw();
	}

	public override void OnPopOver()
	{
		scroll.clearUIObject();
	}
}
