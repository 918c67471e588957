/*
 * Castle overview panel with two tabs chosen by the toolbar. The city tab holds the tax rate and
 * troop hiding; the production tab is drawn through a navigator that starts on the resource
 * summary and can push a per-resource detail view. The slider, the numeric input and g_lastTax are
 * kept equal by three handlers, and the change-tax button sends g_lastTax to the server. setData
 * reads the current city and seed and must run before the handlers or InitResourceData, which
 * rebuilds the per-resource tables.
 */
using UnityEngine;
using System;

[System.Serializable]
public class OverviewContent : UIObject {
	public ToolBar toolBar;
	public Slider sliderTax;
	public Button btnChangeTax;
	public SimpleLabel labelPercentSign;
	public InputText inputTaxNum;
	public Label labelTaxRate;
	public Label labelHideTroops;
	public SwitchButton btnOnAndOff;
	
	public Label iconReduce;
	public Label labelMiniNum;
	public Label labelMaxNum;
	public Label labelPercent;
	
	public Label bgTaxInput;
	public Label bgTaxRate;
	public Label bgHideTroop;
	public Label hideTroopTip;
	
	public Label labelTaxRateTip;
	
	public ResourceViewObj resourceContent;
	public ResourceItemObj resourceSubContent;
	
	private NavigatorController controller;
	/// <summary>
	/// Selected toolbar index: 0 draws the tax and hiding controls, any other value draws and
	/// updates the navigator.
	/// </summary>
	private int g_isCity;
	
	private UnityScript.Lang.Array g_curProduction;
	private float g_upKeep;
	/// <summary>
	/// Per-resource tables of size 5: index 0 is tax gold, and 1 to 4 are the resource types filled
	/// by the loops in InitResourceData.
	/// </summary>
	private float[] g_baseProduction;
	private UnityScript.Lang.Array g_quartermasterBonus;
	private UnityScript.Lang.Array g_researchBonus;
	private UnityScript.Lang.Array g_wildsBonus;
	private UnityScript.Lang.Array g_itemBonus;
	private UnityScript.Lang.Array g_otherBonus;
	/// <summary>
	/// Sum of percentage bonuses per resource, built up with += in InitResourceData.
	/// </summary>
	private float[] g_totalBonus;
	private UnityScript.Lang.Array g_totalBonusAmount;
	private float totalBonus;
	
	private int g_curCityID;
	private HashObject seed;
	/// <summary>
	/// Tax rate shared by the slider, the input box and the change button; whichever control moved
	/// last sets it.
	/// </summary>
	private int g_lastTax;
	
	

	public override void Init()
	{
		
		toolBar.Init();
		toolBar.selectedIndex = 0;
		toolBar.indexChangedFunc = indexChangedFunc;
		g_isCity = 0;
		
		// Initialized with 100, the same upper bound the input filter clamps to.
		sliderTax.Init(100);
		sliderTax.sliderStyle.normal.background = TextureMgr.instance().LoadTexture(
				"Drag feet_train troops2", TextureType.DECORATION);
		sliderTax.thumbStyle.normal.background = TextureMgr.instance().LoadTexture(
				"button_Drag feet_normal", TextureType.BUTTON);
		sliderTax.thumbStyle.active.background= TextureMgr.instance().LoadTexture(
				"button_Drag feet_down", TextureType.BUTTON);
		sliderTax.thumbStyle.onNormal.background= TextureMgr.instance().LoadTexture(
				"button_Drag feet_down", TextureType.BUTTON);
		
		sliderTax.valueChangedFunc = this.handlerSliderValueChanged;
		sliderTax.sliderStyle.padding.left = 35;
		sliderTax.sliderStyle.padding.right = 30;
		sliderTax.thumbStyle.padding.right = 3;
		sliderTax.rect = new Rect(187,320,390,31);
		
		btnChangeTax.Init();

		inputTaxNum.type = TouchScreenKeyboardType.NumbersAndPunctuation;
		inputTaxNum.filterInputFunc = handlerFilterInputFunc;
		inputTaxNum.inputDoneFunc = handlerInputDoneFunc;


		inputTaxNum.Init();
		inputTaxNum.txt = string.Empty + g_lastTax;
		
		labelTaxRateTip.txt = Datas.getArString("OpenPalace.changeTaxRateTip");
		iconReduce.setBackground("between line", TextureType.DECORATION);
		
		labelTaxRate.Init();
		labelHideTroops.Init();
		btnOnAndOff.Init();
		iconReduce.Init();
		labelMiniNum.Init();
		labelMaxNum.Init();
		labelPercent.Init();
		labelPercentSign.Init();
		bgTaxInput.Init();
		bgTaxRate.Init();
		bgHideTroop.Init();
		hideTroopTip.Init();
		
		controller = new NavigatorController();
		controller.Init();	
		// The resource summary is the navigator root; pushSubResource stacks detail views on it
		// and popSubResource returns.
		controller.push(resourceContent);
		
	}
	
