/*
 * Shows the gem purchase menu. PayItemRS draws one option with its gem count, price, badge and
 * diamond picture, or an offers tile for TapJoy entries. Clicking an offers tile opens the offer
 * wall; clicking any other option closes the menu and starts the purchase. PaymentMenuRS takes the
 * list of payment elements from OnPush's parameter. Its resetAll picks an optional notice panel by
 * notice type, pushes the list down when a panel shows, adds a TapJoy element outside Android, and
 * feeds the list from getPaymentListForShow to the scroll list. Notifications hide the notice,
 * rebuild everything, or close the menu.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class PayItemRS : FullClickItem
{

	public Label bgframe;
	public Label bg_bottom;
	public Label bg_light;
	public Label gemTxt;
	public ArtNums gemNums;
	public Label diamond;
	public Label price;

	public Label l_TapJoy;
	
	public Label l_pop;
	public Label l_poptxt;

	
	private Payment.PaymentElement m_Data  ;
	
	public override void Init() 
	{
		base.Init();
		this.bgframe.Init();
		this.bgframe.setBackground("payment_Backplane", TextureType.DECORATION);
		// The clickable area is inset 8px from the top-left and shrunk by 37 and 27, so it covers
		// the backplane and not the item's full rect.
		this.btnDefault.rect = new Rect(8,8,this.rect.width - 37 ,this.rect.height-27);
		
		this.gemNums.Init();
		this.gemTxt.Init();
		this.gemTxt.setBackground("gems", TextureType.ICON);
		
		this.bg_bottom.Init();
		this.bg_bottom.setBackground("payment_Backplane2", TextureType.DECORATION);
		
		this.btnDefault.OnClick = new System.Action(handleBtn);
		
		this.l_TapJoy.txt = Datas.getArString("Temple_BuyGoldModal.EarnGold_Button");
		
		this.l_pop.useTile = true;
		// One tile serves as the badge; SetRowData renames it for each sale type.
		this.l_pop.tile = TextureMgr.instance().ElseIconSpt().GetTile(null);
		
	}
	
	
	public override void SetRowData( object  data  ) 
	{
		this.m_Data = (data as Payment.PaymentElement); 
		
		// An offers entry has no gems or price, so every gem, price, diamond and badge part is
		// hidden and only the offer text shows.
		if( this.m_Data.isTapJoy ){
			this.gemNums.clearUIObject();
			this.gemTxt.SetVisible(false);
			this.price.SetVisible(false);
			this.diamond.SetVisible(false);
			this.l_TapJoy.SetVisible(true);
			
			this.l_pop.SetVisible(false);
			this.l_poptxt.SetVisible(false); 
		}else {
			
			this.l_pop.SetVisible(true);
			this.l_poptxt.SetVisible(true);  
			
			int saleType = this.m_Data.saleType; 
			
			// The limited-offer type reuses the Best-Value tile with its own text; any other sale
			// type shows no badge.
			if( saleType == Payment.ST_POPULAR  ){
				this.l_pop.tile.name = "Most-Popular";
				this.l_poptxt.txt = Datas.getArString("paymentLabel.Most_Popular");
			}else if( saleType == Payment.ST_VALUABLE  ){
				this.l_pop.tile.name = "Best-Value";
				this.l_poptxt.txt = Datas.getArString("paymentLabel.Best_Value");
			}else if( saleType == Payment.ST_LIMIT  ){
				this.l_pop.tile.name = "Best-Value";
				this.l_poptxt.txt = Datas.getArString("paymentLabel.Limited_Offer");
			}else{
				this.l_pop.SetVisible(false);
				this.l_poptxt.SetVisible(false);  
			}
			this.gemNums.SetNums(this.m_Data.currency); 
			// Centers the number and the gem icon together with a 1px gap. Example: width 200,
			// number 60, icon 30 gives x = (200-60-30)/2-1 = 54, and the icon then sits at 115.
			this.gemNums.rect.x = (this.rect.width - this.gemNums.rect.width  - this.gemTxt.rect.width)/2 - 1;
			this.gemTxt.rect.x = this.gemNums.rect.x + this.gemNums.rect.width + 1;
			this.price.txt = _Global.GetString(this.m_Data.price);  
			
			SetDiamond() ; 
			
			this.diamond.SetVisible(true);
			this.gemTxt.SetVisible(true);
			this.price.SetVisible(true); 
			this.l_TapJoy.SetVisible(false);
		}
	}
	
	public override int Draw() 
	{
		GUI.BeginGroup(rect);
		bgframe.Draw();
		
		bg_light.Draw();
		bg_bottom.Draw();
		diamond.Draw();
		gemNums.Draw();
		gemTxt.Draw();
		price.Draw();
		
		l_TapJoy.Draw();
		
		btnDefault.Draw();
		l_pop.Draw();
		l_poptxt.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	
	public virtual void SetDiamond() 
	{
		diamond.SetVisible(true);
		
		int currency = this.m_Data.currency;
		// Only the listed gem amounts get a picture, and 30 and 50 share "gems1"; any other amount
		// hides the diamond.
		if(30 == currency)
			diamond.setBackground("gems1", TextureType.DECORATION);
		else if(50 == currency)
			diamond.setBackground("gems1", TextureType.DECORATION);
		else if(100 == currency)
			diamond.setBackground("gems2", TextureType.DECORATION);
		else if(240 == currency)
			diamond.setBackground("gems3", TextureType.DECORATION);
		else if(375 == currency)
			diamond.setBackground("gems4", TextureType.DECORATION);
		else if(665 == currency)
			diamond.setBackground("gems5", TextureType.DECORATION);
		else if(1600 == currency)
			diamond.setBackground("gems6", TextureType.DECORATION);
		else
			diamond.SetVisible(false);
		
		// Sizes the diamond to its texture's pixel size and centers it in the item.
		if(diamond.mystyle.normal.background != null)
		{
			var width = 0f;
			var height = 0f;
			width = diamond.mystyle.normal.background.width;
			height = diamond.mystyle.normal.background.height;
			diamond.rect.x = (this.rect.width - width)/2;
			diamond.rect.y = (this.rect.height - height)/2;
			diamond.rect.width = width;
			diamond.rect.height = height;
		}
		
		
		
	}
	
	public override  void OnClear()  
	{ 
		this.gemNums.clearUIObject();
	}
	
	public virtual void  handleBtn() 
	{
		if( this.m_Data.isTapJoy  ){
			NativeCaller.ShowTapJoyOffers();
		}else{
			
			// The menu is popped before the purchase starts.
			MenuMgr.getInstance().PopMenu(""); 
			Payment.instance().BuyItem(m_Data) ; 
		}
	}
}

[System.Serializable]
public class PaymentMenuRS : PopMenu,IEventHandler
{
	public Label lineLabel;
	public Label l_gems;
	
	public ScrollList paymentList;
	public ListItem payItem;

	public PaymentNotice payNotice ;
	public PaymentNotice Offer3Notice ;
	public BlueLightBar bl ;
	
	protected UIObject cur_notice ; 

		
	/// <summary>
	/// The same array passed to OnPush; resetAll appends to it before filtering.
	/// </summary>
	private UnityScript.Lang.Array plist;  
	
	private bool isInitnotice = false;
	public override void  Init() 
	{
		base.Init();
		paymentList.Init(payItem);   
		payNotice.Init();
		Offer3Notice.Init();
	
		lineLabel.setBackground("between line_list_small", TextureType.DECORATION);
		
		
		title.SetFont(FontSize.FS_16,FontType.TYPE_B);
		title.txt = global::Datas.getArString("paymentLabel.MenuTitle");
		
		
		float minWidth=0;
		float maxWidth =0 ;
		title.mystyle.CalcMinMaxWidth( new GUIContent(this.title.txt), out minWidth, out maxWidth );
		
		// Places the gem total 5px past the title's minimum text width so it follows the title on
		// the same line.
		this.l_gems.rect.x = title.rect.x + minWidth + 5; 
		
		// Close reports BI code 3 before popping the menu.
		btnClose.OnClick = new System.Action(delegate {
			UnityNet.SendPaymentBI(3);
			MenuMgr.instance.PopMenu("");
		});
		
	}
	
	public override void Update() 
	{
		paymentList.Update();  
		
	}
	
	public override void  OnPush(object param) 
	{
		this.l_gems.txt = Payment.instance().Gems + "";
		plist = param as UnityScript.Lang.Array;  

		resetAll(Payment.currentNoticeType);


		// Players at level 4 or below also get a toast about what gems are for.
		if (GameMain.instance().getPlayerLevel() <= 4)
		{
			string text = Datas.getArString("ToastMsg.GemsPurpose");
			MenuMgr.instance.PushMessage(text);
		}
		
		
	}


	public override void  DrawTitle() 
	{
		title.Draw();  
		
		l_gems.Draw();
	}



	
	public override void DrawItem() 
	{
		lineLabel.Draw();
		// Notice and list positions are relative to this group, which is inset 20px on each side.
		GUI.BeginGroup(new Rect(20,0,rect.width-40,rect.height));
		if(cur_notice != null)
			cur_notice.Draw();
		paymentList.Draw();
		GUI.EndGroup();  
	}
	
	public override void  OnPop() 
	{
		base.OnPop();
		MenuMgr.instance.floatMessage.forceFinish();
	}


	
	public override void OnPopOver() 
	{
		paymentList.Clear() ;   
	}



	protected virtual void resetAll(int noticetype) 
	{
		cur_notice = null;
		
		// The notice is requested first and then read back from Payment for this screen.
		Payment.instance().reqNotice();  
		Payment.Notice notice = Payment.instance().notice;
		
		bool needInit = false;
		// A notice is used only when its type matches the requested type: types 1 and 2 use
		// payNotice, type 3 uses Offer3Notice, and type 8 uses the light bar only when the seed's
		// activity payingStatus is 2.
		if( notice != null && notice.type == noticetype) {
			switch (notice.type){
			case 1:
			case 2:
				
				cur_notice = payNotice;   
				payNotice.Init(Payment.instance().notice);
				if( notice.isRunning == 1 && notice.timeRemaining >= 24*3600 ){
					needInit = true;
				}
				break;
			case 3:
				cur_notice = Offer3Notice;   
				Offer3Notice.Init(Payment.instance().notice);
				break;

			case 8:
				HashObject seed = GameMain.instance().getSeed();
				if( _Global.INT32( seed["activity"]["payingStatus"] )  == 2 ){
					cur_notice = bl;  
					bl.Init(Payment.instance().notice);
				}
				break;
				
			}

		}

		// With a notice shown at y 90 the list starts at 195; with no notice the list moves up to
		// 90.
		if( cur_notice != null && notice != null  &&  notice.type == noticetype) {

			cur_notice.rect.x = 20 ;
			cur_notice.rect.y = 90;
			cur_notice.SetVisible(true); 
			paymentList.rect.y = 195;
		}else if( cur_notice != null  ){
			cur_notice.SetVisible(false);
		}else{
			paymentList.rect.y = 90;
		}
		
		
		
		// Outside Android an offers element with category 0 is added to the pushed list before
		// filtering.
		if(Application.platform != RuntimePlatform.Android){
			Payment.PaymentElement p = new Payment.PaymentElement();  
			p.isTapJoy = true;
			p.category = 0 ;  
			plist.Add(p);
		}
		

		
		
		UnityScript.Lang.Array sets = Payment.instance().getPaymentListForShow(plist);
		paymentList.SetData(sets);  
	}
	
	protected virtual void updateNotice() 
	{
		resetAll(Payment.currentNoticeType);
	}

	protected virtual void removeNotice() 
	{
		if( this.cur_notice != null )
			this.cur_notice.SetVisible(false);
	}


	public override void handleNotification(string type,object body)
	{
		// Only these three notification types are handled; any other type is ignored.
		if( type == Constant.Notice.PAYMENT_NOTICE_END ){
			removeNotice();
		}else if( type == Constant.Notice.PAYMENT_NOTICE_UPDATE ){
			updateNotice();
		}else if( type == Constant.Notice.PAYMENT_CLOSE ){
			this.close();
		}
	}
	
	      
}
