/*
 * Builds several immediate-mode GUI panels: rows for a technology list, a timed beginner-offer
 * popup, a chest-progress popup and its prize popup, notice and promo rows that open a URL or a
 * game link, and an alliance detail panel. Each panel is set up in Init, gets its data in OnPush
 * or SetRowData, and is drawn every frame through Draw or DrawItem, while Update polls the game
 * seed or animates. BeginnerOffer keeps four digit labels in countArray: Init fills it, OnPush and
 * DrawItem read it, and OnPopOver empties it, so Init must run again before the next OnPush.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class TechnologyItem : FullClickItem {
    public Label l_title;
    public Label l_description;
    public Label l_img;
    public Button btn_right;
    public SimpleLabel sl_lock;
	/// <summary>
	/// Requirement list fetched from Research for the current row's tech, used only in the lock
	/// decision.
	/// </summary>
	Array requirements;
	public SimpleButton area_Btn;
	TechVO tvo;

    public override void Init() {
        base.Init();
        sl_lock.setBackground("icon_lock", TextureType.ICON);
    }
	
    public override int Draw() {
        base.Draw();
        GUI.BeginGroup(rect);
        l_title.Draw();
        l_description.Draw();
        l_img.Draw();
        sl_lock.Draw();
        btn_right.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void SetRowData(object data) {
        tvo = data as TechVO;
        requirements = Research.instance().getTechnologyRequirements(tvo);
        // The lock shows when the tech is neither marked req_ok nor passes checkInstantRequire,
        // and its level is not 10. For example, req_ok false, the instant check false and level 3
        // shows the lock; the same at level 10 hides it.
        sl_lock.SetVisible(!(tvo.req_ok || Utility.instance().checkInstantRequire(requirements)) && tvo.level != 10);

        // Both buttons share onClick, so either click sends the same action.
        btnDefault.OnClick = onClick;
        btn_right.OnClick = onClick;
        l_title.SetFont(FontSize.MIN, FontType.BOLD);
        // The title joins the name, the localized level prefix and the level number inside
        // parentheses.
        l_title.txt = tvo.name + " (" + Datas.getArString("Common.Lv") + tvo.level + ")";

        l_description.txt = tvo.description;
        l_img.useTile = true;
        l_img.tile = TextureMgr.instance().ResearchSpt().GetTile(tvo.texturePath);
    }

	protected virtual void onClick(object param) {
		if (handlerDelegate != null) handlerDelegate.handleItemAction(Constant.Action.ACADEMY_TECH_ITEM_NEXT, tvo);
	}
	
    /// <summary>
    /// Tile drawing by graphics stays on only while the row lies wholly inside the visible list.
    /// With rect.y 300, height 100 and listHeight 400: pos 250 gives 50 and 150, so it stays on;
    /// pos 350 gives -50, so it turns off.
    /// </summary>
    public override void SetScrollPos(int pos, int listHeight) {
        if (l_img) {
            if (rect.y - pos < 0 || !(rect.y + rect.height - pos <= listHeight))
                l_img.drawTileByGraphics = false;
            else
                l_img.drawTileByGraphics = true;
        }
    }
}
[System.Serializable]
public class TechnologyList : UIObject {
    public TechnologyItem insItem;
    public ScrollList scroll;

    public override void Awake() {
        base.Awake();
        // Awake runs Init, so the template is set up before the list first draws.
        Init();
    }

    public override void Init() {
        // The template is initialized before scroll.Init receives it, so its lock background is
        // already set.
        insItem.Init();
        scroll.Init(insItem);
    }

    public override void Start() {
    }

    public override int Draw() {
        GUI.BeginGroup(rect);
        scroll.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void Update() {
        this.scroll.Update();
    }
	
	/// <summary>
	/// TechnologyItem.SetRowData reads its data as a TechVO, so the rows passed here should hold
	/// TechVO objects.
	/// </summary>
	public virtual void updateData (Array tchList) {
		scroll.SetData(tchList);
	}

    public virtual void clear() {
        scroll.Clear();
    }
}

[System.Serializable]
public class BeginnerOffer : PopMenu
{
	public Label labelFrame;
	public Label labelSummary_1;
	public Label labelSummary_2;
	public Label labelSummary_3;
	public Label labelSummary_4;
	public Label labelSeparateLineDown;
	public Label labelIncludesDes;
	public Label labelTimertip;
	public Label labelTimer;
	public Button btnBuy;
	public Label labelTitle;

	public SimpleLabel titleBackground;
	Rect titleBackgroundPos;
	public SimpleLabel chestIcon;
	Rect chestIconPos;
	public Tile freeIcon;
	Rect freeIconPos;

	public SimpleLabel valueCount1;
	public SimpleLabel valueCount2;
	public SimpleLabel valueCount3;
	public SimpleLabel valueCount4;
	/// <summary>
	/// The four digit labels in push order: index 0 is the ones digit, and each later index is one
	/// decimal place higher and sits further left.
	/// </summary>
	public Array countArray = new Array();
	Array countPosArray = new Array();
	public SimpleLabel mask;
	
	private bool running;
	private int curPricePoint;
	/// <summary>
	/// Payment element resolved from curPricePoint in buyItem.
	/// </summary>
	Payment.PaymentElement _PayItem;
	/// <summary>
	/// End time of the current activity, reread from the seed on each Update.
	/// </summary>
	long timeEnd;
	/// <summary>
	/// X position of the ones digit; the other digits step left from here.
	/// </summary>
	int startX = 280;

	/// <summary>
	/// Adapts a parameterless action to ICallable, so buyItem can be passed as the completion
	/// callback of reqPaymentList. Call ignores its arguments and returns null.
	/// </summary>
	private class BuyCallback : ICallable
	{
		private readonly System.Action action;

		public BuyCallback(System.Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

	public override void Init()
	{	
		titleBackground.useTile = false;
		titleBackground.mystyle.normal.background = TextureMgr.instance().LoadTexture("Beginners-offer_tiao",TextureType.ICON_ELSE);	
	    titleBackground.rect = new Rect(80,130,480,85);
		
		labelSeparateLineDown.setBackground("between line",TextureType.DECORATION);
		
		chestIcon.useTile = false;
		chestIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture("Beginners-offer_gamble",TextureType.ICON_ELSE);	
		chestIcon.rect = new Rect(160,200,323,287);
		
		freeIcon = TextureMgr.instance().ElseIconSpt().GetTile("free");
		freeIconPos = new Rect(220,280,198,122);
		freeIcon.rect = freeIconPos;

		valueCount1.useTile = true;
		valueCount2.useTile = true;
		valueCount3.useTile = true;
		valueCount4.useTile = true;
		// Digit tiles start blank; OnPush later sets their names to "stone_" plus a digit.
		valueCount1.tile = TextureMgr.instance().ElseIconSpt().GetTile((string)null);
		valueCount2.tile = TextureMgr.instance().ElseIconSpt().GetTile((string)null);
		valueCount3.tile = TextureMgr.instance().ElseIconSpt().GetTile((string)null);
		valueCount4.tile = TextureMgr.instance().ElseIconSpt().GetTile((string)null);
		
		valueCount1.SetVisible(false);
		valueCount2.SetVisible(false);
		valueCount3.SetVisible(false);
		valueCount4.SetVisible(false);
		
		// Push order sets digit position, and OnPush indexes these four entries.
		countArray.Push(valueCount1);
		countArray.Push(valueCount2);
		countArray.Push(valueCount3);
		countArray.Push(valueCount4);

		// With startX 280, the ones, tens, hundreds and thousands digits sit at x 280, 250, 220
		// and 190.
		valueCount1.rect = new Rect(startX,525,31,43);
		valueCount2.rect = new Rect(startX-30,525,31,43);
		valueCount3.rect = new Rect(startX-60,525,31,43);
		valueCount4.rect = new Rect(startX-90,525,31,43);
		
		int i = 0;
		for(int k = 0; k < countPosArray.length; k++){
			countPosArray[k] = new Rect(260-27*i++,440,31,43);
		}
		labelTitle.txt = Datas.getArString("paymentLabel.beginnerOfferTtile");
		labelSummary_1.txt = Datas.getArString("paymentLabel.beginnerOfferSummary_1");
		labelSummary_2.txt = Datas.getArString("paymentLabel.beginnerOfferSummary_2");
		labelSummary_3.txt = Datas.getArString("paymentLabel.beginnerOfferSummary_3");
		labelIncludesDes.txt = Datas.getArString("paymentLabel.beginnerOfferIncludes");
		labelTimertip.txt = Datas.getArString("paymentLabel.beginnerOfferTimerTip");
		labelTimer.txt = string.Empty;
		btnClose.txt = string.Empty;
		// Closing pops the current menu.
		btnClose.OnClick = new System.Action<object>(param => MenuMgr.instance.PopMenu(""));
		btnBuy.txt = Datas.getArString("paymentLabel.buyNow");
		// Default buy route; OnPush may replace it with a direct purchase.
		btnBuy.OnClick = new System.Action(OpenPayment);
		repeatTimes = 6;
		bgStartY = 165;
		Texture2D bgMiddleBodyTexture = TextureMgr.instance().LoadTexture("ui_paper_bottom",TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(bgMiddleBodyTexture,"ui_paper_bottom");
		Rect bgMiddleBodyRect = bgMiddleBodyPic.rect;
		// The paper strip is narrowed to the popup width minus 30.
		bgMiddleBodyRect.width = rect.width - 30;
		bgMiddleBodyPic.rect = bgMiddleBodyRect;
		// The mask texture is loaded only when none is already assigned.
		if(mask.mystyle.normal.background == null)
			mask.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black",TextureType.BACKGROUND);
	}

	/// <summary>
	/// If Google services are missing, shows the error dialog instead. If a PaymentMenu is already
	/// open, it only pops this popup. Otherwise it pops immediately and pushes the payment menu,
	/// tagged BegginerOpen when the notice type is 3 and payingStatus is 1, and PayOffer in every
	/// other case.
	/// </summary>
	public virtual void OpenPayment(){
		if(NativeCaller.IsGoogleServiceAvailable())
		{	
			if(MenuMgr.getInstance().hasMenuByName("PaymentMenu"))
			{
				MenuMgr.instance.PopMenu("");
				return;
			}
			MenuMgr.getInstance().PopMenu("", "trans_immediate");
			int paymentType = Payment.currentNoticeType;
			HashObject t0 = GameMain.instance().getSeed();
			if(paymentType == 3 && _Global.INT32(t0["activity"]["payingStatus"]) == 1)
				MenuMgr.instance.PushPaymentMenu(Constant.PaymentBI.BegginerOpen);
			else
				MenuMgr.instance.PushPaymentMenu(Constant.PaymentBI.PayOffer);
		}else
			NativeCaller.ShowGoogleErrorDialog();
	}

	/// <summary>
	/// Drawn back to front, so the digit labels appear over the chest and the free icon, and the
	/// text appears above both.
	/// </summary>
	public override void DrawItem() 
	{
			labelFrame.Draw();
			labelSeparateLineDown.Draw();
			titleBackground.Draw();
			chestIcon.Draw();
			freeIcon.Draw();
			foreach(SimpleLabel countLabel in countArray)
			{
				countLabel.Draw();
			} 
			labelTitle.Draw();
			btnClose.Draw();
			labelSummary_1.Draw();
			labelSummary_2.Draw();
			labelSummary_3.Draw();
			labelSummary_4.Draw();
			labelIncludesDes.Draw();
			labelTimertip.Draw();
			labelTimer.Draw();
			btnBuy.Draw();
	}	
	
	/// <summary>
	/// If the payment list has not been loaded yet, it is requested first and buyItem runs from the
	/// callback; otherwise the purchase starts at once.
	/// </summary>
	private void OnDirectBuyClick(object param){
		Array items = Payment.instance().getPaymentItems();
		if(items.length <= 0){
			Payment.instance().reqPaymentList(new BuyCallback(buyItem), null, true, true);
		}else{
			buyItem();
		}
	}
	
	/// <summary>
	/// If no element matches curPricePoint, nothing happens and the popup stays open.
	/// </summary>
	private void buyItem(){
		_PayItem = Payment.instance().getProductIdByCurrency(curPricePoint) as Payment.PaymentElement;
		if(_PayItem != null){
			MenuMgr.getInstance().PopMenu("");
			Payment.instance().BuyItem(_PayItem);	
		}
	}
	
	/// <summary>
	/// The param is read as a Hashtable, and the whole body is skipped unless it has a non-empty
	/// "description".
	/// </summary>
	public override void OnPush(object param)
	{
		System.Collections.Hashtable obj = param as System.Collections.Hashtable;
		if(obj != null && !string.IsNullOrEmpty(obj["description"] as string))
		{
			int worthStr = _Global.INT32(obj["worth"]);
			SimpleLabel valueCounter = null;
			// buyDirect 1 stores the price point and switches the button to direct purchase; any
			// other value restores OpenPayment.
			if(_Global.INT32(obj["buyDirect"]) == 1){
				curPricePoint = _Global.INT32(obj["pricePoint"]);
				btnBuy.OnClick = new System.Action<object>(OnDirectBuyClick);
			}else
				btnBuy.OnClick = new System.Action(OpenPayment);
				
			// Splits worth into decimal digits, lowest first. For 1250: "stone_0", then 125;
			// "stone_5", then 12; "stone_2", then 1; "stone_1", then 0. For 35 only two labels
			// show, and for 0 all are hidden. Digits past the fourth are dropped, so 12345 shows
			// 2345.
			for(int i = 0; i < 4; i++)
			{
				valueCounter = countArray[i] as SimpleLabel;
				if(worthStr > 0){
					valueCounter.SetVisible(true);
					valueCounter.tile.name = "stone_" + (worthStr%10).ToString();
					worthStr = worthStr/10;
				}else{
					valueCounter.SetVisible(false);
					valueCounter.tile.name = "";
				}	
			}
			HashObject seed = GameMain.instance().getSeed();
			// The default third summary, with the fourth hidden, is used only when payingStatus is
			// 1, the notice type is 3 and the t3 offerId is -1. Otherwise the price point text and
			// the fourth summary are shown.
			if(!(_Global.INT32(seed["activity"]["payingStatus"]) == 1 && Payment.currentNoticeType == 3 && 
				_Global.INT32(seed["activity"]["t3"]["offer"]["offerId"].Value) == -1))
			{
				labelSummary_3.txt = obj["pricePointDesc"].ToString();
				labelSummary_4.SetVisible(true);
			}else{
				labelSummary_3.txt = Datas.getArString("paymentLabel.beginnerOfferSummary_3");	
				labelSummary_4.SetVisible(false);
			}
			labelTitle.txt = obj["offerName"] as string;
			labelIncludesDes.txt = obj["description"] as string;
		}
	}

	public override void DrawBackground() {
		// The background is painted only on Repaint events, not on layout or input passes.
		if (Event.current.type != EventType.Repaint)
			return;
		DrawMiddleBg(570, (int)(labelFrame.rect.height - 20), 36);
	}

	/// <summary>
	/// Reads seed["activity"]["t&lt;notice type&gt;"]. When that node is missing, running keeps its
	/// last value. Whenever running is false, the popup closes itself.
	/// </summary>
	public override void Update()
	{
		int paymentType = Payment.currentNoticeType;
		HashObject seed = GameMain.instance().getSeed();		
		if(seed["activity"] != null && seed["activity"]["t"+paymentType] != null)
			running = (_Global.INT32(seed["activity"]["t"+paymentType]["isRunning"].Value) == 1);	
		if(running && seed["activity"] != null && seed["activity"]["t"+paymentType] != null)
		{		
			timeEnd = _Global.INT64(seed["activity"]["t"+paymentType]["endTime"]);
			long timeleft = timeEnd - GameMain.unixtime();
			bool isLongLastingTime = false;
			// At 259200 seconds (three days) or more left, a fixed "limited time" text replaces
			// the countdown.
			if(timeEnd - GameMain.unixtime() >= 259200)
				isLongLastingTime = true;
			
			// With 3600 s left, it shows the short countdown at y 770 with the tip visible. With
			// 300000 s left, it shows the limited-time string at y 760 and hides the tip.
			labelTimer.txt = !isLongLastingTime ? _Global.timeFormatShortStr(timeleft,true) : Datas.getArString("Common.LimitedTime");
			labelTimer.rect.y = !isLongLastingTime ? 770 : 760;
			labelTimertip.SetVisible(!isLongLastingTime);
		}else
			MenuMgr.getInstance().PopMenu("");
	}
	
	public virtual void DrawMask()
	{
		// The previous GUI.color is saved and restored, so only the mask is drawn in
		// half-transparent black.
		Color color = GUI.color;
		GUI.color = new Color(0,0,0,0.5f);
		mask.Draw();
		GUI.color = color;
	}
	
	/// <summary>
	/// Empties the digit list; OnPush indexes four entries, so Init must refill them before the
	/// popup is pushed again.
	/// </summary>
	public override void OnPopOver() {
		countArray.Clear();
		countPosArray.Clear(); 
	}
}

[System.Serializable]
public class BlueLight : PopMenu
{
	public Label l_title;
	public PercentBar p_percent;
	public Label l_percent;
	public Label l_img;
	public Label l_gem;
	public Label l_name;	
	public Button btn_buy;

	int max;
	int cur;
	
	double dtime;
	/// <summary>
	/// Peak alpha of the pulsing thumb when progress is zero.
	/// </summary>
	public float toAlpha;	
	
	public BlueLight() {
		toAlpha = 0.5f;
	}
	
	public override void Init()
	{
		base.Init();
		
		l_img.useTile = true;
		l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("i10005");
		l_name.txt = Datas.getArString("paymentLabel.mysticalChest");
		
		btn_buy.txt = Datas.getArString("paymentLabel.buyNow");
		btn_buy.OnClick = new System.Action<object>(openPayment);
		
		l_gem.setBackground("gems_box", TextureType.DECORATION);
	}
	
	public override void OnPush(object param)
	{
		max = (int)Payment.instance().blueLightData.max;
		cur = (int)Payment.instance().blueLightData.cur;
		// The remaining amount uses the raw cur, before the display adjustment below.
		int _offset = max - cur;
		p_percent.Init();
		// At zero progress the bar is set full with an invisible thumb, and Update then pulses
		// that thumb.
		if(cur == 0)
		{
			p_percent.thumb.alphaEnable = true;
			p_percent.thumb.alpha = 0; 
			p_percent.Init(max,max);	
		}
		else
		{
			p_percent.thumb.alphaEnable = false;
			p_percent.thumb.alpha = 1f;
			 //优化体验 加上默认值
			cur = (int)(0.05f * max + 0.95f * cur);
			p_percent.Init(cur,max);	
		}	
		l_percent.txt = Datas.getArString("paymentLabel.gems2go",(Array)new int[]{_offset}) + "";
		l_title.txt = Datas.getArString("paymentLabel.blueLight_title",(Array)new int[]{_offset});	
	}
	
	protected virtual void openPayment(object clickParam)
	{
		if(NativeCaller.IsGoogleServiceAvailable())
		{
			MenuMgr.instance.PopMenu("");
			MenuMgr.instance.PushPaymentMenu(Constant.PaymentBI.BlueLight);
		}else
			NativeCaller.ShowGoogleErrorDialog();
	}
	
	public override void DrawItem() 
	{
		l_title.Draw();
		p_percent.Draw();
		l_percent.Draw();
		l_img.Draw();
		l_gem.Draw();
		l_name.Draw();
		btn_buy.Draw();
	}	
	
	/// <summary>
	/// cur stays 0 here only when the raw value was 0, since any nonzero value is raised above
	/// zero. dtime wraps into a 2-second cycle. With toAlpha 0.5: at 0.5 s alpha is 0.25, at 1 s it
	/// is 0.5, at 1.5 s it is 0.25, and at 2 s it is 0.
	/// </summary>
	public override void Update()
	{
		
		if(cur == 0){
			dtime+= Time.deltaTime;
			while(dtime > 2)
				dtime-=2 ;
			if(dtime > 1)
				p_percent.thumb.alpha = (float)(toAlpha - (dtime -1)/2);
			else
				p_percent.thumb.alpha = (float)(dtime * toAlpha);
		}
	}	
}

[System.Serializable]
public class BlueLightPrize : PopMenu
{
	public Label l_title;
	public Label l_img;
	public Label l_name;
	public Button btn_view;
	
	public BlueLightPrize() {
		
	}
	
	public override void Init()
	{
		base.Init();
		l_title.txt = Datas.getArString("paymentLabel.blueLightPrize_title");
		l_title.SetNormalTxtColor(FontColor.BLUE_N);
		l_img.useTile = true;
		l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("i10005");
		
		btn_view.txt = Datas.getArString("Common.View_Inventory");
		btn_view.OnClick = new System.Action<object>(openMyItem);
		btn_view.SetNormalTxtColor(FontColor.Orange);
		l_name.SetNormalTxtColor(FontColor.BLUE_N);
	}
	
	public override void OnPush(object param){		
		int fileId = 0;
		// The chest id comes from "chest" in a HashObject param; a null param leaves id 0, so the
		// name is looked up as "itemName.i0".
		if(param != null)
			fileId = _Global.INT32((param as HashObject)["chest"]);
		l_name.txt = Datas.getArString("itemName.i" + fileId);
	}
	
	protected virtual void openMyItem(object clickParam)
	{
		MenuMgr.instance.PopMenu("");
		// Opens the inventory with a fixed tab and list preselected and isRate set.
		MenuMgr.getInstance().PushMenu("InventoryMenu", new Hash { { "selectedTab", 1 }, { "selectedList", 4 }, { "isRate", true } });
	}

	public override void DrawItem() 
	{
		l_title.Draw();
		l_img.Draw();
		l_name.Draw();
		btn_view.Draw();
	}	
	
	/// <summary>
	/// After the popup closes, the game may show the rating prompt.
	/// </summary>
	public override void OnPopOver() {
		GameMain.instance().CheckAndOpenRaterAlert();
	}
}

[System.Serializable]
public class NoticeItem : FullClickItem
{
	public NoticeItem()
	{

	}

	public override void SetRowData(object data)
	{
		Notice n = data as Notice;
		description.txt = n.Detail;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ActivitySpt().GetTile(n.Image);
		btnDefault.OnClick = new System.Action(() =>
		{
			UnityNet.SendNoticeBI(n.SaleId);
			MenuMgr.instance.PopMenu("");
			
			// A destination starting with "url:" is opened in the browser after the prefix is
			// stripped and $$USERID$$ is replaced with the player's tvuid. Any other destination
			// goes to Linker.
			string prefix = "url:";
			if(n.Destination.StartsWith(prefix))
			{
				string url = n.Destination.Substring(prefix.Length);
				url = url.Replace("$$USERID$$", "" + Datas.instance().tvuid());
				Application.OpenURL(url);
			}
			else
			{
				Linker.DefaultActionHandler(n.Destination);
			}
		});
	}
	
	public override int Draw()
	{
		base.Draw();
		GUI.BeginGroup(rect);
		icon.Draw();
		description.Draw();
		GUI.EndGroup();
		return -1;
	}
	
	public override void Init()
	{
		base.Init();
		// Places the row separator near the bottom of the row.
		line.rect = new Rect(25, 121, 500, 4);
	}
}

[System.Serializable]
public class NoticePopup : PopMenu
{

	public ScrollList chatNotices;
	public NoticeItem itemTemplate;
	public Label lineup;
	public Label linedown;

	public NoticePopup() {

	}

	public override void Init()
	{
		base.Init();
		chatNotices.Init(itemTemplate);
		title.txt = Datas.getArString("Common.Notice");
		lineup.setBackground("between line",TextureType.DECORATION);
		linedown.setBackground("between line",TextureType.DECORATION);
		btnClose.OnClick = new System.Action(() =>
		{
			UnityNet.SendNoticeBI(2);
			MenuMgr.instance.PopMenu("");
		});
	}

	public override void Update()
	{
		base.Update();
		chatNotices.Update();
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		// The list is reloaded on every push and cleared in OnPopOver.
		SetListData();
	}

	public override void OnPopOver(){
		chatNotices.Clear();
	}

	public virtual void SetListData()
	{
		Array _notices = ChatNotices.instance().GetNoticesList();

		chatNotices.SetData(_notices);
	}

	public override void DrawItem()
	{
		lineup.Draw();
		chatNotices.Draw();
		linedown.Draw();
	}
}

/*****************************
 * 推广banner
 * ***************************/
 [System.Serializable]
