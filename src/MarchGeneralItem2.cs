/*
 * A list row for choosing a general for a march. SetRowData first calls Init, then fills the name,
 * portrait, level and experience from General.calcExpLvl, and attack and health from GearManager.
 * Draw copies data.selected into the toggle every frame. Selecting through the toggle or the click
 * area reports MARCH_GENERAL_SELECT to handlerDelegate, and the experience button pushes
 * GenExpBoostMenu with the knight's id.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class MarchGeneralItem2 : ListItem {
    public ToggleButton toggle_button;
    public Label l_img;
    public Label l_name;
	public Label l_lv;
	public Button btn_exp;
	public PercentBar p_bar;
	public Label l_per;
	
	public SimpleButton area_Btn;
	
	protected GeneralInfoVO data;
	
	public Label attackIcon;
	public Label attackContent;
	public Label healthIcon;
	public Label healthContent;
	public Label levelIcon;
	
	public Label l_Line;
	
	public override int Draw(){
		GUI.BeginGroup(rect);
        if(data != null)
		     toggle_button.selected = data.selected;
        toggle_button.Draw();
		area_Btn.Draw();
        l_img.Draw();
        l_name.Draw();
		l_lv.Draw();
		btn_exp.Draw();
		p_bar.Draw();
		l_per.Draw();
		
		levelIcon.Draw();
		attackIcon.Draw();
		attackContent.Draw();
		healthIcon.Draw();
		healthContent.Draw();
		l_Line.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void Init () 
	{
		p_bar.Init();
		p_bar.Init(50,100);
		btn_exp.txt = Datas.getArString("Common.PlusExp_button");
		btn_exp.OnClick = new System.Action<object>(buttonHandler);
		
		// The click area covers the row from its left edge to 20 short of the experience button,
		// at full row height.
		area_Btn.rect.width = btn_exp.rect.x - 20;
		area_Btn.rect.height = rect.height;
		area_Btn.OnClick = areaClick;
		
		l_Line.setBackground("between line_list_small", TextureType.DECORATION);
	}
	
    public override void SetRowData( object obj ){
		Init();
		data = obj as GeneralInfoVO;
        toggle_button.valueChangedFunc = valueChangedFunc;
		l_name.txt = General.getKnightShowName(data.knightName, GameMain.instance().getCurCityOrder());
		l_img.useTile = true;
        l_img.tile = TextureMgr.instance().GeneralSpt().GetTile( General.getGeneralTextureName(data.knightName, GameMain.instance().getCurCityOrder()));
		
		Array tmparr = General.instance().calcExpLvl(""+data.knightId);
		
		var knight = GearManager.Instance().GearKnights.GetKnight(data.knightId);
		// Entries 0 and 2 of the calcExpLvl array fill the "a/b" text and the bar; entry 1 is the
		// level text.
		l_per.txt = tmparr[0] + "/" + tmparr[2];
		l_lv.txt = tmparr[1] + "";
		
		attackContent.txt = "" + GearManager.Instance().GetShowKnightAttack( knight );
		healthContent.txt = "" + GearManager.Instance().GetShowKnightLife( knight );
				
		p_bar.Init(System.Convert.ToSingle(tmparr[0]),System.Convert.ToSingle(tmparr[2]));

	}
	
	protected virtual void areaClick( object clickParam ){
		// Tapping an already selected row does nothing.
		if(data != null && !data.selected)
			valueChangedFunc(true);
	}
	
	protected virtual void buttonHandler( object clickParam ){
		Boo.Lang.Hash param = new Boo.Lang.Hash();
		param.Add("kid", data.knightId);
		MenuMgr.instance.PushMenu("GenExpBoostMenu", param, "trans_pop" );
	}
	
	/// <summary>
	/// Only selection is reported. A false value, meaning deselection, is ignored.
	/// </summary>
	protected virtual void valueChangedFunc(bool b){
		if(b){
			if(handlerDelegate != null)
				handlerDelegate.handleItemAction(Constant.Action.MARCH_GENERAL_SELECT, data);
		}
	}
	
	/// <summary>
	/// The portrait is drawn by graphics only when the row lies wholly in view. With pos 100 and
	/// list 500, a row at y 80 fails (80 - 100 &lt; 0), and a row at y 200 of height 80 passes (280
	/// - 100 = 180 ≤ 500).
	/// </summary>
	public override void SetScrollPos (int pos, int listHeight) {
		if (l_img) { 
			if (rect.y - pos < 0 || !(rect.y + rect.height - pos <= listHeight) )  { 
				l_img.drawTileByGraphics = false;
			} 
			else { 
				l_img.drawTileByGraphics = true;
			} 
		}
	} 

}