	public virtual NavigatorController navigatorController
	{
		get {
			return controller;	
		}
	}
	
	void indexChangedFunc (int index)
	{
		g_isCity = index;
	}
	
	/// <summary>
	/// Maps the switch's on state to HIDE and off to DEFEND and sends it for the current city.
	/// </summary>
	void handleBtnHideTroop()
	{
		bool flag = true;
		
		var s = btnOnAndOff.on != flag ? Constant.City.DEFEND : Constant.City.HIDE;
		Castle.instance().sanctuaryChange(g_curCityID, s, new CompilerGenerated.HashObjectHandler(this.successHideFunc));
		
		
	}
	
	/// <summary>
	/// Recomputes the same value from the switch and stores it as the city's gate in the local
	/// seed, where setData reads it back. It then applies any seed update the server returned.
	/// </summary>
	void successHideFunc(HashObject result)
	{
		bool flag = true;
		var s = btnOnAndOff.on != flag ? Constant.City.DEFEND : Constant.City.HIDE;
		seed["citystats"]["city" + g_curCityID]["gate"].Value = s;
		if(result["updateSeed"] != null)
	        UpdateSeed.instance().update_seed(result["updateSeed"]);
	}
	

	public override int Draw ()
	{
		toolBar.Draw();
		if (g_isCity == 0)
		{
			bgTaxRate.Draw();
			bgTaxInput.Draw();
			bgHideTroop.Draw();
			hideTroopTip.Draw();
			labelTaxRateTip.Draw();
			sliderTax.Draw();
			btnChangeTax.Draw();
			inputTaxNum.Draw();
			
			labelPercentSign.Draw();	
			labelTaxRate.Draw();
			labelHideTroops.Draw();
			btnOnAndOff.Draw();
			btnChangeTax.OnClick = handleChangeTax;
		
			iconReduce.Draw();
			labelMiniNum.Draw();
			labelMaxNum.Draw();
			labelPercent.Draw();
		}
		else
		{
			controller.DrawItems();
		}
		return 0;	
	}
	
	void handleChangeTax()
	{
		// Sends the text box value; the handlers keep the slider equal to it.
		g_lastTax = _Global.INT32(inputTaxNum.txt);
		Castle.instance().changeTaxModal(g_lastTax, new CompilerGenerated.HashObjectHandler(this.successChangeTax));
	}
	
	void successChangeTax(HashObject result)
	{
		if(result["updateSeed"] != null)
		{
	        UpdateSeed.instance().update_seed(result["updateSeed"]);	
			// Reads the server's rate for this city and writes it into the gold stats slot
			// _Global.ap + 1, the slot setData reads. It then realigns the slider and recomputes
			// production before reloading all labels.
			var tax = _Global.INT32(result["updateSeed"]["city"][g_curCityID + string.Empty]["production"]["taxRate"]);
					
			seed["citystats"]["city" + g_curCityID]["gold"][_Global.ap + 1].Value = tax;
			sliderTax.SetCurValue(tax);
			g_lastTax = tax;
			InitResourceData();
			this.setData();
			MenuMgr.instance.PushMessage(Datas.getArString("ToastMsg.ChangeTaxSuccess"));
			
			Quests.instance().checkForElse();
		}
	}

	public override void Update ()
	{
		if (g_isCity != 0)
		{
			controller.u_FixedUpdate();		
		}
		
	}
	
