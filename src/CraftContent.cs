/*
 * Shows one craft recipe: the reward item's name, picture, owned count and description, the
 * resource cost with a right or wrong mark, and a scrolling list of item costs built from
 * CraftCostItem rows. updateData must be called with a recipe hash before OnCraft, because
 * crafting sends m_data's recipeId to WorkShop.reqRecipeCraft. On success, OnCraftSuccess adds the
 * rewards to MyItems, has WorkShop subtract the costs and calls updateData again on the same
 * recipe to refresh the page. The back button reports 2 through f_click_callBack.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class CraftContent : UIObject {
	public Button btn_back;
	public Label l_title;
	public ItemPic itemPic;
	public Label l_name;
	public Label l_description;
	public Label l_owned;
	public Label l_requirement;
	public Label l_resCost;
	public Button btn_craft;
	public Label l_bg;
	public Label l_reqBg;
	
	public Label l_wrong;	
	public Label l_right;
	
	public ScrollList costList;
	public CraftCostItem costItem;
	
	public ICallable f_click_callBack;

	protected UnityScript.Lang.Array costItems;
	protected bool req_ok;

	private HashObject m_data;

	/// <summary>
	/// Adapts a HashObject handler to ICallable. The first argument is passed as a HashObject, or
	/// as null when there are no arguments or the argument is another type.
	/// </summary>
	private class HashObjectCallback : ICallable
	{
		private System.Action<HashObject> m_handler;

		public HashObjectCallback(System.Action<HashObject> handler)
		{
			m_handler = handler;
		}

		public object Call(object[] args)
		{
			m_handler( args != null && args.Length > 0 ? args[0] as HashObject : null );
			return null;
		}
	}

	public override void Init()
	{
		btn_back.OnClick = new System.Action( OnBack );
		
		btn_craft.OnClick = new System.Action( OnCraft );
		
		btn_craft.txt = Datas.getArString("Workshop.CraftBtn");
		
		costList.Init(costItem);
		
		l_reqBg.setBackground("square_black",TextureType.DECORATION);
		
	}
	
	/// <summary>
	/// Draws inside this content's rect, backgrounds first so labels and buttons sit on top, with
	/// the cost list drawn last.
	/// </summary>
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		
		l_bg.Draw();
		l_reqBg.Draw();
		
		btn_back.Draw();
		btn_craft.Draw();
		
		l_title.Draw();
		l_name.Draw();
		itemPic.Draw();
		l_owned.Draw();
		l_description.Draw();
		l_requirement.Draw();
		l_resCost.Draw();
		
		l_right.Draw();
		l_wrong.Draw();
		
		costList.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	public override void Update(){
		costList.Update ();
	}
	private void OnBack()
	{
		// Does nothing when no callback is set. WorkShopMenu.showCraftList maps the value 2 to
		// popping this page.
		if( f_click_callBack != null )
		{
			f_click_callBack.Call( new object[]{ 2 } );
		}
	}
	
	private void OnCraft()
	{
		WorkShop.instance().reqRecipeCraft( _Global.GetString( m_data["recipeId"] ), new HashObjectCallback( OnCraftSuccess ) );
	}
	
	public virtual void OnCraftSuccess(HashObject param)
	{
		MenuMgr.instance.PushMessage( Datas.getArString("ToastMsg.CraftingSuccess"));
		// Rewards are added only when the reply carries a recipeId.
		if( param != null && param["recipeId"] != null )
		{		
			// add the crafted rewards to the owned items
			UnityScript.Lang.Array rewardList = _Global.GetObjectValues( param["rewards"] );
			HashObject reward = null;
			int item_id;
			int item_num;
			for (int i = 0; i < rewardList.length; i++) 
			{
				reward = rewardList[i] as HashObject;
				if( reward != null )
				{
					item_id = _Global.INT32(reward["id"]);
					item_num = _Global.INT32(reward["num"]);
					MyItems.instance().AddItem(item_id,item_num);
				}
			}
		}
		
		// The recipe id used to subtract costs comes from the reply when there is one, otherwise
		// from the shown recipe. updateData then re-reads the owned counts and the enough-checks.
		WorkShop.instance().SubResAndItemAfterCraftSuccess( _Global.GetString( param != null ? param["recipeId"] : m_data["recipeId"] ) );
		updateData( m_data );
	}
	
	private void playEndSound()
	{
		Invoke("playSound", 1.5f);
	}
	
	private void playSound()
	{
		SoundMgr.instance().PlayEffect("end_construction", false);
	}

	public virtual void updateData(HashObject data)
	{
		m_data = data;
		string recipeId = _Global.GetString( m_data["recipeId"] );
		int item_id = _Global.INT32( m_data["reward"]["id"] );
		bool res_enough = WorkShop.instance().isCraftCostResEnough(recipeId);
		bool item_enough = WorkShop.instance().isCraftCostItemsEnough( recipeId );
		
		l_title.txt = Datas.getArString("itemName.i" + item_id );
		l_name.txt = Datas.getArString("itemName.i" + item_id );
		l_description.txt = Datas.getArString("itemDesc.i" + item_id );
		itemPic.SetId(item_id);
		l_owned.txt = Datas.getArString("Common.Owned")+": "+MyItems.instance().countForItem(item_id);
		l_requirement.txt = Datas.getArString("Workshop.MaterialsRequired");
		l_resCost.txt = Datas.getArString("Workshop.CraftingCost")+WorkShop.instance().getCraftCostRes(recipeId);

		// The right and wrong marks reflect resources only; each cost row shows its own item
		// check.
		l_right.SetVisible( res_enough );
		l_wrong.SetVisible( !res_enough );
		
		costItems = WorkShop.instance().getCraftCostItems( recipeId );
		// When WorkShop returns null, the list keeps its previous rows.
		if( costItems != null )
		{
			costList.Clear();
			costList.SetData( costItems );
			costList.ResetPos();
		}
		
		// Crafting is enabled only when both resources and items are enough.
		if( res_enough && item_enough != false )
		{
			btn_craft.changeToBlue();
			btn_craft.SetDisabled( false );
		}
		else
		{
			btn_craft.changeToGrey();
			btn_craft.SetDisabled( true );
		}
	}

	public virtual void Clear()
	{
		costList.Clear();
	}

}
