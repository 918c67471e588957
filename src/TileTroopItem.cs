/*
 * Renders one row of a tile's troop list, showing a general with portrait, a player and an origin.
 * SetRowData stores the row object and sets up labels, icon and buttons. The full-row button and
 * the select button both call onSelected, which passes the stored row object to the list's handler
 * delegate. Both buttons are enabled and shown only when the troop's canRecall flag is set.
 */
using UnityEngine;

[System.Serializable]
public class TileTroopItem : ListItem
{
	public Label l_Line;
	public Label generalLabel;
	public Label allianceLabel;
	public Label fromLabel;
	public Button btnDefault;
	
	private object data;
	
	public override void SetRowData( object data )
	{
		this.data = data;
		btnDefault.OnClick = new System.Action<object>(onSelected);
		btnDefault.clickParam = "view";
		// The rect is relative to the row, because Draw wraps everything in GUI.BeginGroup(rect);
		// it is inset 30 from the left, 20 from the top and shrunk by 45 and 30.
		btnDefault.rect = new Rect(30, 20, rect.width-45, rect.height-30);
		l_Line.setBackground("between line_list_small", TextureType.DECORATION);
		
		Attack.TileTroopInfo info = data as Attack.TileTroopInfo;
		int seq = _Global.INT32(info.fromCitySequence);
		// A parsed sequence outside 1..MaxReleasedCityCnt, for example 0, falls back to 1 before
		// it picks the general's name and texture.
		if(seq<1 || seq>CityQueue.instance().MaxReleasedCityCnt) seq=1;
		generalLabel.txt = Datas.getArString("Common.General") + ": " + General.getKnightShowName(info.general, seq);
		allianceLabel.txt = Datas.getArString("Common.Player") + ": " + info.alliance;
		fromLabel.txt = Datas.getArString("Common.From") + ": " + info.from;
		
		icon.useTile = true;
		icon.tile = TextureMgr.instance().GeneralSpt().GetTile(General.getGeneralTextureName(info.general, seq));
		
		if(info.canRecall)
		{
			btnSelect.SetDisabled( false );
			btnSelect.SetVisible( true );
			
			btnDefault.SetDisabled(false);
			btnDefault.SetVisible(true);
		}
		else
		{
			btnSelect.SetDisabled( true );
			btnSelect.SetVisible( false );
			
			btnDefault.SetDisabled(true);
			btnDefault.SetVisible(false);
		}
		btnSelect.OnClick = new System.Action<object>(onSelected);
	}
	
	protected virtual void onSelected( object cp )
	{
		// The action string is empty and the clickParam "view" is not forwarded, so the receiver
		// sees only the row object.
		if ( handlerDelegate != null ) handlerDelegate.handleItemAction( string.Empty, data );
	}
	
	public override int Draw()
	{
		GUI.BeginGroup( rect );
		
		Color c = GUI.color;
		// The row button is drawn with a 40% black tint, and the previous color is restored so the
		// other widgets are unaffected.
		GUI.color = new Color(0,0,0,0.4f);
		btnDefault.Draw();
		GUI.color = c;
		
		l_Line.Draw();
		icon.Draw();
		generalLabel.Draw();
		allianceLabel.Draw();
		fromLabel.Draw();
		btnSelect.Draw();
		
		GUI.EndGroup();
		return 0;
	}
}