	public virtual void setData ()
	{
		g_curCityID = GameMain.instance().getCurCityId();
		seed = GameMain.instance().getSeed();
		
		toolBar.toolbarStrings = new string[]{Datas.getArString("Common.City") as string, 
				Datas.getArString("Common.Production") as string};
		
        btnChangeTax.txt = Datas.getArString("OpenPalace.chgtaxrate");
		
		labelTaxRate.SetFont(FontSize.FONTSIZE_MIDDLE, FontType.BOLD);
		labelTaxRate.SetNormalTxtColor(FontColor.YELLOW_LIGHT_TXT);
		labelTaxRate.txt = Datas.getArString("ChangeTax.TaxRate");
		
        labelHideTroops.SetFont(FontSize.FONTSIZE_MIDDLE, FontType.BOLD);
		labelHideTroops.SetNormalTxtColor(FontColor.YELLOW_LIGHT_TXT);
		labelHideTroops.txt = Datas.getArString("OpenPalace.HideTroop");
		hideTroopTip.txt = Datas.getArString("OpenPalace.HideTroopTip");
        // The tax rate lives in citystats gold at _Global.ap + 1, the slot successChangeTax
        // writes.
        g_lastTax = _Global.INT32(seed["citystats"]["city" + g_curCityID]["gold"][_Global.ap + 1]);
        inputTaxNum.txt = string.Empty + g_lastTax;
        
        sliderTax.SetCurValue(g_lastTax);
        
        HashObject o = seed["citystats"]["city" + g_curCityID]["gate"];
        // Shows on only when the stored gate equals HIDE; any other value shows off.
        bool flag = object.Equals(seed["citystats"]["city" + g_curCityID]["gate"].Value, Constant.City.HIDE) ? true : false;
        btnOnAndOff.SetOn( flag );
        btnOnAndOff.textOn = Datas.getArString("Settings.On");
        btnOnAndOff.textOff = Datas.getArString("Settings.Off");
        btnOnAndOff.OnClick = handleBtnHideTroop;

		InitResourceData();
		// Upkeep is cut to a whole number for the summary.
		resourceContent.setData(g_curProduction, (long)g_upKeep);		
		
	}
	
	/// <summary>
	/// Builds the detail data for one resource and pushes its view. Gold (type 0) gets base
	/// revenue, tax rate, population, general salaries and the item bonus. Other types get base
	/// output followed by each bonus and the totals, in a fixed order.
	/// </summary>
	public virtual void pushSubResource (int _type)
	{
		UnityScript.Lang.Array innerData = new UnityScript.Lang.Array();
		if(_type == 0) 
		{
			innerData.push(g_baseProduction[_type]);		
			innerData.push(g_lastTax);

			int pop = (int)Resource.instance().populationCount(g_curCityID);
			innerData.push(pop);

			long wages = General.instance().getLeadersalarySum(g_curCityID);
			innerData.push(wages);

			int itemBonus = Resource.instance().TaxItemBouns();
			// The item bonus is shown times 100 with a percent sign, so 1 becomes "100%".
			string itemBonusStr1 =  (string.Empty + itemBonus * 100) + "%";
			innerData.push(itemBonusStr1);

			string minabsBonus = itemBonusStr1;
			innerData.push(minabsBonus);
			
			// Gold gained from items is base revenue times the raw bonus value.
			var minabs = g_baseProduction[_type] * itemBonus;
			innerData.push(minabs);
		}
		else
        {
			innerData.push(g_baseProduction[_type]);		
			
			innerData.push(g_quartermasterBonus[_type]);
			innerData.push(g_researchBonus[_type]);
			innerData.push(g_wildsBonus[_type]);
			innerData.push(g_itemBonus[_type]);
			innerData.push(g_otherBonus[_type]);
			innerData.push(g_totalBonus[_type]);
			
			innerData.push(g_totalBonusAmount[_type]);
		}
			
		resourceSubContent.setData(innerData, _type);
			
		controller.push(resourceSubContent);	
	}

