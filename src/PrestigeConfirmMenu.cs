/*
 * Popup that confirms prestiging a building. OnPush takes a Building.BuildingInfo. It loads the
 * picture and next-level stars through _UpdateData and fills the description and warning with the
 * building name. It then gives the scroll list two PrestigeDescItem rows: the bonus at the next
 * level and the bonus at the highest level of the next prestige. Confirming sends
 * Building.upgradeAction and switches to the main screen, while cancelling only pops. OnPopOver
 * destroys the cloned animation sprite and clears the list.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class PrestigeConfirmMenu : PopMenu {
	/// <summary>
	/// Picture rects by building shape: tall for palace, embassy and watch tower, a shorter rect
	/// for the wall, and a slightly lower fat rect for the quarry than for other buildings.
	/// </summary>
	static private Rect BIMG_RECT_TALL = new Rect( 47,90, 220,220);
	static private Rect BIMG_RECT_FAT = new Rect( 47,70, 220,220);
	static private Rect BIMG_RECT_FAT1 = new Rect( 47,80, 220,220);
	static private Rect BIMG_RECT_WALL = new Rect( 55,120, 220,164);
	public Label l_Title ;
	public Label l_Line ;
	public Label l_Description ;
	public Label l_Img ;
	public Label l_bgImg ;
	public Label l_Gain ;
	public Label l_Star1 ;
	public Label l_Star2 ;
	public Label l_Star3 ;
	public Label l_bgDark ;
	public Label l_bgDarkTiao ;
	public ScrollList scroll ;
	public PrestigeDescItem item ;
	public Label l_ConfirmTips ;
	public Button btnCancel ;
	public Button btnPrestige ;
	
	/// <summary>
	/// Instance cloned in _UpdateData; its texture is what l_Img shows, and it is kept so OnPopOver
	/// can destroy it.
	/// </summary>
	private GameObject m_animationSprClone ;
	private Building.BuildingInfo m_buildingInfo ;
	
	public override void Init() {
		base.Init();
		l_Title.txt = Datas.getArString("Common.Prestige");
		l_Gain.txt = Datas.getArString("Prestige.Bonuses");
		
		l_Line.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line",TextureType.DECORATION);
		l_bgDark.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2",TextureType.DECORATION);
		l_bgDarkTiao.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2",TextureType.DECORATION);
		l_Star1.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
		l_Star2.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
		l_Star3.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
		
		btnCancel.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal",TextureType.BUTTON);
		btnCancel.mystyle.onNormal.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);
		btnCancel.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);
		btnPrestige.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal",TextureType.BUTTON);
		btnPrestige.mystyle.onNormal.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);
		btnPrestige.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);
		
		btnCancel.txt = Datas.getArString("Common.Cancel");
		btnPrestige.txt = Datas.getArString("Common.Prestige");
		btnCancel.OnClick =   new System.Action(OnCancel) ;
		btnPrestige.OnClick = new System.Action(OnPrestige) ;
		
		// Each scroll row is created from item as its template.
		scroll.Init(item);
	}
	
	public override void Update() {
		scroll.Update();
	}
	
	public override void DrawItem() {
		l_Title.Draw();
		l_Line.Draw();
		l_bgImg.Draw();
		l_Img.Draw();
		l_Description.Draw();
		l_bgDark.Draw();
		l_bgDarkTiao.Draw();
		l_Gain.Draw();
		l_ConfirmTips.Draw();
		l_Star1.Draw();
		l_Star2.Draw();
		l_Star3.Draw();
		btnCancel.Draw();
		btnPrestige.Draw();
		scroll.Draw();
	}

	/// <summary>
	/// A param that is not a BuildingInfo leaves the menu unchanged. The first row uses the level
	/// after curLevel. The second row uses highestLv, the maximum level of prestige curPrestigeLv +
	/// 1, and describes it by passing highestLv - 1 as the current level, just as the first row
	/// passes curLevel. Both rows show curPrestigeLv + 1 stars; from prestige 1 that is two stars
	/// each.
	/// </summary>
	public override void OnPush(object param) {
		m_buildingInfo = param as Building.BuildingInfo;
		if( null == m_buildingInfo )
			return ;
		
		_UpdateData();
		
		string tips = Datas.getArString("Prestige.BuildingModalDesc");
		tips = tips.Replace("{0}",m_buildingInfo.buildName);
		l_Description.txt = tips;
		
		string tips2 = Datas.getArString("Prestige.ModalWarning");
		tips2 = tips2.Replace("{0}",m_buildingInfo.buildName);
		l_ConfirmTips.txt = tips2;
		
		UnityScript.Lang.Array itemData = new UnityScript.Lang.Array();
		string totalString = Datas.getArString("Prestige.LevelXBonus");
		HashObject curPrestigeData = GDS_Building.instance().getPrestigeDataFromRealLv(m_buildingInfo.typeId, m_buildingInfo.curLevel);
		int curPrestigeLv = _Global.INT32(curPrestigeData["prestige"]);
		
		int nextLv = m_buildingInfo.curLevel + 1;
		int highestLv = GDS_Building.instance().getMaxLevelOfThisPrestige(m_buildingInfo.typeId, curPrestigeLv + 1);
		
		HashObject nextPrestigeData = GDS_Building.instance().getPrestigeDataFromRealLv(m_buildingInfo.typeId, nextLv);
		HashObject highestPrestigeData = GDS_Building.instance().getPrestigeDataFromRealLv(m_buildingInfo.typeId, highestLv);
		
		// The "{0}" in the bonus title gets the level stored in the prestige data, not nextLv
		// itself.
		totalString = totalString.Replace("{0}", string.Empty + nextPrestigeData["level"].Value);
		string lvDesc = Building.instance().getNextLevelDescription(m_buildingInfo.typeId, m_buildingInfo.curLevel);
		Hash bonus = new Hash();
		bonus.Add("prestige", curPrestigeLv + 1);
		bonus.Add("lvBonus", totalString);
		bonus.Add("lvDesc", lvDesc);
		HashObject data = new HashObject(bonus);
		itemData.Push(data);
		
		totalString = Datas.getArString("Prestige.LevelXBonus");
		totalString = totalString.Replace("{0}", string.Empty + highestPrestigeData["level"].Value);
		lvDesc = Building.instance().getNextLevelDescription(m_buildingInfo.typeId, highestLv - 1);
		bonus = new Hash();
		bonus.Add("prestige", curPrestigeLv + 1);
		bonus.Add("lvBonus", totalString);
		bonus.Add("lvDesc", lvDesc);
		data = new HashObject(bonus);
		itemData.Push(data);
		scroll.SetData(itemData);
		scroll.ResetPos();
	}
	
	/// <summary>
	/// A wall loads a static building texture. Other types load the animation sprite, clone it and
	/// take the main texture of its first child's material. If no sprite is found, tex stays null
	/// and l_Img has no background. The picture rect is chosen from the building type.
	/// </summary>
	private void _UpdateData() {
		// 设置图像
		if( m_buildingInfo != null ) {
			string prefix = Building.instance().getPrefixOfBuildingImgName(GameMain.instance().getCurCityOrder(), m_buildingInfo.typeId);
			string imgName =  GDS_Building.instance().getPrestigeImgName( m_buildingInfo.typeId, m_buildingInfo.curLevel );
			imgName = prefix + imgName;
			
			Texture2D tex = null;
			if( m_buildingInfo.typeId == Constant.Building.WALL )
				tex = TextureMgr.instance().LoadTexture(imgName, TextureType.BUILDING );
			else {
				m_animationSprClone = TextureMgr.instance().loadAnimationSprite(imgName, Constant.AnimationSpriteType.Building) ;
				if( null != m_animationSprClone ) {
					m_animationSprClone = Instantiate( m_animationSprClone ) as GameObject;
					tex = m_animationSprClone.transform.GetChild(0).renderer.material.mainTexture as Texture2D;
				}
			}
			l_Img.mystyle.normal.background = tex;
			
			if( m_buildingInfo.typeId == Constant.Building.PALACE || m_buildingInfo.typeId == Constant.Building.EMBASSY ||
			    m_buildingInfo.typeId == Constant.Building.WATCH_TOWER )
				l_Img.rect = BIMG_RECT_TALL ;
			else if ( m_buildingInfo.typeId == Constant.Building.WALL )
				l_Img.rect = BIMG_RECT_WALL;
			else if ( m_buildingInfo.typeId == Constant.Building.QUARRY ) 
				l_Img.rect = BIMG_RECT_FAT1;
			else
				l_Img.rect= BIMG_RECT_FAT;
			
			// 设置下一次提升等级
			HashObject data = GDS_Building.instance().getPrestigeDataFromRealLv(m_buildingInfo.typeId, m_buildingInfo.curLevel + 1);	// 下一级属性
			// The stars show the prestige of the next level: prestige 2 shows stars 1 and 2 and
			// hides star 3.
			int prestige = _Global.INT32( data["prestige"] );
			l_Star1.SetVisible( prestige >= 1 );
			l_Star2.SetVisible( prestige >= 2 );
			l_Star3.SetVisible( prestige >= 3 );
			
			// 设置说明文字
			string desc = l_Description.txt;
			desc = desc.Replace("{building name}", m_buildingInfo.buildName);
			l_Description.txt = desc;
		}
	}
	
	/// <summary>
	/// Relies on m_buildingInfo set by OnPush, using its type, current level and slot for the
	/// upgrade request.
	/// </summary>
	public virtual void OnPrestige() {
		// 发送消息进行提升
		Building.instance().upgradeAction( m_buildingInfo.typeId, m_buildingInfo.curLevel, m_buildingInfo.slotId );		
		
		// 返回安城界面
		MenuMgr.instance.SwitchMenu("MainChrom",null);
	}
	
	public virtual void OnCancel() {
		MenuMgr.instance.PopMenu("");
	}
	
	/// <summary>
	/// The sprite clone was instantiated on its own, so it is destroyed here when the popup closes.
	/// Clearing the scroll drops the rows built in OnPush.
	/// </summary>
	public override void OnPopOver() {
		if( null != m_animationSprClone )
			Destroy( m_animationSprClone.gameObject );
		
		scroll.Clear();
	}
	
}