public class SaleIconItem : FullClickItem
{
	public SaleIconItem()
	{

	}
	
	/// <summary>
	/// Unlike the other rows, this one takes its data in Init. It hides the separator, and its
	/// click does not pop the current menu.
	/// </summary>
	public virtual void Init(object data) {
		base.Init();
		line.SetVisible(false);
		saleNotice n = data as saleNotice;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ActivitySpt().GetTile(n.Image);
		btnDefault.mystyle.active.background = TextureMgr.instance().LoadTexture("a_0_square",TextureType.BACKGROUND);
		description.txt = n.Title;
		btnDefault.OnClick = new System.Action(() =>
		{
			UnityNet.SendNoticeBI(n.SaleId);
			
			string prefix = "url:";
			if(n.Destination.StartsWith(prefix))
			{
				string url = n.Destination.Substring(prefix.Length);
				url = url.Replace("$$USERID$$", "" + Datas.instance().tvuid());
				Application.OpenURL(url);
			}
			else
			{
				Linker.DefaultActionHandler(n.Destination);
			}
		});
	}
	
	public override int Draw() {
		if(!visible){
			return 0;
		}
		// The button covers the union of the icon and description rects. Icon (10,10,50,50) and
		// description (70,20,100,30) give x 10, y 10, width 170-10=160 and height 60-10=50.
		btnDefault.rect.x = System.Math.Min(icon.rect.x,description.rect.x);
		btnDefault.rect.y = System.Math.Min(icon.rect.y,description.rect.y);
		btnDefault.rect.width = System.Math.Max(icon.rect.xMax,description.rect.xMax) - btnDefault.rect.x;
		btnDefault.rect.height = System.Math.Max(icon.rect.yMax,description.rect.yMax) - btnDefault.rect.y; 
		base.Draw();
		return -1;
	}

