/*
 * Builds the battle detail view from a report as two blocks, attacker then defender, stacked in
 * one scroll view. Each block has a header, a title line and a table of troop rows. setData takes
 * a Hashtable holding a header and a data HashObject, empties the scroll view, scrolls to the top
 * and calls renderDetail. renderDetail fills the labels' text and heights, then adds the blocks in
 * order before calling AutoLayout. Draw and Update touch only the scroll view, so the labels
 * appear because renderDetail registered them with it.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class DetailObj : UIObject {
	public Label labelAttackerHeader;
	public Label labelAttackerTitle;
	public Label labelDefenderHeader;
	public Label labelDefenderTitle;

	public Label divideLine1;
	public Label divideLine2;
    public Label bgAttacker;
    public Label bgDefender;
 
    public Label titleAttackerTroop;
    public Label titleAttackerFought;
	public Label titleAttackerSurvive;
	public ComposedUIObj componentAttacker;
	public ComposedUIObj componentDefender;
	public ComposedUIObj componentARow;
	public ComposedUIObj componentDRow;
	public Label attackerKilled;
	public Label attackerSurvived;
	public Label attackerSurvivedRed;
	public Label defenderKilled;
	public Label defenderSurvived;
	public Label defenderSurvivedRed;
	public Label titleDefenderTroop;
	public Label titleDefenderFought;
	
	public Label titleDefenderSurvive;
	
	public Label contentAttacker;
	public Label contentDefender;
	/// <summary>
	/// Minimum height for each troop table column; a shorter measured text is raised to this value.
	/// </summary>
	int g_defaultHeight;
	public ScrollView scrollView;
	HashObject g_header;
	HashObject g_data;

	public DetailObj() {
		g_defaultHeight = 285;
	}

	public override void Init() {
		labelAttackerHeader.Init();
		labelAttackerTitle.Init();
		labelDefenderHeader.Init();
		labelDefenderTitle.Init();
		divideLine1.Init();
		divideLine2.Init();
		divideLine1.setBackground("between line",TextureType.DECORATION);
		divideLine2.setBackground("between line",TextureType.DECORATION);
        bgAttacker.setBackground("square_black2",TextureType.DECORATION);
        bgDefender.setBackground("square_black2",TextureType.DECORATION);
        bgAttacker.Init();
        bgDefender.Init();   
        titleAttackerTroop.Init();
        titleAttackerFought.Init();
        titleAttackerSurvive.Init();
        titleDefenderTroop.Init();
        titleDefenderFought.Init();     
        titleDefenderSurvive.Init(); 
        contentAttacker.Init();
        contentDefender.Init();   
		attackerKilled.Init();
		attackerSurvived.Init();
		defenderKilled.Init();
		defenderSurvived.Init();      
		scrollView.Init();   
	}
	
	public override System.Int32 Draw() {
        GUI.BeginGroup(rect);
        scrollView.Draw();
        GUI.EndGroup();
        return 0;
    }
	
    public override void Update(){
		scrollView.Update();
	}
	
	public virtual void setData(object _data){
		g_header = (_data as System.Collections.Hashtable)["header"] as HashObject;
		g_data = (_data as System.Collections.Hashtable)["data"] as HashObject;
		// Clearing first keeps each call from appending a second copy of the blocks to the scroll
		// view.
		scrollView.clearUIObject();
		scrollView.MoveToTop();
		this.renderDetail();
	}
	
	/// <summary>
	/// Attacker rows come from fght.s1 and defender rows from fght.s0. The returned string is the
	/// defender title text, which setData discards.
	/// </summary>
	string renderDetail(){
		UnityScript.Lang.Array keys0 = _Global.GetObjectKeys(g_data["fght"]["s0"]);
        UnityScript.Lang.Array keys1 = _Global.GetObjectKeys(g_data["fght"]["s1"]);   
        UnityScript.Lang.Array content = new UnityScript.Lang.Array();
		int k =0;
        titleAttackerTroop.txt = Datas.getArString("Common.Troops");
        titleAttackerFought.txt = Datas.getArString("Common.Fought");
		titleAttackerSurvive.txt = Datas.getArString("Common.Survived");
		titleDefenderTroop.txt = Datas.getArString("Common.Troops");
        titleDefenderFought.txt = Datas.getArString("Common.Fought");      
        titleDefenderSurvive.txt = Datas.getArString("Common.Survived");             
        labelAttackerHeader.txt =  (Datas.getArString("Common.Attackers") as string).ToUpper();
        UnityScript.Lang.Array temp = new UnityScript.Lang.Array();
        // With a nonempty attacker name the title reads "(name)", plus " - (x , y)" when an x
        // coordinate is present; otherwise it reads the localized enemy text in parentheses.
        if (g_header["atknm"] != null && !object.Equals(g_header["atknm"].Value, string.Empty)) {        	
            temp.push("(");
            temp.push(g_header["atknm"].Value);
            temp.push(")");
            if (g_header["atkxcoord"].Value != null)                                
                 temp.push(" - (" + g_header["atkxcoord"].Value + " , " + g_header["atkycoord"].Value + ")");
        }
        else{
            temp.push("(");
            temp.push(Datas.getArString("Common.Enemy"));
            temp.push(")");
        }
		content.push(temp.join(string.Empty));
        // Winner codes 1 and 2 mark the attacker as winner and 0 marks the defender, so any other
        // value marks neither.
        if (_Global.INT32(g_data["winner"])==1 || _Global.INT32(g_data["winner"]) ==2){        	
        	content.push("- " + Datas.getArString("Common.Winner")+"\n");
        }
		else{
			content.push(string.Empty + "\n");
		}
		labelAttackerTitle.txt = content.join(string.Empty);
		
		string key =null;
		string id = null;
		Int32 num;
		Int32 dieNum;
		// Each of the four column strings starts with one newline and gains exactly one line per
		// kept troop. This keeps the rows lined up across the troop, fought, survived and red
		// columns.
		string s1_troopString ="\n";
		string s1_numString ="\n";
		string s1_dieString ="\n";
		string s1_surString ="\n";
		k=0;
		while (k<keys1.length){
			key = keys1[k] is string ? keys1[k] as string : ((string)Boo.Lang.Runtime.RuntimeServices.Coerce(keys1[k], typeof(string)));
			num = _Global.INT32(g_data["fght"]["s1"][key][(_Global.ap + "0")]);
			// Troops with a zero count are skipped entirely and add no line to any column.
			if(num==0){k=k+1;continue;}
			// The key without its first character is the numeric id. Ids of 50 and above use
			// fortName text and lower ones use unitName, so a key whose remainder is 60 looks up
			// fortName.f60.
			id = key.Substring(1, key.Length - 1);			
			if(_Global.INT32(id) >= 50)
				s1_troopString = s1_troopString + Datas.getArString("fortName.f" + id) + "\n";
			else
				s1_troopString = s1_troopString + Datas.getArString("unitName.u" + id) + "\n";
			s1_numString = s1_numString + num + "\n";    
			dieNum = _Global.INT32(g_data["fght"]["s1"][key][(_Global.ap + "1")]);
			// When the second count equals the first, it goes in the survived column with a blank
			// in the red column; otherwise it goes in the red column with a blank under survived.
			// So 100 and 100 puts 100 under survived, while 100 and 40 puts 40 in red.
			if (num == dieNum) {
				s1_surString = s1_surString + dieNum + "\n";
				s1_dieString = s1_dieString + "\n";
			}
			else {
				s1_dieString = s1_dieString + dieNum + "\n";
				s1_surString = s1_surString + "\n";
			}
			k=k+1;
		}
    
		this.contentAttacker.SetFont();
    	// Height is measured from the troop names at width 350 and applied to every column and to
    	// the row container. A measured 120 becomes 285, and all columns stay the same height.
    	int height1 =(int)contentAttacker.mystyle.CalcHeight(new GUIContent(s1_troopString),350);
    	if(height1<this.g_defaultHeight)
    		height1 = this.g_defaultHeight;
    	this.contentAttacker.txt = s1_troopString;
    	this.contentAttacker.rect.height=height1;
		
    	this.attackerKilled.txt = s1_numString;
    	this.attackerKilled.rect.height = height1;
    	this.attackerSurvived.txt = s1_surString;
    	this.attackerSurvived.rect.height = height1;
    	this.attackerSurvivedRed.txt = s1_dieString;
    	this.attackerSurvivedRed.rect.height = height1;
		
    	this.componentAttacker.rect.height = height1;

    	// The order of adding sets the top-to-bottom order after AutoLayout: header, title, the
    	// row object, the table, then the divider.
    	scrollView.addUIObject(this.labelAttackerHeader);
    	scrollView.addUIObject(this.labelAttackerTitle);
    	scrollView.addUIObject(this.componentARow);  
    	scrollView.addUIObject(this.componentAttacker);          
    	scrollView.addUIObject(this.divideLine1);
    
    	labelDefenderHeader.txt = (Datas.getArString("Common.Defenders") as string).ToUpper();
    	content.clear();
    	// The defender title uses the defender name without parentheses or coordinates.
    	content.push(g_header["defnm"].Value);
    	if (g_data["winner"] != null && _Global.INT32(g_data["winner"]) == 0) 
    		content.push(" - " + Datas.getArString("Common.Winner") + "\n");
    	else
    		content.push("\n");
    	labelDefenderTitle.txt = content.join(string.Empty);

		// The column strings are reset and reused for the defender table, which follows the same
		// rules as the attacker loop.
		s1_troopString ="\n";
		s1_numString ="\n";
		s1_dieString ="\n";
		s1_surString ="\n";
		
		k=0;
		while (k<keys0.length){
			key = keys0[k] is string ? keys0[k] as string : ((string)Boo.Lang.Runtime.RuntimeServices.Coerce(keys0[k], typeof(string)));
			num = _Global.INT32(g_data["fght"]["s0"][key][(_Global.ap + "0")]);
			if(num == 0){k=k+1;continue;}
			id = key.Substring(1, key.Length - 1);			
			if(_Global.INT32(id) >= 50)
				s1_troopString = s1_troopString + Datas.getArString("fortName.f" + id) + "\n";
			else
				s1_troopString = s1_troopString + Datas.getArString("unitName.u" + id) + "\n";
			s1_numString = s1_numString + num + "\n";
    
			dieNum = _Global.INT32(g_data["fght"]["s0"][key][(_Global.ap + "1")]);
			if (num == dieNum) {
				s1_surString = s1_surString + dieNum + "\n";
				s1_dieString = s1_dieString + "\n";
			}
			else {
				s1_dieString = s1_dieString + dieNum + "\n";
				s1_surString = s1_surString + "\n";
			}
			k=k+1;
		}
		this.titleDefenderFought.txt = Datas.getArString("Common.Fought");
    	this.titleDefenderSurvive.SetVisible(true);

		this.contentDefender.SetFont();
    	int height2 =(int)contentDefender.mystyle.CalcHeight(new GUIContent(s1_troopString),350);
    	if(height2<this.g_defaultHeight)
    		height2 = this.g_defaultHeight;
    	this.contentDefender.rect.height = height2;
    	this.contentDefender.txt = s1_troopString;
    	this.defenderKilled.rect.height = height2;
    	this.defenderKilled.txt = s1_numString;
    	this.defenderSurvived.rect.height = height2;
    	this.defenderSurvived.txt = s1_surString;
    	this.defenderSurvivedRed.rect.height = height2;
    	this.defenderSurvivedRed.txt = s1_dieString;
    	this.componentDefender.rect.height = height2;

    	scrollView.addUIObject(this.labelDefenderHeader);
    	scrollView.addUIObject(this.labelDefenderTitle);
    	scrollView.addUIObject(this.componentDRow);
    	scrollView.addUIObject(this.componentDefender);
    	scrollView.addUIObject(this.divideLine2);
    	// Runs once after both blocks are added, so positions account for the heights set above.
    	scrollView.AutoLayout();
		return content.join(string.Empty);
	}
}
