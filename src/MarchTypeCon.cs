using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The first page of the march screen: the target's coordinates (p_it_x, p_it_y) and the march
/// type. The types are rows of t_scroll (Hashtables {type, name, selected}); a tap on a row sends
/// "TYPE_SELECT" with its Hashtable to the list's itemDelegate (MarchMenu), which marks it selected.
/// </summary>
[Serializable]
public class MarchTypeCon : UIObject
{
	public Label l_target;
	public InputText p_it_x;
	public InputText p_it_y;
	public ScrollList t_scroll;
	// Row template of the type list.
	public ListItem typeItem;

	private Array types;

	public override void Init()
	{
		l_target.Init();
		l_target.txt = Datas.getArString("Common.Coordinates");
		p_it_x.Init();
		p_it_y.Init();
		p_it_x.type = p_it_y.type = TouchScreenKeyboardType.NumberPad;
		p_it_x.filterInputFunc = p_it_y.filterInputFunc = InputText.FilterInputForNumber;
		t_scroll.Init(typeItem);
		types = new Array();
		int[] marchTypes = { Constant.MarchType.ATTACK, Constant.MarchType.REINFORCE, Constant.MarchType.TRANSPORT, Constant.MarchType.REASSIGN };
		string[] names = { "Common.Attack", "Common.Reinforce", "Common.Transport", "Common.Reassign" };
		for (int i = 0; i < marchTypes.Length; i++)
		{
			Hashtable vo = new Hashtable();
			vo["type"] = marchTypes[i];
			vo["name"] = names[i];
			vo["selected"] = false;
			types.Push(vo);
		}
	}

	/// <summary>
	/// Fills the page from the march screen's parameter: x and y of the target and, when given,
	/// the march type (selected through the itemDelegate).
	/// </summary>
	public virtual void show(Hashtable vo)
	{
		p_it_x.txt = vo != null && vo["x"] != null ? _Global.GetString(vo["x"]) : string.Empty;
		p_it_y.txt = vo != null && vo["y"] != null ? _Global.GetString(vo["y"]) : string.Empty;
		foreach (Hashtable type in types)
			type["selected"] = false;
		t_scroll.SetData(types);
		for (int i = 0; i < types.length; i++)
		{
			ListItem row = t_scroll.GetItem(i);
			Hashtable data = types[i] as Hashtable;
			row.title.txt = Datas.getArString(data["name"] as string);
			row.btnSelect.OnClick = new Action<object>(delegate(object p)
			{
				if (row.handlerDelegate != null)
					row.handlerDelegate.handleItemAction("TYPE_SELECT", data);
			});
		}
		t_scroll.ResetPos();
		if (vo != null && vo["type"] != null && t_scroll.itemDelegate != null)
			foreach (Hashtable type in types)
				if (_Global.INT32(type["type"]) == _Global.INT32(vo["type"]))
					t_scroll.itemDelegate.handleItemAction("TYPE_SELECT", type);
	}

	/// <summary>
	/// The first type (attack), marked selected.
	/// </summary>
	public virtual object getDefaultTypeData()
	{
		Hashtable first = types[0] as Hashtable;
		first["selected"] = true;
		return first;
	}

	public virtual void setXY(string x, string y)
	{
		p_it_x.txt = x;
		p_it_y.txt = y;
	}

	public override void Update()
	{
		t_scroll.Update();
		for (int i = 0; i < types.length && i < t_scroll.items.length; i++)
			t_scroll.GetItem(i).btnSelect.txt = IsSelected(types[i] as Hashtable) ? Datas.getArString("Common.Selected") : Datas.getArString("Common.Select");
	}

	private bool IsSelected(Hashtable type)
	{
		return type["selected"] is bool && (bool)type["selected"];
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		GUI.BeginGroup(rect);
		l_target.Draw();
		p_it_x.Draw();
		p_it_y.Draw();
		t_scroll.Draw();
		GUI.EndGroup();
		return -1;
	}

	public virtual void Clear()
	{
		t_scroll.Clear();
	}
}
