/*
 * Shows one recipe row in a craft list with the item's picture, name, description and owned count,
 * plus either lock markers or a ready or not-ready mark. SetRowData reads the recipe data and asks
 * WorkShop for study and cost state to choose which marks show. It keeps the data in m_data, so
 * the next button sends the row's latest data to the handler delegate as CRAFT_ITEM_NEXT.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class CraftItem : FullClickItem {
	public Label l_title;
	public Label l_description;
	public Button btn_next;
	
	public SimpleLabel sl_lock1;
	public Label l_lock2;
	
	public Label l_right;
	public Label l_wrong;
	public Label l_Owned;
	public Label l_line;
	
	public ItemPic itemPic;
	
	private UnityScript.Lang.Array requirements;

	private HashObject m_data;

	public override void Init ()
	{
		base.Init ();
		// Replaces the full-row click so the next button raises CRAFT_ITEM_NEXT with this row's
		// recipe data.
		btn_next.OnClick = new System.Action<object>( onClick );
		l_right.SetVisible( false );
		l_line.setBackground("between line_list_small", TextureType.DECORATION);
		l_line.rect.height = 4;
	}
	
	public override int Draw()
	{
		GUI.BeginGroup (rect);
		itemPic.Draw();
		l_title.Draw ();
		l_description.Draw();
		
		sl_lock1.Draw();
		l_lock2.Draw();
		
		btn_next.Draw();
		l_right.Draw();
		l_wrong.Draw();
		l_line.Draw();
		l_Owned.Draw();
		
		GUI.EndGroup ();
		return 0;
	}


	public override void SetRowData (object data)
	{
		m_data = data as HashObject;
		// One item id, taken from reward.id, drives the title, description, picture and owned
		// count below.
		int item_id = _Global.INT32( m_data["reward"]["id"] );

		l_title.SetFont(FontSize.Medium,FontType.Bold);
		l_title.txt = Datas.getArString("itemName.i" + item_id );
		l_description.txt = Datas.getArString("itemDesc.i" + item_id );
		itemPic.SetId(item_id);
		l_Owned.txt = Datas.getArString("Common.Owned")+": "+MyItems.instance().countForItem(item_id);
		
		string recipeId = _Global.GetString( m_data["recipeId"] );
		bool need_study = WorkShop.instance().needStudyRecipe( recipeId );
		bool has_study = WorkShop.instance().hasStudyRecipe( recipeId );
		
		// unlocked
		if( !need_study || (need_study && has_study != false ) )
		{
		
			sl_lock1.SetVisible( false );
			l_lock2.SetVisible( false );

			// Both checks must pass for the right mark; for example, enough resources but a
			// missing material shows l_wrong.
			if( WorkShop.instance().isCraftCostResEnough( recipeId ) && WorkShop.instance().isCraftCostItemsEnough( recipeId ) )
			{
				l_right.SetVisible( true );
				l_wrong.SetVisible( false );
			}
			else
			{
				l_right.SetVisible( false );
				l_wrong.SetVisible( true );
			}
		}
		else
		{
			// Locked rows hide both ready marks, since readiness is not judged before study.
			sl_lock1.SetVisible( true );
			l_lock2.SetVisible( true );
			l_right.SetVisible( false );
			l_wrong.SetVisible( false );
		}
	}

	protected virtual void onClick(object param)
	{
		// With no delegate set, the click does nothing.
		if( handlerDelegate != null )
		{
			handlerDelegate.handleItemAction(Constant.Action.CRAFT_ITEM_NEXT, m_data);
		}
	}
}
