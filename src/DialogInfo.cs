/*
 * Builds the museum's artifact and event panels. ArtifactItemDetail lays out up to five piece rows
 * under a requirement header and sends a claim for the artifact. On an ok reply it adds the reward
 * items, takes away each piece's needed count and refreshes the museum menu. EventDetail fills a
 * scroll view with one cloned EventListItem per ordered museum event, or shows a text label when
 * there are none. Each list item clones one EventPieceItem per piece and counts down the remaining
 * time. After a claim it calls back through IEventHandler with RESET_EVENT_DISPLAY, and
 * EventDetail then refreshes the existing rows and pieces whose ids match.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Detail card for one artifact, with icon, name, piece rows, description and claim button. Init
/// must run before SetData, because it fills the slot array and computes topPiece.
/// </summary>
[System.Serializable]
public class ArtifactItemDetail : UIObject
{
	public Label lblBg;
	public Label lbl_x;
	public ItemPic lbl_icon;
	public Button btnClaim;
	public Label lblDes;
	public PieceItemDetail piece1;
	public PieceItemDetail piece2;
	public PieceItemDetail piece3;
	public PieceItemDetail piece4;
	public PieceItemDetail piece5;
	/// <summary>
	/// The five serialized piece slots in order, so Reset and Draw can address them by position.
	/// </summary>
	private PieceItemDetail[] pieces;//artifactPiece		
	private Artifact data;
	public Label requireLabel;
	public Label piecesBg;
	/// <summary>
	/// Y where the first piece row starts, just under the requirement label. Init sets it to 25 +
	/// 110 + 10 + 30 = 175.
	/// </summary>
	private int topPiece;
	/// <summary>
	/// Vertical spacing between piece rows. Init sets it to 90 again, the same as the initializer.
	/// </summary>
	private int itemHeight = 90;
	
	public override void Init ()
	{		
		base.Init();
		lblBg.Init();
		lbl_x.Init();
		requireLabel.Init();
		requireLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("Brown_Gradients",TextureType.DECORATION);
		pieces = new PieceItemDetail[]{piece1,piece2,piece3,piece4,piece5};
		lblBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black",TextureType.DECORATION);
		// The 16-pixel borders let the background stretch while its corners keep their shape,
		// since Reset changes its height for each artifact.
		lblBg.mystyle.border.left = 16;
		lblBg.mystyle.border.top = 16;
		lblBg.mystyle.border.right = 16;
		lblBg.mystyle.border.bottom = 16;
		lbl_icon.rect = new Rect(15,15+10,110,110);
		// Puts the satisfied/unsatisfied mark at the lower right of the 110-pixel icon, which
		// spans x 15–125 and y 25–135.
		lbl_x.rect.y = 100;
		lbl_x.rect.x = 90;
		
		// The label starts 10 pixels below the icon's bottom edge: 25 + 110 + 10 = 145.
		requireLabel.rect = new Rect(0,lbl_icon.rect.y+lbl_icon.rect.height+10,580,30);
		requireLabel.txt = Datas.getArString("Common.Requirement")+"";
		topPiece = (int)(requireLabel.rect.y + requireLabel.rect.height);
		
		btnClaim.txt = Datas.getArString("fortuna_gamble.win_claimButton");
		btnClaim.SetFont(FontSize.F_Large, FontType.Bold);		
		btnClaim.SetNormalTxtColor(FontColor.White);
		btnClaim.SetOnNormalTxtColor(FontColor.White);
		requireLabel.SetFont(FontSize.F_Normal);
		requireLabel.SetNormalTxtColor(FontColor.White);
		lblBg.SetFont(FontSize.F_Normal);
		lblBg.SetNormalTxtColor(FontColor.Blue);
		lblDes.SetFont(FontSize.F_Small);
		lblDes.SetNormalTxtColor(FontColor.Light);
		itemHeight = 75+15;
		
	}
	
	/// <summary>
	/// Children are drawn inside a group, so their rects are relative to this card's rect.
	/// </summary>
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
			
				lbl_icon.Draw();
				lblBg.Draw();
				lbl_x.Draw();
				requireLabel.Draw();

				if(data !=null)
				if(data.pieces != null)
				{
					// Only slots that correspond to the artifact's pieces are drawn; the unused
					// slots are skipped here as well as hidden in Reset.
					for(int i = 0 ;i < data.pieces.length;i++)
						pieces[i].Draw();
				}
				lblDes.Draw();
				btnClaim.Draw();
		
		GUI.EndGroup();		
		return 0;
	}

	public virtual void SetData (object param)
	{
		data = param as Artifact;
		// The layout, texts and claim state are rebuilt at once from the new data.
		Reset();
	}
	public virtual void resetArtifactItem ()
	{
		// The Artifact's pieces are reset first, so Reset lays out and shows their new values.
		data.resetPieces();
		Reset();
	}
	
	/// <summary>
	/// Positions rows and button from the piece count. For example, 3 pieces put rows at 175, 265
	/// and 355, and the button at 175 + 270 + 15 = 460; the background ends 15 pixels below the
	/// button.
	/// </summary>
	public virtual void Reset ()
	{
		
		// The loop stops at five slots. Each slot is re-initialised before being placed and
		// filled.
		for(int i=0; i< 5&&i< data.pieces.length;i++)
		{			
			pieces[i].Init();
			pieces[i].rect.y = topPiece + i*itemHeight;
			pieces[i].SetVisible(true);
			pieces[i].SetData(data.pieces[i]);
		}
		// Hides the slots past the piece count. With five or more pieces this loop does not run.
		for(int i = data.pieces.length; i< 5;i++)
			pieces[i].SetVisible(false);

		btnClaim.rect.y = topPiece + itemHeight*data.pieces.length + 15;
		
		lblBg.rect = new Rect(0,0,580,btnClaim.rect.y+btnClaim.rect.height + 15);
		// The card's own height follows the background, so a container can stack cards.
		rect.height = lblBg.rect.height;
		
		
		
		// Text keys are built from the category, for example category 7 gives "itemName.i7".
		lblBg.txt = Datas.getArString("itemName.i"+data.category);
		lblDes.txt = Datas.getArString("itemDesc.i"+data.category);
		lbl_icon.SetId(data.category);	
		
		// CanClaim picks both the skin and the click handler: blue and wired to Claim, or grey,
		// disabled and given an empty handler.
		if(data != null && data.CanClaim())
		{
			lbl_x.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_satisfactory",TextureType.ICON);
			btnClaim.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
			btnClaim.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
			btnClaim.OnClick = new System.Action(Claim);
			btnClaim.SetDisabled(false);
		}
		else
		{
			lbl_x.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_unsatisfactory",TextureType.ICON);
			btnClaim.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
			btnClaim.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
			btnClaim.SetDisabled(true);
			btnClaim.OnClick = new System.Action(delegate()
			{
				
			});
		}
		
		
	}	
	
	public override void Update ()
	{
		
	}
	
	
	public virtual void Claim ()
	{
		// Sends the artifact id; bop handles the response.
		UnityNet.ClaimArtifact(data.artifactId, new System.Action<HashObject>(bop), null);
	}

	/// <summary>
	/// When the response is not ok, nothing changes. When it is ok, each key of the "reward" object
	/// is an item id and its value is the count added to inventory.
	/// </summary>
	internal void bop(HashObject result)
	{
		if(Convert.ToBoolean(result["ok"].Value))
		{
			Array keys = _Global.GetObjectKeys(result["reward"]);
			for(int j =0;j < keys.length;j++)
			{
				int sId=_Global.INT32(keys[j]);
				int num=_Global.INT32 (result["reward"][ (string)(keys[j] as string) ].Value);
				
				MyItems.instance().AddItem(sId, num);
			}
		
			//清空碎片
			for(int i=0; i<data.pieces.length; i++)
			{
				// Each piece's need is added as a negative count, so a piece with need 4 takes 4
				// away from its item.
				Piece p = data.pieces[i] as Piece;
				MyItems.instance().AddItem(p.id, (int)(0-p.need));
			}
		
			MuseumBuilding muse = MenuMgr.getInstance().getMenu("MuseumBuilding") as MuseumBuilding;
			// The museum menu's artifacts are refreshed only when the menu lookup returns one.
			if(muse)
				muse.resetArtifacts();
			MenuMgr.instance.PushMessage(Datas.getArString("Common.actionSucess"));
		}
	}
}



//事件详细

[System.Serializable]
public class EventDetail:UIObject,IEventHandler
{
	/// <summary>
	/// Text shown in place of the list, either the no-event description or the description set
	/// elsewhere.
	/// </summary>
	public Label desLabel;
	public ScrollView scrollView;
	
	/// <summary>
	/// Template row. setDisplay clones it once per event, and the template itself is never added to
	/// the scroll view.
	/// </summary>
	public EventListItem scrollItem;
	
	public override void Init ()
	{
		base.Init();
		desLabel.Init();
		scrollView.Init();
		scrollItem.Init();
	}
	
	/// <summary>
	/// No group is opened, so the label and the scroll view draw in the parent's coordinates.
	/// </summary>
	public override int Draw ()
	{
		desLabel.Draw();
		scrollView.Draw();
		return 0;
	}
	
	public virtual void showDescription ()
	{
		scrollView.clearUIObject();
		scrollView.SetVisible(false);
		desLabel.SetVisible(true);
		
	}
	public virtual void hideSelf ()
	{
		scrollView.clearUIObject();
		scrollView.SetVisible(false);
		desLabel.SetVisible(false);
	}
		
	/// <summary>
	/// Clears the list before rebuilding, so calling it again does not add duplicate rows.
	/// </summary>
	public virtual void setDisplay ()
	{
		Array items = Museum.getOrderedEvents;
		scrollView.clearUIObject();
		if(items.length == 0)//没有事件
		{
				scrollView.SetVisible(false);
				desLabel.SetVisible(true);
				desLabel.txt = Museum.getNoEventDes;
		}
		else
		{		scrollView.SetVisible(true);
				desLabel.SetVisible(false);
				EventListItem item=null;
				for(int i=0;i<items.length;i++)
				{
					// Each event gets its own clone, so rows keep separate countdown and piece
					// state.
					item = (EventListItem)UnityEngine.Object.Instantiate(scrollItem);
					item.SetRowData(items[i]);
					// Lets the row ask this panel to refresh after a successful claim.
					item.eventHandler = this;
					scrollView.addUIObject(item);
				}
				
				
				// Rows are stacked only after all are added; each row sets its own height in
				// SetRowData.
				scrollView.AutoLayout();
		}
		
	}
	
	[System.NonSerialized]
	static public string RESET_EVENT_DISPLAY ="resetDis";	
	public virtual void handleItemAction (string action, object param)
	{
		if(action == RESET_EVENT_DISPLAY)
			resetDisplay();
	}
	
	/// <summary>
	/// Updates rows in place by matching event ids. Events with no row are not added, and rows with
	/// no event are not removed.
	/// </summary>
	void resetDisplay ()
	{
		Array objs = scrollView.getUIObject();
		Array items = Museum.getOrderedEvents;
			EventEntity item = null;
			EventListItem obj = null;
			for(int i=0;i<items.length;i++)
			{
				item = items[i] as EventEntity;
				
				for(int j=0;j<objs.length;j++)
				{					
				 	obj = objs[j] as EventListItem;
					if(obj.getId == item.id)
					{
						obj.resetRowData(item);
					}
				}
		}
				
	}
	
	
	/// <summary>
	/// Only the scroll view gets the per-frame update.
	/// </summary>
	public override void Update ()
	{
		scrollView.Update();
	}
	
	public virtual void Clear ()
	{
		scrollView.clearUIObject();
		scrollItem.OnClear();
	}
	
	
}

//事件item
[System.Serializable]
public class EventListItem : ListItem
{
	/// <summary>
	/// Id used by EventDetail.resetDisplay to find this row.
	/// </summary>
	private int eventId;
	/// <summary>
	/// End time in the same unix seconds as GameMain.unixtime.
	/// </summary>
	private long endTime ;
	/// <summary>
	/// Second of the last countdown refresh. It starts at 0, so the first Update writes the text.
	/// </summary>
	private long oldTime;
	private long presentTime;
	/// <summary>
	/// Once true, Update returns early and the button stays disabled.
	/// </summary>
	private bool isEventOver;
	public Label bg;
	public Label titleBg;
		
	public Label eventName;
	public Label limitDes;
	public Label timeTitle;
	public Label timeCounter;	
	public Label lineDec;
	public ItemPic itemPic;
	public Label itemDes;
	public Label itemName;
	public Label itemRewardNum;
	public Label iconChangeState;
	public Label line;
	public Label requirementLabel;
	public ComposedUIObj componentEvent;
	public ComposedUIObj componentTitle;
	public ComposedUIObj componentPiece;
	
	/// <summary>
	/// Holds the cloned piece rows; its height drives the rest of the layout.
	/// </summary>
	public ComposedUIObj component;
	/// <summary>
	/// Template cloned once per event piece in SetRowData.
	/// </summary>
	public EventPieceItem pieceObj;
	
	public Button claimBtn;
	public Texture2D satisfied;
	public Texture2D unsatisfied;
	public IEventHandler eventHandler;
	
	private EventEntity data;
	
	public override void Init ()
	{		
		eventName.Init();
		limitDes.Init();
		iconChangeState.Init();
		bg.Init();
		titleBg.Init();
		timeTitle.Init();
		timeCounter.Init();
		lineDec.Init();
		itemPic.Init();
		itemDes.Init();
		itemName.Init();
		itemRewardNum.Init();
		line.Init();
		requirementLabel.Init();
		requirementLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("Brown_Gradients",TextureType.DECORATION);
		pieceObj.Init();
		claimBtn.Init();		

		
		// Groups the labels so each ComposedUIObj draws its set in one call.
		componentTitle.component = new Label[]{eventName,timeTitle,timeCounter,limitDes,lineDec};
		componentEvent.component = new UIObject[]{itemPic,itemDes,itemName,itemRewardNum,iconChangeState};
		componentPiece.component = new UIObject[]{requirementLabel,component};
	}

	public override void OnClear ()
	{
		 base.OnClear();
		component.clearUIObject();
	}
	public virtual int getId
	{
		get{
			return eventId;
		}
	}
	
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		bg.Draw();
		componentTitle.Draw();
		componentEvent.Draw();
		
		componentPiece.Draw();
		claimBtn.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	/// <summary>
	/// Fills the row and sizes it. For example, with component at y 40 and height 300,
	/// componentPiece becomes 340 high, and the button sits 10 below componentPiece's bottom; the
	/// row ends 15 below the button.
	/// </summary>
	public override void SetRowData (object param)
	{			
		data = param as EventEntity;
		eventId = (int)data.id;
		endTime = (long)data.endTime;
		claimBtn.OnClick = new System.Action<object>(handleClick);
		
		
		//创建碎片
		EventPieceItem item=null;
		for(int i=0;i<data.pieces.length;i++)
		{
			item = (EventPieceItem)UnityEngine.Object.Instantiate(pieceObj);
			item.setData(data.pieces[i]);
			component.addUIObject(item);
		}
		component.AutoLayout();		
		componentPiece.rect.height = component.rect.height+component.rect.y;
		titleBg.rect.height = componentPiece.rect.height;
		claimBtn.rect.y = componentPiece.rect.y+componentPiece.rect.height + 10;		
		rect.height  = claimBtn.rect.y+claimBtn.rect.height+15;
		bg.rect.height = rect.height;

		requirementLabel.txt = Datas.getArString("Common.Requirement");
		// Shows claimed/limit before the button label, for example "(2/5)  ".
		claimBtn.txt = "("+data.changedQuantity+"/"+data.limitQuantity+")  "+Datas.getArString("fortuna_gamble.win_claimButton");
		eventName.txt = data.eventName+"";
		
		limitDes.txt = "( "+Datas.getArString("Museum.EventLimit")+": "+data.limitQuantity+" )";
		itemPic.SetId(data.itemId);
		
		// Mystery chests and level chests take their text from MystryChest; other items use
		// "itemDesc.i"/"itemName.i" keys.
		if(data.itemCategary == MyItems.Category.MystryChest)
		{
			itemDes.txt = MystryChest.instance().GetChestDesc(data.itemId);
			itemName.txt = MystryChest.instance().GetChestName(data.itemId);
		}
		else if(data.itemCategary == MyItems.Category.LevelChest)
		{
			itemDes.txt = Datas.getArString("Common.LevelChestDesc",new int[]{MystryChest.instance().GetLevelOfChest(data.itemId)});
			itemName.txt = Datas.getArString("Common.LevelChestName",new int[]{MystryChest.instance().GetLevelOfChest(data.itemId)});
		}
		else
		{
			itemDes.txt = Datas.getArString("itemDesc."+"i"+data.itemId);
			itemName.txt = Datas.getArString("itemName."+"i"+data.itemId);
		}
		// The name label is sized to its text so the count sits right after it. A 120-wide name at
		// x 100 puts "x3" at x 230.
		Vector2 size = itemName.mystyle.CalcSize(new GUIContent(itemName.txt));
		itemName.rect.width = size.x;
		itemRewardNum.rect.x = itemName.rect.x + itemName.rect.width+10;
		itemRewardNum.txt = "x"+data.itemNum;
		
		
		
		timeTitle.txt = Datas.getArString("ModalEvent.TimeRemaining");
		timeTitle.SetFont();
		// The counter starts 15 pixels after the measured title width.
		timeCounter.rect.x = timeTitle.rect.x +timeTitle.GetWidth() + 15;
		if(data.canClaim)
			iconChangeState.mystyle.normal.background = satisfied;
		else
			iconChangeState.mystyle.normal.background = unsatisfied;
		
		//时间
		if((long)endTime > GameMain.unixtime())
		isEventOver = false;
		else{
			timeCounter.txt = "0";
			isEventOver=true;
		}
		// The button is disabled when the event has ended or the requirement is not met.
		changeBtnSkin(isEventOver || !data.canClaim );
		
	}
	
	/// <summary>
	/// Updates piece counts and claim state in place by matching piece ids, without rebuilding or
	/// resizing the row.
	/// </summary>
	public virtual void resetRowData (object param)
	{
		data = param as EventEntity;
		Array objs = component.getUIObject();
		EventPieceItem item=null;
		EventEntity.EventPiece p =null;
		
		for(int i=0;i<data.pieces.length;i++)
		{
			p = data.pieces[i] as EventEntity.EventPiece;
					
			for(int j=0;j<objs.length;j++)
			{
				item = objs[j] as EventPieceItem;
	
				if(p.id ==  item.getId)
				{
					item.resetDisplay(p);
				}
		}

		}
		
		claimBtn.txt = "("+data.changedQuantity+"/"+data.limitQuantity+")"+"  "+Datas.getArString("fortuna_gamble.win_claimButton");
		
		if(data.canClaim)
			iconChangeState.mystyle.normal.background = satisfied;
		else
			iconChangeState.mystyle.normal.background = unsatisfied;
		
		//时间
		if((long)data.endTime > GameMain.unixtime())
		isEventOver = false;
		else{
			timeCounter.txt = "0";
			isEventOver=true;
		}
		changeBtnSkin(isEventOver || !data.canClaim );
		
	}
	
	
	//按钮处理
	private void handleClick(object param){
		// A click on an ended or unmet event does nothing.
		if(isEventOver || !data.canClaim)
			return;
		// The callback tells the handler to refresh and shows the success message.
		Museum.ClaimEvent((int)eventId,new System.Action(callBack));
	}
	
	void callBack()
	{
		eventHandler.handleItemAction(EventDetail.RESET_EVENT_DISPLAY,null) ;
		MenuMgr.instance.PushMessage(Datas.getArString("Common.actionSucess"));
	}
	
	/// <summary>
	/// Refreshes the text at most once per second. With endTime 1000 and now 940 it shows
	/// timeFormatStr(60); once now passes endTime, the row is marked over and the button greyed.
	/// </summary>
	public override void Update ()
	{
		if(isEventOver)
			return;
		if(!isEventOver)
		{
			long nowtime = GameMain.unixtime();
			if(nowtime-oldTime >= 1)
			{
				if(endTime - nowtime >=0)
				{
				timeCounter.txt = _Global.timeFormatStr((long)endTime - (long)nowtime);
				oldTime = nowtime;
				}
				else
				{
					isEventOver = true;
					changeBtnSkin(isEventOver);
				}
			}
		}
	}
	/// <summary>
	/// True gives a grey, disabled button; false gives a blue, enabled one.
	/// </summary>
	private void changeBtnSkin(bool canntClick)
	{
		if(canntClick)
		{
			claimBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
			claimBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
			claimBtn.SetDisabled(true);
		}else
		{
			claimBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
			claimBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
			claimBtn.SetDisabled(false);
		}
	}
	
}


//事件子物品item
[System.Serializable]
public class EventPieceItem : UIObject
{
	/// <summary>
	/// Matched against EventEntity.EventPiece ids in EventListItem.resetRowData.
	/// </summary>
	private int pieceId;
	/// <summary>
	/// Count from setData; resetDisplay rewrites the count text only when the new count differs.
	/// </summary>
	private int ownNum;
	public ItemPic piecePic;
	public Label pieceDes;
	public Label pieceName;
	public Label numDes;
	public Label numOwn;
	public Label numNeed;
	public Label iconState;
	public Texture2D satisfied;
	public Texture2D unsatisfied;
		
	public  Label line;
	
	public virtual int getId
	{
		get{
			return pieceId;
		}
	}
	
	public override void Init ()
	{
		piecePic.Init();
		iconState.Init();
		pieceDes.Init();
		pieceName.Init();
		numDes.Init();
		line.Init();
	}
	
	/// <summary>
	/// Only the picture, state icon, texts and line are drawn; numOwn and numNeed are not.
	/// </summary>
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		piecePic.Draw();

		iconState.Draw();
		pieceDes.Draw();
		pieceName.Draw();
		numDes.Draw();
		line.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	
	public virtual void setData (object param)
	{
		
		// Category decides the text source, as in EventListItem.SetRowData.
		EventEntity.EventPiece data = param as EventEntity.EventPiece;	
		
		pieceId = data.id;
		ownNum = data.ownNum;
		
		//设置图片id
		piecePic.SetId(pieceId);
		//设置名字
		if(data.categary == MyItems.Category.MystryChest)
		{
			pieceDes.txt = MystryChest.instance().GetChestDesc(pieceId);
			pieceName.txt = MystryChest.instance().GetChestName(pieceId);
		}
		else if(data.categary == MyItems.Category.LevelChest)
		{
			pieceDes.txt = Datas.getArString("Common.LevelChestDesc",new int[]{MystryChest.instance().GetLevelOfChest(pieceId)});
			pieceName.txt = Datas.getArString("Common.LevelChestName",new int[]{MystryChest.instance().GetLevelOfChest(pieceId)});
		}
		else
		{
			pieceDes.txt = Datas.getArString("itemDesc."+"i"+pieceId);
			pieceName.txt = Datas.getArString("itemName."+"i"+pieceId);
		}
		
		pieceDes.txt = Datas.getArString("itemDesc.i"+pieceId);
		pieceName.txt = Datas.getArString("itemName.i"+pieceId);
		
		
		
		// Rich-text tags colour the owned count: white when it is enough, red when short. Own 3 of
		// need 5 gives "<color=red>3</color>/5".
		if(data.ownNum >= data.needNum) 
		numDes.txt = (Datas.getArString("Common.Owned") as string)+": <color=white>"+data.ownNum+"</color>/"+data.needNum;
		else 
		numDes.txt = (Datas.getArString("Common.Owned") as string)+": <color=red>"+data.ownNum+"</color>/"+data.needNum;
		
		
		if(data.needNum <= data.ownNum)
		{
			iconState.mystyle.normal.background = satisfied;
			numOwn.mystyle.normal.textColor = UnityEngine.Color.red;
		}
		else 
		{
			iconState.mystyle.normal.background = unsatisfied;
			numOwn.mystyle.normal.textColor = UnityEngine.Color.white;
		}
	}
	/// <summary>
	/// Refreshes an existing piece row from new counts. The state icon is always reapplied, even
	/// when the count text is left unchanged.
	/// </summary>
	public virtual void resetDisplay (object param)
	{
		EventEntity.EventPiece data = param as EventEntity.EventPiece;
		//设置个数
		if(data.ownNum != ownNum)
			if(data.ownNum >= data.needNum)
				numDes.txt = (Datas.getArString("Common.Owned") as string)+": <color=white>"+data.ownNum+"</color>/"+data.needNum;
			else 
				numDes.txt = (Datas.getArString("Common.Owned") as string)+": <color=red>"+data.ownNum+"</color>/"+data.needNum;
		//设置状态
		if(data.needNum <= data.ownNum)
			iconState.mystyle.normal.background = satisfied;
		else 
			iconState.mystyle.normal.background = unsatisfied;
	}	
	
}
