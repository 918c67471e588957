/*
 * One resource row: a slider of fixed amount steps, a resource icon and a number field. Moving the
 * slider writes the step's amount into the field and forwards the step index to
 * ResourceBarChangingFunc. GetValue reads whatever the field holds, whether typed or set.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ResRequestItem : UIObject
{
	/// <summary>
	/// Amount for each slider step; step 3 gives 2000000.
	/// </summary>
	private static int[] values = new int[5] { 0, 500000, 1000000, 2000000, 3000000 };

	public int Type;

	public ResourceBar resourceBar;

	public global::Label lblIcon;

	public global::Label lblK;

	public InputText txt;

	public ComposedUIObj com;

	public ICallable ResourceBarChangingFunc;

	public virtual long GetValue()
	{
		return _Global.INT64(txt.txt);
	}

	public virtual void Init(int type)
	{
		Type = type;
		com.rect = rect;
		resourceBar.Init(4L);
		resourceBar.sliderStyle.normal.background = TextureMgr.instance().LoadTexture("ScaleBarIndex_Resource", TextureType.DECORATION);
		lblK.txt = string.Empty;
		lblK.mystyle.normal.textColor = _Global.RGB(101, 76, 44);
		txt.type = TouchScreenKeyboardType.NumbersAndPunctuation;
		txt.filterInputFunc = InputText.FilterInputForNumber;
		// Input is capped at nine characters, so at most 999999999 in digits.
		txt.maxChar = 9;
		txt.Init();
		lblIcon.mystyle.normal.background = Resource.getResourceTexure(Type);
		resourceBar.valueChangingFunc = new CompilerGenerated.IntHandler(resBarChanging);
	}

	public virtual void InitValue(int val)
	{
		resourceBar.SetCurValue(val);
		// Slider and text are set together so the field matches the step; val must be 0 to 4.
		txt.txt = RuntimeServices.op_Addition(values[val], string.Empty);
	}

	public override void Update()
	{
	}

	private void resBarChanging(int val)
	{
		txt.txt = RuntimeServices.op_Addition(values[val], string.Empty);
		if (!RuntimeServices.EqualityOperator(ResourceBarChangingFunc, null))
		{
			ResourceBarChangingFunc.Call(new object[] { val });
		}
	}

	public override int Draw()
	{
		com.Draw();
		return 0;
	}
}