	/// <summary>
	/// Shows or hides the icon, description and button together with the item.
	/// </summary>
	public override void SetVisible(bool enable) {
		base.SetVisible(enable);
		icon.SetVisible(enable);
		description.SetVisible(enable);
		btnDefault.SetVisible(enable);
	}
}

[System.Serializable]
public class AllianceDetail : ComposedUIObj
{
	public Label ald_l_name;
	public Label ld_name;
	
	public Label ald_l_leader;
	public Label ld_leader;
	
	public Label ald_l_members;
	public Label ld_members;
	
	public Label ald_l_ranking;
	public Label ld_ranking;
	
	public Label ald_l_might;
	public Label ld_might;
	
	public Label ald_l_desc;
	public Label ld_desc;
	
	public Label l_ToJoin;

	public Label l_ToJoin_Might;
	public Label l_ToJoin_Level;
	
	
	public Label ld_joinLimit;
	public Label ald_l_joinLimitMight;
	public Label ald_l_joinLimitLevel;
	
	
	
	public Label l_bg;
	
	public Label l_line1;
	public Label l_line2;
	public Label l_line3;
	public Label l_line4;
	public Label l_line5;
	
	public Label l_line6;

	public Label l_nameIcon;
	public Label l_leaderIcon;
	public Label l_memberIcon;
	public Label l_rankingIcon;
	public Label l_mightIcon;

