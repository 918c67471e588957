/*
 * A pending-request row with a checkbox; clicking anywhere on the row toggles it. The choice is
 * stored on the row's AllianceMemberVO, which Info2_Pending reads to count and collect selected
 * IDs, so it stays correct when rows are redrawn with new data.
 */
using UnityEngine;

[System.Serializable]
public class PendingItem : ListItem
{
	public Label line_bg;
	public ToggleButton checkBox;
	
	public Label l_name;
	public Label l_cn;
	public Label l_might;
	
	protected AllianceMemberVO amvo;
	public SimpleButton area_Btn;
	public PendingItem()
	{
	}

	public override void Init ()
	{
		checkBox.valueChangedFunc = selectChange;
		area_Btn.rect.width = rect.width;
		area_Btn.rect.height = rect.height;
		area_Btn.OnClick = buttonHandler;
	}

	public override void SetRowData(object data)
	{
		// amvo is set before Init and the labels so the checkbox state below comes from this
		// member.
		amvo = data as AllianceMemberVO;
		Init();
		l_name.txt = amvo.name;
		l_cn.txt = "" + amvo.cities;
		l_might.txt = "" + amvo.might;
		checkBox.selected = amvo.selected;
	}
	
	protected virtual void selectChange(bool b)
	{
		if(amvo != null)
			amvo.selected = b;
		if(handlerDelegate != null)
			handlerDelegate.handleItemAction("PENDING", amvo);
	}
	
	protected virtual void buttonHandler(object clickParam)
	{
		// Flips the checkbox, then runs the same path as a direct checkbox change so the member
		// and the counter stay in sync.
		checkBox.selected = !checkBox.selected;
		selectChange(checkBox.selected);
	}
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		area_Btn.Draw();
		line_bg.Draw();
		checkBox.Draw();
		l_name.Draw();
		l_cn.Draw();
		l_might.Draw();
		GUI.EndGroup();
		return 0;
	}
}
