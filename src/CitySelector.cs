/*
 * Radio-style picker over the player's cities, using up to four item slots. Selection lives in
 * each CityInfo's Selected flag. Picking an item first clears the flag on all cities, then the
 * item sets its own, and each item redraws its toggle from the flag. SetData selects the first
 * city and binds cities to slots in order.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CitySelector : UIObject
{
	public CitySelectorItem city0;

	public CitySelectorItem city1;

	public CitySelectorItem city2;

	public CitySelectorItem city3;

	private CitySelectorItem[] citiesUI;

	public CitySelector()
	{
		citiesUI = new CitySelectorItem[4]
		{
			city0,
			city1,
			city2,
			city3
		};
	}

	public override void Init()
	{
		citiesUI = new CitySelectorItem[4]
		{
			city0,
			city1,
			city2,
			city3
		};
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(citiesUI); i++)
		{
			citiesUI[i].On_SelectedIndexChanged = new CallableDelegate(selectedIndexChanged);
			citiesUI[i].Init();
		}
	}

	public virtual void selectedIndexChanged(ToggleButton tb, bool val)
	{
		// Called by an item before it marks its own city, so this clears every city, the new one
		// included, and only the new one ends up selected.
		UnityScript.Lang.Array array = MyCitiesController.MyCities();
		for (int i = 0; i < array.length; i++)
		{
			(array[i] as CityInfo).Selected = false;
		}
	}

	public virtual CityInfo SelectedCity()
	{
		CityInfo result = null;
		UnityScript.Lang.Array array = MyCitiesController.MyCities();
		// Returns the city of the first slot whose toggle is on, or null; with two cities only
		// slots 0 and 1 are checked.
		for (int i = 0; i < array.length && i < UnityScript.Lang.Extensions.get_length(citiesUI); i++)
		{
			if (citiesUI[i].Selected)
			{
				result = citiesUI[i].City;
				break;
			}
		}
		return result;
	}

	public virtual void SetData()
	{
		UnityScript.Lang.Array array = MyCitiesController.MyCities();
		if (array.length > 0)
		{
			(array[0] as CityInfo).Selected = true;
		}
		for (int i = 0; i < array.length && i < UnityScript.Lang.Extensions.get_length(citiesUI); i++)
		{
			citiesUI[i].SetData((CityInfo)array[i]);
		}
	}

	public override void Update()
	{
	}

	public override int Draw()
	{
		UnityScript.Lang.Array array = MyCitiesController.MyCities();
		for (int i = 0; i < array.length && i < UnityScript.Lang.Extensions.get_length(citiesUI); i++)
		{
			citiesUI[i].Draw();
		}
		return 0;
	}
}