	public override void Init()
	{
		ld_joinLimit.txt = Datas.getArString("Alliance.InfoJoinReqs");
		ald_l_name.txt = Datas.getArString("Common.Name")+":";
		ald_l_leader.txt = Datas.getArString("allianceTitle.title1")+":";
		ald_l_members.txt = Datas.getArString("Alliance.Members")+":";
		ald_l_ranking.txt = Datas.getArString("Common.Ranking")+":";
		ald_l_might.txt = Datas.getArString("Common.Might")+":";
		ald_l_desc.txt = Datas.getArString("Common.Description")+":";


		//背景
		l_bg.setBackground("square_black",TextureType.DECORATION);
		l_line1.setBackground("between line_list_small",TextureType.DECORATION);
		l_line2.setBackground("between line_list_small",TextureType.DECORATION);
		l_line3.setBackground("between line_list_small",TextureType.DECORATION);
		l_line4.setBackground("between line_list_small",TextureType.DECORATION);
		l_line5.setBackground("between line_list_small",TextureType.DECORATION);
		l_line6.setBackground("between line_list_small",TextureType.DECORATION);

		l_nameIcon.setBackground("icon_A_name",TextureType.ICON);
		l_leaderIcon.setBackground("icon_A_Chancellor",TextureType.ICON);
		l_memberIcon.setBackground("icon_A_Members",TextureType.ICON);
		l_rankingIcon.setBackground("icon_A_Ranking",TextureType.ICON);
		l_mightIcon.setBackground("icon_A_Might",TextureType.ICON);

	}
	public override int Draw()
	{
		base.Draw();
		return 0;
	}
	public virtual void setRectHeight(int hgt){
		rect.height = hgt;
		// The description fills the space below its top edge, minus 60: hgt 400 with y 120 gives
		// height 220.
		ld_desc.rect.height = hgt - ld_desc.rect.y -60;
	}
	