	public virtual void popSubResource ()
	{
		controller.pop();
	}
	

	
	/// <summary>
	/// Needs g_curCityID and seed from setData. Index 0 comes from Resource's tax functions, and
	/// indices 1 to 4 come from the seed and the Resource bonus getters. Each bonus is also added
	/// into g_totalBonus for its type.
	/// </summary>
	void InitResourceData()
	{
		g_curProduction = new float[5];
		
		g_upKeep= 0;
		g_baseProduction = new float[5];
		g_quartermasterBonus = new float[5];
		g_researchBonus = new float[5];
		g_wildsBonus = new float[5];
		g_itemBonus = new float[5];
		g_otherBonus = new int[5];
		g_totalBonus = new float[5];
		
		g_totalBonusAmount = new float[5];
		
		totalBonus = 1f;
		
		g_curProduction[0] = Resource.instance().TaxRevenue(g_curCityID);
        int i;
		long temp;
		long temp2;
		
        for (i = 1; i < 5; i++) 
		{
            // Base output per resource is read from rec<i> at _Global.ap + 2; food upkeep comes
            // from the same record at _Global.ap + 3.
            temp2 = Convert.ToInt64(seed["resources"]["city" + g_curCityID]["rec" + i][_Global.ap + 2].Value);
			temp = _Global.INT64(temp2);
			
			g_baseProduction[i] = temp;
        }
		
		g_baseProduction[0] = Resource.instance().TaxRevenueBase(g_curCityID);
		
		
		temp2 = Convert.ToInt64(seed["resources"]["city" + g_curCityID]["rec" + Constant.ResourceType.FOOD][_Global.ap + 3].Value);
		temp = _Global.INT64(temp2);
		
		g_upKeep = temp;
		
	    // The quartermaster bonus is per city, so one value goes into all four resource types.
	    temp2 = (long)Resource.instance().getPraefectBonus(g_curCityID);
		temp = _Global.INT64(temp2);
		
        for (i = 1; i < 5; i++) 
		{
            g_quartermasterBonus[i] = temp;
            g_totalBonus[i] += temp;
        }
		
		
        for (i = 1; i < 5; i++) 
        {
            temp2 = (long)Resource.instance().getResearchBonus(i);
			temp = _Global.INT64(temp2);
			
            g_researchBonus[i] = temp;
            g_totalBonus[i] += temp;
			
        }
		
        for (i = 1; i < 5; i++) 
        {
            temp2 = (long)Resource.instance().getWildernessBonus(g_curCityID,i);
			temp = _Global.INT64(temp2);
			
            g_wildsBonus[i] = temp;
            g_totalBonus[i] += temp;
        }
        for (i = 1; i < 5; i++) 
		{
            temp2 = (long)Resource.instance().getItemBonus(i);
			temp = _Global.INT64(temp2);
            g_itemBonus[i] = temp;
            g_totalBonus[i] += temp;
        }
		
        // Other bonus is zero for every resource type.
        for (i = 1; i < 5; i++) g_otherBonus[i] = 0;
        for (i = 1; i < 5; i++) {
            temp2 = Resource.instance().getFinalResourceProductivity(g_curCityID,i);
            temp = _Global.INT64(temp2);
            g_curProduction[i] = temp;
        }
		
		
        //total bouns amount
		for (i = 1; i < 5; i++) 
		{
			// Bonus amount is base times total percent over 100, rounded: base 1200 with a 25
			// percent total gives Mathf.Round(1200 * 0.25) = 300.
			var tempF = g_baseProduction[i];
			totalBonus = g_totalBonus[i] * 0.01f;
			tempF = Mathf.Round(tempF * totalBonus);
			g_totalBonusAmount[i] = tempF;
		}
		
		
		
	}
	
	/// <summary>
	/// Strips non-digits, clamps to 0..100 and moves the slider and g_lastTax with it. "150" gives
	/// 100, while an empty or zero result returns an empty string so the box shows nothing instead
	/// of 0.
	/// </summary>
	protected virtual string handlerFilterInputFunc (string oldStr, string newStr)
	{
		string s = _Global.FilterStringToNumberStr(newStr);

		int val = 0;
		if (s != string.Empty)
			val = _Global.INT32(s);
		
        // 数字限制
		val = val >= 0 ? val : 0;
		val = val < 100 ? val : 100;

		sliderTax.SetCurValue(val);
		g_lastTax = val;
		
		return val != 0 ? string.Empty + val: string.Empty;
	}
	
    /// <summary>
    /// Text with no digits becomes "0" and resets the slider; any other text is parsed and passed
    /// to the slider and g_lastTax as it stands.
    /// </summary>
    public virtual String handlerInputDoneFunc(string input)
    {
		string newInput;
    	if(_Global.FilterStringToNumberStr(input) == string.Empty)
		{
			sliderTax.SetCurValue(0);
			g_lastTax = 0;
			inputTaxNum.txt="0";
			newInput = "0";
		}
		else
		{
			int val = _Global.INT32(input);
			sliderTax.SetCurValue(val);
			g_lastTax = val;
			newInput = input;
		}
		return newInput;
    }
	
    /// <summary>
    /// Slider moves overwrite the input text and g_lastTax, so all three stay equal.
    /// </summary>
    protected virtual void handlerSliderValueChanged(long val)
    {
        inputTaxNum.txt = string.Empty + val;
		g_lastTax = (int)val;
    }
}
