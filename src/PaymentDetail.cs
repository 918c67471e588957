/*
 * Panel for a chest's contents. Draw renders the background, back button, icon, name, description
 * and a scroll list inside this object's rect, and InitSubItem fills the list from the chest
 * table.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PaymentDetail : UIObject
{
	public ScrollList itemList;
	
	public DetailListItem subItem;
	
	public SimpleLabel chestBg;
	
	public SimpleButton backBtn;
	
	public SimpleLabel chestIcon;
	
	public SimpleLabel chestName;
	
	public SimpleLabel chestDesc;
	
	private int chestId;
	
	public override void Init()
	{
		base.Init();
		backBtn.OnClick = delegate (object param) {
			
		};
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		chestBg.Draw();
		backBtn.Draw();
		chestIcon.Draw();
		chestName.Draw();
		chestDesc.Draw();
		itemList.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void Update()
	{
		itemList.Update();
	}
	
	/// <summary>
	/// Looks up the chest under "i" plus chestId. Each key becomes an item id and its value the
	/// quantity, so {"5": 3} gives id 5 with quant 3. Positions are reset after the data is set.
	/// </summary>
	private void InitSubItem()
	{
		UnityScript.Lang.Array temp = new UnityScript.Lang.Array();
		HashObject chestData = Datas.instance().chestlist()["i" + chestId];
		InventoryInfo item = null;
		UnityScript.Lang.Array keysSorted = _Global.GetObjectKeys(chestData);
		for (int i = 0; i < keysSorted.length; i++)
		{
			item = new InventoryInfo();
			item.id = _Global.INT32(keysSorted[i]);
			string key = keysSorted[i] as string;
			if (null == key)
			{
				key = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(keysSorted[i], typeof(string));
			}
			item.quant = _Global.INT32(chestData[key]);
			temp.Push(item);
		}
		itemList.SetData(temp);
		itemList.ResetPos();
	}
}
