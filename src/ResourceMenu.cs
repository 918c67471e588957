/*
 * City resource overview: a header with the city name and coordinates, labels for population, idle
 * population, limit, happiness, tax and protection limit, and a scroll list with one ResItem row
 * per resource. OnPush fills the labels and builds the rows through GetList. Both resource notices
 * rebuild the rows. menuHead is a copy made in Init and destroyed in OnPopOver.
 */
using UnityEngine;

[System.Serializable]
public class ResourceMenu : Menu {
	
	public ScrollList resourceList;	
	public Label population;
	public Label idle;
	public Label populationCap;
	public Label happy;
	public Label taxRate;
	public Label protectLimit;	
	public Label cityInfo;
	public ResItem itemTemplate;
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	public SimpleLabel frame;
    public override void Init ()
    {
        // A fresh copy of clone_menuHead; OnPopOver destroys it and sets the field to null.
        menuHead = (MenuHead)Instantiate(clone_menuHead);
        menuHead.Init();
        itemTemplate.Init();
        resourceList.Init(itemTemplate);
        frameTop.rect = new Rect(0,85,frameTop.rect.width,frameTop.rect.height);
    }

    public override void DrawItem ()
	{                
		population.Draw();
		idle.Draw();
		populationCap.Draw();
		happy.Draw();
		taxRate.Draw();
		protectLimit.Draw();
		resourceList.Draw();
	}
	
	public override void Update ()
	{
		menuHead.Update();
		resourceList.Update();
	}
	
	public override void OnPush (object param){
		base.OnPush(param);
		GetList();
		int cityid = GameMain.instance().getCurCityId();
		HashObject info = GameMain.instance().GetCityInfo(cityid);	
		if (cityInfo) {		
			// Keys 1, 2 and 3 (with the _Global.ap prefix) supply the name and the two numbers
			// shown in parentheses.
			string cityname = info[_Global.ap + 1].Value.ToString();
			cityInfo.txt = cityname + " (" + info[_Global.ap + 2].Value + "," +
				info[_Global.ap + 3].Value + ")";
			// Names too wide for the label are cut to 9 characters plus "..."; a name shorter than
			// 9 characters that still overflows is kept whole before the "...".
			if (cityInfo.GetWidth () > cityInfo.rect.width) {				
				cityname = cityname.Substring(0,Mathf.Min(9, cityname.Length)) + "...";
				cityInfo.txt = cityname + " (" + info[_Global.ap + 2].Value + "," +
					info[_Global.ap + 3].Value + ")";
			}
            // The header title uses the possibly shortened text; cityInfo itself is not drawn in
            // DrawItem.
            menuHead.setTitle(cityInfo.txt);
		}				
		population.txt = Datas.getArString("Common.Population") + ": "+ _Global.NumFormat((long)Resource.instance ().populationCount (cityid));
		populationCap.txt = Datas.getArString("ShowPopTooltip.PopLimit") + ": "+ _Global.NumFormat((long)Resource.instance ().populationCap (cityid));
		idle.txt = Datas.getArString("ShowPopTooltip.IdlePop") + ": "+ _Global.NumFormat((long)Resource.instance ().populationIdle (cityid));
		happy.txt = Datas.getArString("Common.Happiness") + ": "+ Resource.instance ().populationHappiness (cityid)	+ "%";
		taxRate.txt = Datas.getArString("Common.Tax")  + ": "+ Resource.instance ().taxRate (cityid) + "%";
		protectLimit.txt = Datas.getArString("ResourceTips.ProtectionLimit") + ":" + " " + _Global.NumSimlify2(Resource.instance().GetProtCnt(cityid));
	}
	
	public override void OnPopOver (){
		resourceList.Clear();
        TryDestroy(menuHead);
        menuHead = null;
	}	
	
	public virtual void GetList () {		
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
		int cityid = GameMain.instance().getCurCityId();
		long foodUpkeep = Resource.instance().GetFoodUpkeep(cityid);
		object hashtable;
		// One row for every integer from FOOD to IRON; each row gets the city's food upkeep,
		// though ResItem draws upkeep only for food and gold.
		for (int i = Constant.ResourceType.FOOD; i <= Constant.ResourceType.IRON; i++) {
			hashtable = new Boo.Lang.Hash {
                {"ID", i},
                { "owned", Resource.instance().getCountForTypeInSeed(i, cityid) },
                {
                    "product",
                    Resource.instance().getFinalResourceProductivity(cityid, i)
                },
                { "cap", Resource.instance().GetLimitForType(i, cityid) },
                { "upkeep", foodUpkeep }
            };
			arr.Push(hashtable);
		}		
		// Gold goes last, with tax revenue as its production, cap 0 and gold upkeep.
		hashtable = new Boo.Lang.Hash {
            {"ID", Constant.ResourceType.GOLD},
            {
                "owned",
                Resource.instance().getCountForTypeInSeed(
                    Constant.ResourceType.GOLD,
                    cityid
                )
            },
            { "product", Resource.instance().TaxRevenue(cityid) },
            { "cap", 0 },
            { "upkeep", Resource.instance().GetGoldUpkeep(cityid) }
        };
		arr.Push(hashtable);
		resourceList.SetData(arr);
	}
	
	public override void DrawBackground ()
	{
		menuHead.Draw();
		// menuHead.Draw runs for every GUI event; the rest of the background is drawn only during
		// Repaint.
		if(Event.current.type != EventType.Repaint) return;
		bgStartY = 90;
		DrawMiddleBg();
		frameTop.Draw();
		frame.Draw();
	}
	
	public override void handleNotification (string type, object body)
	{
		// Both notices rebuild every row from current Resource values.
		if (type == Constant.Notice.ADD_RESOURCE) {
			GetList();
		}
		else if (type == Constant.Notice.BOSST_RESOURCE) {
			GetList();
		}
	}
}