	public virtual void setAllianceInfo(AllianceVO avo)
	{	
		//基本信息
		ld_name.txt = avo.name;
		ld_leader.txt = avo.leaderName;
		ld_members.txt = "" + avo.membersCount;
		ld_ranking.txt = "" + avo.ranking;
		ld_might.txt = "" + avo.might;
		ld_desc.txt = avo.description;
		
		l_ToJoin.txt = Datas.getArString("Alliance.InfoJoinReqs");

		// Compares KBNPlayer's might and title with matchMight and matchLevel: red when below,
		// brown otherwise.
		if(KBNPlayer.Instance().getMight() < avo.matchMight)
		{
			l_ToJoin_Might.mystyle.normal.textColor = _Global.RGB( 255,48,48);
		}else{
			l_ToJoin_Might.mystyle.normal.textColor = _Global.RGB( 96,59,13);
		}
		
		if(KBNPlayer.Instance().getTitle() < avo.matchLevel)
		{
			l_ToJoin_Level.mystyle.normal.textColor =  _Global.RGB( 255,48,48);
		}else{
			l_ToJoin_Level.mystyle.normal.textColor = _Global.RGB( 96,59,13);
		}
		
		l_ToJoin_Might.txt = string.Format("{0} {1} {2}",Datas.getArString("Common.Might"),Datas.getArString("Alliance.InfoRequired"),avo.matchMight);
		l_ToJoin_Level.txt = string.Format("{0} {1} {2}",Datas.getArString("Common.Level"),Datas.getArString("Alliance.InfoRequired"),avo.matchLevel);
		

		

		// The second requirement pair compares GameMain's level and might with minLevelCanJoin and
		// minMightCanJoin, using its own colors.
		int playerLevel		=	GameMain.instance().getPlayerLevel();

		long playerMight	=	GameMain.instance().getPlayerMight();

		string required			=	Datas.getArString("Alliance.InfoRequired");

		ald_l_joinLimitLevel.txt = string.Format("{0} {1} {2}",Datas.getArString("Common.Level"),required,avo.minLevelCanJoin.ToString());

		ald_l_joinLimitMight.txt = string.Format("{0} {1} {2}",Datas.getArString("Common.Might"),required,avo.minMightCanJoin.ToString());

		if(playerLevel < avo.minLevelCanJoin) ald_l_joinLimitLevel.mystyle.normal.textColor = _Global.RGB( 243,20,62 );
		else ald_l_joinLimitLevel.mystyle.normal.textColor = _Global.RGB(207,169,114);

		if(playerMight < avo.minMightCanJoin) ald_l_joinLimitMight.mystyle.normal.textColor = _Global.RGB( 243,20,62 );
 
		else ald_l_joinLimitMight.mystyle.normal.textColor = _Global.RGB(207,169,114);
	}
}
