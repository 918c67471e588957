/*
 * Renders one row of the stake list, either the open-chest row or an item row, chosen by whether
 * the row's "type" field is truthy. For item rows, SetRowData reads the owned count from the game
 * seed and passes the price and sale window to the sale component, and setBtnState then picks a
 * use-and-open or buy-and-open button. handleClick turns the row into one of three TreasurePopmenu
 * actions for the list's delegate, and Update forwards to the sale component.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang;



[Serializable]
public class StakeItem : ListItem
{
	public Label owned ;
	
	public Label l_Line;
	
	public SaleComponent saleComp;

	public Label saleIcon;
	
	private Hashtable data ;

	private int count ;

	#region member for cutsale

	private bool isUpdateCutSale;	
	
	private bool hasCutSale;
	
	private bool startCutSale;
	
	private long endTime;
	
	private long startTime;
	
	private int price ;
	
	private long curTime;
	
	private long oldTime;
	#endregion



	public override void Init ()
	{	
		l_Line.setBackground("between line_list_small",TextureType.DECORATION);
		owned.Init ();
		title.Init();	
		title.SetFont(EasyFontTextMesh.FontSize.FONT_32,EasyFontTextMesh.FontType.ZIHUN);
		description.Init();
		icon.Init();
		btnSelect.Init();	
		saleComp.Init() ;

		saleIcon.Init() ;

		btnSelect.OnClick = new Action(handleClick);
		isUpdateCutSale = false;
		hasCutSale = false;
		startCutSale = false;

	}

	void handleClick()
	{
		// The payload carries the row's ID and is built on every click, but the open-chest action
		// is sent with null instead.
		Hashtable returndatahashtbale = new Hash();
		returndatahashtbale.Add ("itemId",data["ID"]);
		returndatahashtbale.Add ("price",price);
		// A truthy type selects the open-chest action; otherwise count, set in SetRowData from the
		// seed, selects buy when it is 0 and use-then-open when it is not.
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(data["type"]))
			handlerDelegate.handleItemAction(TreasurePopmenu.OPEN_CHEST,null);
		else
		if(count == 0)  //如果通天印数量为0
			handlerDelegate.handleItemAction(TreasurePopmenu.BUY_STAKE,returndatahashtbale);
		else			//如果通天印不为零
			handlerDelegate.handleItemAction(TreasurePopmenu.USE_STAKE_OPEN_CHEST,returndatahashtbale);
	}
	void setBtnState(int num)
	{
		// Any positive count shows a blue use button and hides the sale widgets; zero or a
		// negative count shows a green buy button, leaves sale visibility as SetRowData set it,
		// and makes the owned label read 0.
		if(num>0)
		{
			saleComp.SetVisible(false);
			saleIcon.SetVisible(false) ;
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal",TextureType.BUTTON);  
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);	
			btnSelect.txt = global::Datas.getArString("Common.UseAndOpenBtn");
			owned.txt =global::Datas.getArString("Common.Owned") +": " + num ;  //拥有的通天印数量
		}
		else
		{
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normal",TextureType.BUTTON);  
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_down",TextureType.BUTTON);	
			btnSelect.txt = global::Datas.getArString("Common.BuyAndOpenBtn");
			owned.txt =global::Datas.getArString("Common.Owned") +": " + 0 ;  //拥有的通天印数量
		}
	}
	public override void SetRowData(object _data)
	{
		data = _data as Hashtable;
		HashObject crestDescription = Treasure.getInstance().crestDescription ;
		// Open-chest row: the icon, owned, title and sale widgets are hidden, and the description
		// is widened to fill the row.
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(data["type"]))
		{	
			icon.SetVisible(false) ;
			owned.SetVisible(false) ;
			title.SetVisible(false) ;
			saleIcon.SetVisible(false) ;
			saleComp.SetVisible(false);
			description.rect = new Rect(60,25,280,110) ;	
			int chestID = Treasure.getInstance().chestId ;
			
		
			// The description template receives the localized name of the item in crest entry "0";
			// without that entry the text is empty.
			if(crestDescription["0"]!=null)
				description.txt = global::Datas.getArString("itemDesc.i"+chestID,new string[]{global::Datas.getArString("itemName.i"+(crestDescription["0"]["itemId"]as HashObject).Value)} );
			else
				description.txt = string.Empty;
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal",TextureType.BUTTON);  
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);
			btnSelect.txt =global::Datas.getArString ("Common.CollectBtn");

		

		}
		else
		{
			icon.SetVisible(true) ;
			owned.SetVisible(true) ;
			title.SetVisible(true) ;	
			icon.useTile = true;
			// (int)data["ID"] is an unboxing cast, so the ID must be stored as a boxed int.
			icon.tile = TextureMgr.instance().ElseIconSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem((int)data["ID"]));
			title.txt =global::Datas.getArString("itemName.i"+data["ID"]);
			// Crest entries are keyed by the ID as a string; the template receives the entry's num
			// and the localized name of its itemId.
			if(crestDescription[data["ID"]+""]!=null)
				description.txt = global::Datas.getArString("itemDesc.i"+data["ID"],new string[]{(crestDescription[data["ID"]+""]["num"]as HashObject).Value + "",global::Datas.getArString("itemName.i"+(crestDescription[data["ID"]+""]["itemId"]as HashObject).Value)} );
			else
				description.txt = string.Empty;
			description.rect= new Rect(170,40,180,105);
			HashObject seed = GameMain.instance().getSeed();
			// A missing seed entry counts as 0 owned, which leads to the buy button.
			count = seed["items"]["i"+data["ID"]]== null ?0 : _Global.INT32( seed["items"]["i"+data["ID"]]); 
			// price and salePrice are also unboxed as int; the sale component's isShowSale then
			// decides whether the sale icon shows.
			saleComp.setData((int)data["price"],(int)data["salePrice"],_Global.INT64(data["startTime"]),_Global.INT64(data["endTime"]),_Global.INT32(data["isShow"]));
			saleIcon.SetVisible(saleComp.isShowSale) ;
			setBtnState(count) ;
		}
		
	}

	public override void Update()
	{
		saleComp.Update();
	}

	public override int Draw ()
	{		
		GUI.BeginGroup (rect);
		l_Line.Draw();
		owned.Draw() ;
		icon.Draw ();
		title.Draw ();
		description.Draw ();
		btnSelect.Draw ();
		saleIcon.Draw() ;
		saleComp.Draw() ;
		GUI.EndGroup();		
		return 0;
	}
	
}
