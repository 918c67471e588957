/*
 * Shows a five-row summary of resource income, with current production and upkeep per hour for
 * food, wood, stone, steel and gold. Each row has an icon, an arrow and a tinted button. The
 * button opens that resource's detail view through pushSubResource on the castle menu's overview
 * content. The ids used there match the indices of the production array in setData: gold 0, food
 * 1, wood 2, stone 3, steel 4. Init prepares the child widgets, Draw paints them each frame in a
 * fixed order, and setData fills their texts.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ResourceViewObj : UIObject {
	public Label iconFood;
    public Label iconWood;
    public Label iconSteel;
    public Label iconStone;
    public Label iconGold;
	public Button btnFood;
    public Button btnWood;
    public Button btnSteel;
    public Button btnStone;
    public Button btnGold;

	public Color _color;
	
	public Label arrowFood;
    public Label arrowWood;
    public Label arrowSteel;
    public Label arrowStone;
    public Label arrowGold;

	public Label frameBg;
	public Label frameUp;

	public Label labelType;
	public Label labelCurPro;
	public Label labelUpkeep;

	public Label foodCur;
	public Label foodUpkeep;
	
	public Label woodCur;
	public Label woodUpkeep;
	
	public Label stoneCur;
	public Label stoneUpkeep;
	
	public Label steelCur;
	public Label steelUpkeep;
	
	public Label goldCur;
	public Label goldUpkeep;
	
	public Label l_line1;
	public Label l_line2;
	public Label l_line3;
	public Label l_line4;
	public Label l_line5;

	public override void Init()
	{
		foodCur.Init();
		foodUpkeep.Init();
		woodCur.Init();
		woodUpkeep.Init();
		stoneCur.Init();
		stoneUpkeep.Init();
		steelCur.Init();
		steelUpkeep.Init();
		
		btnFood.Init();
		btnWood.Init();
		btnSteel.Init();
		btnStone.Init();
		iconFood.Init();
		iconWood.Init();
		iconSteel.Init();
		iconStone.Init();
		
		arrowFood.Init();
		arrowWood.Init();
		arrowSteel.Init();
		arrowStone.Init();
		frameBg.Init();
		frameUp.Init();
		labelType.Init();
		labelCurPro.Init();
		labelUpkeep.Init();
	}
	
	/// <summary>
	/// Each handler looks up NewCastleMenu at click time, does nothing if it is absent, and passes
	/// its resource id.
	/// </summary>
	void handleFood()
	{
		
        	NewCastleMenu curMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		if (curMenu) {
			curMenu.overviewContent.pushSubResource(1);
		}
	}
	
	void handleWood()
	{
        	NewCastleMenu curMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		if (curMenu) {
			curMenu.overviewContent.pushSubResource(2);
		}
	}
	
	void handleStone()
	{
        	NewCastleMenu curMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		if (curMenu) {
			curMenu.overviewContent.pushSubResource(3);
		}
	}
	
	void handleSteel()
	{
        	NewCastleMenu curMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		if (curMenu) {
			curMenu.overviewContent.pushSubResource(4);
		}
	}
	
	void handleGold()
	{
		
        	NewCastleMenu curMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		if (curMenu) {
			curMenu.overviewContent.pushSubResource(0);
		}
	}
    public override int Draw()
    {
        GUI.BeginGroup(rect);
        frameBg.Draw();
		frameUp.Draw();
        iconFood.Draw();
		iconWood.Draw();
		iconSteel.Draw();
		iconStone.Draw();
		iconGold.Draw();
			// The buttons are drawn with a 40%-opaque black tint; the previous GUI.color is saved
			// and restored so later widgets are drawn untinted.
			Color tmpC = GUI.color;
			GUI.color = new Color(0, 0, 0, 0.4f);
		    btnFood.Draw();
		    btnWood.Draw();
		    btnSteel.Draw();
		    btnStone.Draw();
		    btnGold.Draw();
			GUI.color = tmpC;
		arrowFood.Draw();
		arrowWood.Draw();
		arrowSteel.Draw();
		arrowStone.Draw();
		arrowGold.Draw();
		
        // The click handlers are set again on every frame, after the buttons have been drawn.
        btnStone.OnClick = new Action(handleStone);
        btnSteel.OnClick = new Action(handleSteel);
        btnWood.OnClick = new Action(handleWood);
        btnFood.OnClick = new Action(handleFood);
        btnGold.OnClick = new Action(handleGold);
        labelType.Draw();
        labelCurPro.Draw();
        labelUpkeep.Draw();
        foodCur.Draw();
        foodUpkeep.Draw();
        woodCur.Draw();
        woodUpkeep.Draw(); 
        stoneCur.Draw();
        stoneUpkeep.Draw();
        steelCur.Draw();
		steelUpkeep.Draw();
		goldCur.Draw();
		goldUpkeep.Draw(); 
		l_line1.Draw();
		l_line2.Draw();
		l_line3.Draw();
		l_line4.Draw();
		l_line5.Draw();
        GUI.EndGroup();
        return 0;
    }

		public virtual void setData(UnityScript.Lang.Array _curPro , long _upkeep)
		{
			// The five row separators get the same decoration texture on every setData call.
			l_line1.setBackground("between line_list_small" ,TextureType.DECORATION);
			l_line2.setBackground("between line_list_small" ,TextureType.DECORATION);
			l_line3.setBackground("between line_list_small" ,TextureType.DECORATION);
			l_line4.setBackground("between line_list_small" ,TextureType.DECORATION);
			l_line5.setBackground("between line_list_small" ,TextureType.DECORATION);
			
			labelType.SetFont(FontSize.FontMedium, FontType.FontBold);
            labelType.SetNormalTxtColor(FontColor.FC_SHADOW);
			labelType.txt = Datas.getArString("Common.Type");
			
			labelCurPro.SetFont(FontSize.FontMedium, FontType.FontBold);
            labelCurPro.SetNormalTxtColor(FontColor.FC_SHADOW);
			labelCurPro.txt = Datas.getArString("Common.CurrentProduction");
			
			labelUpkeep.SetFont(FontSize.FontMedium, FontType.FontBold);
            labelUpkeep.SetNormalTxtColor(FontColor.FC_SHADOW);
			labelUpkeep.txt = Datas.getArString("Common.UpkeepCost");
			
			// The production array is converted to long[] so upkeep can be added to the food
			// entry, e.g. a food value of 500 with upkeep 200 is shown as 700 per hour.
			long[] cur = _curPro.ToBuiltin(typeof(long)) as long[]; 
			long curFood = cur[1]+(long)_upkeep;
			foodCur.txt = curFood + "/" + Datas.getArString("TimeStr.timeHr");
			woodCur.txt = _curPro[2] + "/" + Datas.getArString("TimeStr.timeHr");
			stoneCur.txt = _curPro[3] + "/" + Datas.getArString("TimeStr.timeHr");
			steelCur.txt = _curPro[4] + "/" + Datas.getArString("TimeStr.timeHr");
			goldCur.txt = _curPro[0] + "/" + Datas.getArString("TimeStr.timeHr");
			
			// Food upkeep turns red when the shown food production (entry plus upkeep) is below
			// the upkeep; otherwise it uses the configured _color.
			if(curFood < _upkeep)
				foodUpkeep.mystyle.normal.textColor = Color.red;
			else
				foodUpkeep.mystyle.normal.textColor = _color;
				
			foodUpkeep.txt = _upkeep + "/" + Datas.getArString("TimeStr.timeHr");
			// Wood, stone and steel upkeep are shown as a plain "0" with no per-hour suffix.
			woodUpkeep.txt = "0";
			stoneUpkeep.txt = "0";
			steelUpkeep.txt = "0";
			int cityId = GameMain.instance().getCurCityId();
			// Gold upkeep is the summed leader salary of the current city, per hour.
			goldUpkeep.txt = General.instance().getLeadersalarySum(cityId)+"/" + Datas.getArString("TimeStr.timeHr");
			
		}
}
