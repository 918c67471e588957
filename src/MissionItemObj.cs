/*
 * Shows one quest's detail page: icon, objective title, description, a grid of reward items and,
 * for a finished quest, a claim button with a completed decoration. Init must run first. setData
 * then stores the quest id and finished flag, rebuilds the reward grid through getInfor and picks
 * the icon from the quest list's image entry. Claiming calls Quests.getReward with
 * getRewardSuccess as the callback, which plays a sound, has the Mission menu refresh this quest
 * and pops the sub-menu. The back button only pops.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using System;

[System.Serializable]
public class MIssionItemObj : UIObject{

	public Label subMenuTitle ;
	public Label itemIcon ;
	public Label itemDecoration;
	
	public Label questDescription ;
	public Label questReward ;	

	public Label lbBackground ;
	public Button btnBack ;
	public Label lbBack ;
	public Button btnGetReward ;
	public QuestRewardItem rewardItem;

	public ComposedUIObj componentObj;
	private UnityScript.Lang.Array g_rewards ;
	private HashObject questlist ;
	private int g_curQuestID ;
	private bool g_isFinished ;
	private Mission.MissionItem data ;
	/// <summary>
	/// Initialises every child label and button and wires both buttons to their handlers.
	/// </summary>
	public 	override void Init() {
		TextureMgr texMgr = TextureMgr.instance();
		itemDecoration.setBackground ("Quest_Completed",TextureType.DECORATION);		
		subMenuTitle.Init();
		itemIcon.Init();
		questDescription.Init();
		questReward.Init();
		itemDecoration.Init();
		componentObj.Init();
		lbBackground.Init();
		btnBack.Init();
		btnBack.OnClick = new System.Action<object>(handleBack) ;
		btnGetReward.Init();
		btnGetReward.OnClick = new System.Action(this.handleGetReward) ;
		
		questlist = Datas.instance().questlist() ;
		lbBackground.mystyle.normal.background = texMgr.LoadTexture("Quest_Page",TextureType.DECORATION);
		lbBack.mystyle.normal.background = texMgr.LoadTexture("button_flip_dark_right_normal",TextureType.BUTTON);
	}
	
	/// <summary>
	/// Children are drawn inside the item's rect, so their rects are relative to it. The claim
	/// button and the completed decoration appear only when setData saw a finished quest.
	/// </summary>
	public override int Draw() {
		GUI.BeginGroup(rect);
		lbBackground.Draw();
		btnBack.Draw();
		lbBack.Draw();
		subMenuTitle.Draw();
		itemIcon.Draw();
		questDescription.Draw();
		questReward.Draw();
		componentObj.Draw();
		if(g_isFinished)
		{
			btnGetReward.Draw();
			itemDecoration.Draw();
		}
		GUI.EndGroup();	
		return 0 ;
	}
	
	public virtual void handleGetReward() {
		Quests.instance().getReward(g_curQuestID,new CompilerGenerated.HashObjectHandler(this.getRewardSuccess)) ;
	}
   
   /// <summary>
   /// Runs after a reward claim succeeds. The reply passed in is not read; the id to refresh comes
   /// from the mission item stored by setData. The null checks cover getMenu returning something
   /// other than a Mission.
   /// </summary>
   private void getRewardSuccess(HashObject data) {
   		SoundMgr.instance().PlayEffect("quest_complete", false) ;
   		Mission mission = MenuMgr.getInstance().getMenu("Mission") as Mission ;
   		if (mission != null) mission.resetDisplayInfor(this.data.id) ;
   		if (mission != null) mission.popSubMenu(false) ;
   }
    
   private void handleBack(object _data) {
   		Mission mission = MenuMgr.getInstance().getMenu("Mission") as Mission ;
   		if (mission != null) mission.popSubMenu(true) ;
   }
   
	/// <summary>
	/// Rebuilds the reward grid from scratch: it clears componentObj, then clones rewardItem once
	/// for each reward shown. Resource rewards with id above 4 are skipped and take no grid slot,
	/// because temp counts only placed items. There are four items per row; the sixth placed item
	/// (temp 5) gets row 1 and column 1, so x = 40 + width and y = height.
	/// </summary>
	private void getInfor(int curQuestID) {
		g_rewards = Quests.instance().rewards(curQuestID) ;
		componentObj.clearUIObject();
		int temp = 0 ;
		for(int i=0;i<g_rewards.length;i++)
		{
			Quests.DataReward dr = g_rewards[i] as Quests.DataReward ;
			//只显示经验和金钱
			if(dr.type == "resource" && dr.id > 4)
			{
				continue ;
			}
			
			QuestRewardItem t = Instantiate(rewardItem) as QuestRewardItem;

			int y = temp/4;
			int z = temp%4;
			
			t.rect.x = 40+z*t.rect.width;
			t.rect.y = y*t.rect.height;
				
			temp++ ;
			
			t.setData(dr);
			componentObj.addUIObject(t);	
		}
	}
	
	public virtual void clear() {
		componentObj.clearUIObject();
	}
    
    /// <summary>
    /// Reads the quest's image entry under key "q"+id and chooses a sprite sheet from its a0 value,
    /// then the tile named by a1. For a0 "7" or "999" it returns null, because setData loads those
    /// as plain textures. "3" and "4" share the unit sheet, "5" and "6" share the else-icon sheet,
    /// and "15" uses the building sheet.
    /// </summary>
    private Tile getTexture(int _id) {
    	HashObject data = Datas.instance().questlist() ;
    	HashObject image = data["q" + _id]["image"];
    	TileSprite tileSprite = null ;
    	if(object.Equals(image["a0"].Value, "1")) {
			tileSprite = TextureMgr.instance().BuildingSpt();
		} else if (object.Equals(image["a0"].Value, "2")) {
			tileSprite = TextureMgr.instance().ResearchSpt();
		} else if (object.Equals(image["a0"].Value, "3")) {
			tileSprite = TextureMgr.instance().UnitSpt();
		} else if (object.Equals(image["a0"].Value, "4")) {
			tileSprite = TextureMgr.instance().UnitSpt();
		} else if (object.Equals(image["a0"].Value, "5")) {
			tileSprite = TextureMgr.instance().ElseIconSpt();
		} else if (object.Equals(image["a0"].Value, "6")) {
			tileSprite = TextureMgr.instance().ElseIconSpt();
		} else if (object.Equals(image["a0"].Value, "8")) {
			tileSprite = TextureMgr.instance().ItemSpt();
		} else if (object.Equals(image["a0"].Value, "15")) {
			//用建筑的图
			tileSprite = TextureMgr.instance().BuildingSpt();
		}
    	
    	Tile result = null ;
    	object temp = null ;
    	if(!object.Equals(image["a0"].Value, "999") && !object.Equals(image["a0"].Value, "7")) {
    		temp = tileSprite.GetTile((string)image["a1"].Value) ;
    	} else {
    		return null ;
    	}
    	result = (Tile)temp ;
    	return result;
    }
    
	/// <summary>
	/// Expects a Mission.MissionItem. The icon is reset before it is set, so an earlier quest's
	/// tile or background does not remain. An a0 of "7" loads a1 from map textures and "999" loads
	/// it from button textures. Other a0 values draw the tile when getTexture found one. Title and
	/// description are localized strings keyed by "q"+id.
	/// </summary>
	public virtual void setData(object _data) {
		data = _data as Mission.MissionItem;
		g_curQuestID = data.id;
		g_isFinished = data.isFinished;
		this.getInfor(g_curQuestID);		
		HashObject questImageData = Datas.instance().questlist() ;
		HashObject image = questImageData["q" + g_curQuestID]["image"];
		Tile t = getTexture(g_curQuestID);
		// img
		itemIcon.mystyle.normal.background = null ;
		itemIcon.useTile = false ;
		if(!object.Equals(image["a0"].Value, "999") && !object.Equals(image["a0"].Value, "7")) {
			if(t!=null){
				itemIcon.useTile = true ;
				itemIcon.tile = t;
			}
		} else if (object.Equals(image["a0"].Value, "7")) {
			//图片
			itemIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture((string)image["a1"].Value,TextureType.MAP);
		} else {
			itemIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture((string)image["a1"].Value,TextureType.BUTTON);
		}
		// 标题
		subMenuTitle.txt =  Datas.getArString("questObjectives."+"q"+g_curQuestID);
		
		// 文本
		questDescription.txt = Datas.getArString("questDesc."+"q"+g_curQuestID);
		questReward.txt = Datas.getArString("QuestsModal."+"QuestRewards")+":";		
		btnGetReward.txt = Datas.getArString("QuestsModal."+"GetReward");
	}
	
	/// <summary>
	/// The back button and its arrow label are toggled together so they stay in step.
	/// </summary>
	public virtual void setBtnBackVisible(bool _isVisible) {
		btnBack.SetVisible(_isVisible);
		lbBack.SetVisible(_isVisible);
	}
}
