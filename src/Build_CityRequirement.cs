/*
 * Renders one build requirement for a new city as a list row: a title, a met or unmet icon with
 * text and, when an item is needed, the item's icon, name and owned count, plus a price and Buy
 * button. SetRowData stores the requirement and calls UpdateData, which does all text, layout and
 * visibility work, so Draw only renders. A purchase goes through Shop.swiftBuy, and its completion
 * callback rechecks the city requirements, refreshes this row and broadcasts a notification.
 * CallableAction adapts a plain System.Action to the ICallable callbacks that the shop and game
 * use.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class CityRequirement : ListItem 
{
		public City.BuildRequirement requirement;
		
		public Label satisfied;
		public Label itemName;
		public SaleComponent money_priceObj;
		public Label saleIcon;    
		public SimpleLabel lbX;
		public Label owned;
		/// <summary>
		/// Owned count cached by UpdateData; Draw shows the price and Buy button only while it is
		/// zero.
		/// </summary>
		private int itemNum;
		
		/// <summary>
		/// Toggled only by the SetVisible override below; when false, Draw returns before drawing
		/// any child.
		/// </summary>
		private bool isUIVisible = true;
		
		public override void Init() 
		{
			// The tile comes from the item sprite sheet with no name; UpdateData later names it
			// "i" plus the required item id.
			icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
			icon.useTile = true;
			icon.drawTileByGraphics = true;
			
			btnSelect.txt = Datas.getArString("Common.Buy");
			if(money_priceObj != null)
				this.money_priceObj.Init();
			
			if(itemName != null)
				this.itemName.Init();
		}
		
		//override
		public override int Draw() 
		{
			if( !this.isUIVisible )
				return 0;
			
			GUI.BeginGroup(rect);

			title.Draw();
			if(requirement.needItem) {
							
				icon.Draw();
				itemName.Draw();
				saleIcon.Draw();
				// The price and button get this check on top of their own visibility, which
				// UpdateData sets from isMet and shop availability.
				if(itemNum == 0){
					money_priceObj.Draw();
					btnSelect.Draw();
				}
				
				
				owned.Draw();
				lbX.Draw();
			}

			description.Draw();
			
			satisfied.Draw();
			
			GUI.EndGroup();
			
			return 0;
		}
		
		public override void SetRowData( object data  ) 
		{
			this.requirement = data as City.BuildRequirement; 
			UpdateData();
		}
		
		public override void UpdateData() 
		{
			
			title.SetFont(FontSize.FS_16,FontType.TYPE_B);
			title.txt = requirement.title;
			
			if(requirement.isMet){
				satisfied.Background = TextureMgr.instance().LoadTexture("icon_satisfactory",TextureType.ICON);
				description.txt = Datas.getArString("PlayerInfo.ReqMet");
			}else{
				satisfied.Background = TextureMgr.instance().LoadTexture("icon_unsatisfactory",TextureType.ICON);
				description.txt = Datas.getArString("PlayerInfo.ReqNotMet");
			}
			
			// For item requirements the description is replaced by the item's own description, so
			// the met or unmet text set above is not shown.
			if(requirement.needItem){
				
				icon.TileName = "i" + requirement.need;
				btnSelect.OnClick = new System.Action(BuyCityItem);
				btnSelect.changeToGreen();
				itemName.txt = Datas.getArString("itemName." + "i" + requirement.need);
				description.txt = Datas.getArString("itemDesc."+"i"+requirement.need);
				
				var vmin=0f;
				var vmax=0f;
				
				itemName.SetFont();
				// Places "x" 10px past the item name's minimum width, and places the count 10px
				// past the width of "x". Example: name left 40 and width 80 put "x" at 130; if "x"
				// is 8 wide, the count sits at 148.
				itemName.mystyle.CalcMinMaxWidth(new GUIContent(itemName.txt),out vmin, out vmax);
				var tmp = this.itemName.rect.left+vmin + 10 ;
				lbX.rect.x = tmp;
	            lbX.txt = "x";
	            lbX.mystyle.CalcMinMaxWidth(new GUIContent(lbX.txt),out vmin, out vmax);
				
	            owned.rect.x = lbX.rect.x + vmin + 10;
				
				// Reads the item's category from the item list under the key "i" plus the id,
				// because the shop lookup needs both category and id.
				var requireItem2 = Datas.instance().itemlist()["i" + requirement.need] ;
				var itemType = _Global.INT32(requireItem2["category"]);
				
				var item = Shop.instance().getItem(itemType,requirement.need);
				
				money_priceObj.setData(System.Convert.ToInt32(item["price"]), System.Convert.ToInt32(item["salePrice"]), _Global.INT64(item["startTime"]), _Global.INT64(item["endTime"]), _Global.INT32(item["isShow"]));
				
				itemNum = (int)MyItems.instance().countForItem(requirement.need);
				owned.txt = ""+itemNum;

				if(itemNum == 0)
					owned.SetNormalTxtColor(FontColor.FC_RED);
				else	
					owned.SetNormalTxtColor(FontColor.FC_GREEN);
				
				// Sale icon first follows the price component's sale state; the isMet and shop
				// checks below can still hide it.
				if( money_priceObj.isShowSale )
					saleIcon.SetVisible(true);
				else
					saleIcon.SetVisible(false);
				   
				//show tip
					
				if(requirement.isMet)
				{
					// Once the requirement is met there is nothing to buy, so the price, button
					// and sale icon are hidden.
					money_priceObj.SetVisible(false);
					btnSelect.SetVisible(false);
				saleIcon.SetVisible(false);
				}else
				{
					money_priceObj.SetVisible(true);
					btnSelect.SetVisible(true);
					// An item the shop does not sell cannot be bought, so the purchase controls
					// are hidden and the title changes to the obtain-deed text.
					if( !Shop.instance().itemExistInShop(itemType,requirement.need))
					{
						money_priceObj.SetVisible(false);
						btnSelect.SetVisible(false);
						saleIcon.SetVisible(false);
						title.txt = Datas.getArString("PlayerInfo.ObtainDeed");
					}
				}
				
			}
		}
		
		public virtual void BuyCityItem() 
		{
			
			ICallable buyAction = new CallableAction( () => {
				// Requirements are rechecked before UpdateData so the row reads the new isMet, and
				// the notification is sent after the refresh.
				CityQueue.instance().CheckNewCtiyRequirement();
				UpdateData();
				MenuMgr.instance.sendNotification(Constant.Notice.NEWCITY_REQUIREMENT,null);
				} );
			Shop.instance().swiftBuy(requirement.need,buyAction);
		}
		
		public override void Update() 
		{
			money_priceObj.Update();
		}
		
		public override void SetVisible(bool param) 
		{
			this.isUIVisible = param;
		}
		
}

internal class CallableAction : ICallable
{
	private readonly System.Action action;

	public CallableAction(System.Action action)
	{
		this.action = action;
	}

	/// <summary>
	/// Ignores args and always returns null, and does nothing when built with a null action.
	/// </summary>
	public object Call(object[] args)
	{
		if (action != null)
			action();
		return null;
	}
}
