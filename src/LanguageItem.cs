using System;
using UnityEngine;

/// <summary>
/// A row of the language picker: the language's name and a radio button; checking it reports the
/// row's ChooseLanguage.Lang with PROVINCE_SELECT (the picker's action for a pick).
/// </summary>
[Serializable]
public class LanguageItem : ListItem
{
	public ToggleButton radioBtn;

	private ChooseLanguage.Lang m_data;

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		title.Draw();
		if (m_data != null)
			radioBtn.selected = m_data.selected;
		radioBtn.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override void SetRowData(object data)
	{
		m_data = data as ChooseLanguage.Lang;
		title.txt = m_data.name;
		radioBtn.valueChangedFunc = valueChangedFunc;
	}

	private void valueChangedFunc(bool b)
	{
		if (b && handlerDelegate != null)
			handlerDelegate.handleItemAction(Constant.Action.PROVINCE_SELECT, m_data);
	}
}
