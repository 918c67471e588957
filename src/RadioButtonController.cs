using System;

/// <summary>
/// Keeps one RadioButton of a group chosen: the one a press checked last.
/// </summary>
[Serializable]
public class RadioButtonController
{
	public RadioButton choosedBtn;

	public virtual void ChooseButton(RadioButton btn)
	{
		choosedBtn = btn;
	}
}
