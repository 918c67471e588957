/*
 * One city slot: a name label and a toggle drawn together, which reports a switch-on to its owner
 * and marks its CityInfo selected.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CitySelectorItem : UIObject
{
	public global::Label lblCityName;

	public ToggleButton rb;

	public ComposedUIObj com;

	public ICallable On_SelectedIndexChanged;

	private CityInfo cityInfo;

	public virtual bool Selected => rb.selected;

	public virtual CityInfo City => cityInfo;

	public override void Init()
	{
		com.rect = rect;
		com.component = new SimpleUIObj[2]
		{
			lblCityName,
			rb
		};
		rb.valueChangedFunc2 = selectedIndexChanged;
	}

	public virtual void SetData(CityInfo city)
	{
		int cityOrderWithCityId = GameMain.instance().getCityOrderWithCityId(city.Id);
		// The label joins the looked-up city text, the city's order number and its X,Y coordinates
		// in parentheses.
		lblCityName.txt = $"{Datas.getArString("Common.City")} {cityOrderWithCityId} ({city.X},{city.Y})";
		cityInfo = city;
	}

	public virtual void selectedIndexChanged(ToggleButton tb, bool val)
	{
		bool flag = true;
		// Switching off is ignored. The owner callback runs before this city's flag is set, and
		// the owner relies on that order when it clears all flags.
		if (val == flag)
		{
			if (!RuntimeServices.EqualityOperator(On_SelectedIndexChanged, null))
			{
				On_SelectedIndexChanged.Call(new object[] { tb, val });
			}
			if (!RuntimeServices.EqualityOperator(cityInfo, null))
			{
				cityInfo.Selected = true;
			}
		}
	}

	public override void Update()
	{
	}

	public override int Draw()
	{
		if ((UnityEngine.Object)(object)rb != (UnityEngine.Object)null && !RuntimeServices.EqualityOperator(cityInfo, null))
		{
			// The toggle is reset from the shared flag each frame, so clearing flags elsewhere
			// turns the other toggles off.
			rb.selected = cityInfo.Selected;
		}
		com.Draw();
		return 0;
	}
}
