using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// A row of the private chat's conversation list: who, the last message, when, a mark while it has
/// unread messages, and a check box shown in edit mode. A click on the row opens the conversation.
/// </summary>
[Serializable]
public class ConversationItem : ListItem
{
	public Label time;
	public Label newMark;
	public CheckBox selectBox;
	public Button btnDefault;

	private SingleConvData data;
	private ICallable gotoDetail;

	public SingleConvData Data
	{
		get { return data; }
		set
		{
			data = value;
			UpdateData();
		}
	}

	public override void Init()
	{
		btnDefault.rect = new Rect(0, 0, rect.width, rect.height);
		btnDefault.OnClick = new Action(OnClick);
		selectBox.SetVisible(false);
	}

	public override void SetRowData(object rowData)
	{
		Data = rowData as SingleConvData;
	}

	public override void UpdateData()
	{
		if (data == null)
			return;
		title.txt = data.targetName;
		ChatItemData last = data.GetChatData(data.Count - 1);
		description.txt = last == null ? string.Empty : last.msgContent;
		time.txt = data.newestDateTime;
		newMark.SetVisible(data.HasUnreadMsg());
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		btnDefault.Draw();
		selectBox.Draw();
		title.Draw();
		description.Draw();
		time.Draw();
		newMark.Draw();
		GUI.EndGroup();
		return -1;
	}

	// Called with this row when it is clicked outside edit mode.
	public void SetGotoDetailDelegate(ICallable callback)
	{
		gotoDetail = callback;
	}

	private void OnClick()
	{
		if (selectBox.isVisible())
			selectBox.IsSelect = !selectBox.IsSelect;
		else if (gotoDetail != null)
			gotoDetail.Call(new object[] { this });
	}

	public void ShowSelect(bool show)
	{
		selectBox.SetVisible(show);
	}

	public void SetSelect(bool select)
	{
		selectBox.IsSelect = select;
	}

	public bool IsSelected()
	{
		return selectBox.isVisible() && selectBox.IsSelect;
	}

	public override void OnClear()
	{
		data = null;
		gotoDetail = null;
	}
}
