/*
 * One product row in the store list. Init styles the clickable background and default icons, and
 * SetRowData fills the icon, price, description and sale badge from a payment element. SetSelected
 * switches the highlight and notifies handlerDelegate. The owner reads the chosen element back
 * with getData, and SetScrollPos turns off tile drawing by graphics for rows not fully inside the
 * visible area.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PaymentNewItem : UIObject
{
	public Label l_img;
	
	public Label l_gem;
	
	public ToggleButton toggle_button;
	
	public Label l_poptxt;
	
	public Label l_price;
	
	public Label l_des;
	
	public Label l_bg;
	
	public Label l_pop;
	
	public SimpleButton btnDefault;
	
	public IEventHandler handlerDelegate;
	
	protected bool _selected;
	
	protected Payment.PaymentElement _data;
	
	public override void Init()
	{
		if (null == btnDefault.mystyle)
		{
			btnDefault.mystyle = new GUIStyle();
		}
		// The pressed state uses square_black2 and the normal state square_black_4. A 16-pixel
		// border on each side keeps the texture's corners unstretched when the button is resized.
		btnDefault.mystyle.active.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
		btnDefault.mystyle.border.left = 16;
		btnDefault.mystyle.border.right = 16;
		btnDefault.mystyle.border.top = 16;
		btnDefault.mystyle.border.bottom = 16;
		btnDefault.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black_4", TextureType.DECORATION);
		// The background button covers l_bg, so a click anywhere on the row selects it.
		btnDefault.rect = l_bg.rect;
		btnDefault.OnClick = selectClick;
		_selected = false;
		toggle_button.selected = false;
		l_img.useTile = true;
		l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile(null);
		l_pop.useTile = true;
		l_pop.tile = TextureMgr.instance().ElseIconSpt().GetTile(null);
		l_gem.useTile = true;
		l_gem.tile = TextureMgr.instance().ElseIconSpt().GetTile("gems");
		l_gem.SetRectWHFromTile();
	}
	
	protected virtual void selectClick(object clickParam)
	{
		// A click on an already selected row does nothing. Rows are deselected only by the owner
		// calling SetSelected(false).
		if (!_selected)
		{
			SetSelected(true);
		}
	}
	
	public virtual void SetSelected(bool b)
	{
		_selected = b;
		toggle_button.selected = b;
		if (b)
		{
			btnDefault.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
			l_price.SetNormalTxtColor(FontColor.NORMAL_LANDING);
			l_des.SetNormalTxtColor(FontColor.NORMAL_LANDING);
		}
		else
		{
			l_price.SetNormalTxtColor(FontColor.NORMAL);
			l_des.SetNormalTxtColor(FontColor.NORMAL);
			btnDefault.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black_4", TextureType.DECORATION);
		}
		// Only selection is reported. SetSelected(false) from the owner does not call back into
		// it.
		if (b && null != handlerDelegate)
		{
			handlerDelegate.handleItemAction(Constant.Action.PAYMENT_ITEM_SELECT, this);
		}
	}
	
	public virtual void SetRowData(Payment.PaymentElement data)
	{
		_data = data;
		l_img.tile.name = data.icon;
		l_img.SetRectWHFromTile();
		// Centers the icon vertically: a row height of 100 and icon height of 60 give y 20. The
		// gem tile then sits to the right of the icon, aligned with its bottom edge.
		l_img.rect.y = (rect.height - l_img.rect.height) / 2;
		l_gem.rect.x = l_img.rect.x + l_img.rect.width;
		l_gem.rect.y = l_img.rect.y + l_img.rect.height - l_gem.rect.height;
		l_des.txt = data.bonusDescription;
		l_price.txt = data.price;
		l_pop.SetVisible(true);
		l_poptxt.SetVisible(true);
		// Popular, valuable and limited sale types show a badge, with limited reusing the
		// best-value image under its own text. Any other type hides both badge and text.
		// Visibility is set to true first because a reused row may have been hidden earlier.
		int saleType = data.saleType;
		if (saleType == Payment.ST_POPULAR)
		{
			l_pop.tile.name = "Most-Popular_old";
			l_poptxt.txt = Datas.getArString("paymentLabel.Most_Popular");
			layoutPop();
		}
		else if (saleType == Payment.ST_VALUABLE)
		{
			l_pop.tile.name = "Best-Value_old";
			l_poptxt.txt = Datas.getArString("paymentLabel.Best_Value");
			layoutPop();
		}
		else if (saleType == Payment.ST_LIMIT)
		{
			l_pop.tile.name = "Best-Value_old";
			l_poptxt.txt = Datas.getArString("paymentLabel.Limited_Offer");
			layoutPop();
		}
		else
		{
			l_pop.SetVisible(false);
			l_poptxt.SetVisible(false);
		}
	}
	
	protected virtual void layoutPop()
	{
		l_pop.SetRectWHFromTile();
		// Right-aligns the badge within the row.
		l_pop.rect.x = rect.width - l_pop.rect.width;
	}
	
	public virtual Payment.PaymentElement getData()
	{
		return _data;
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		btnDefault.Draw();
		toggle_button.Draw();
		l_img.Draw();
		l_gem.Draw();
		l_price.Draw();
		l_des.Draw();
		l_pop.Draw();
		l_poptxt.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public virtual void DrawDefaultBtn()
	{
	}
	
	public virtual void SetScrollPos(int pos, int listHeight)
	{
		// Tiles draw by graphics only when the row lies fully within pos to pos plus listHeight.
		// With pos 50 and listHeight 400, a row at y 30 starts above the view and gets
		// drawTileByGraphics turned off.
		if (rect.y - (float)pos < 0 || rect.y + rect.height - (float)pos > listHeight)
		{
			l_pop.drawTileByGraphics = false;
			l_img.drawTileByGraphics = false;
			l_gem.drawTileByGraphics = false;
		}
		else
		{
			l_pop.drawTileByGraphics = true;
			l_img.drawTileByGraphics = true;
			l_gem.drawTileByGraphics = true;
		}
	}
}
