using System;
using UnityEngine;
using Boo.Lang;

/// <summary>
/// A stone (a treasure item mounted on arm skills): a row of the stone list (Scroll, row data an
/// InventoryInfo; an id of Constant.Gear.InValidStoneID is an empty row), the stone in a skill
/// slot (Mount, tagItem.mountPanel is the slot) or the copy that follows the finger (Move). It
/// takes gestures itself like GearScrollViewItem.
/// </summary>
[Serializable]
public class StoneItem : ListItem, ITouchable
{
	public enum ItemType
	{
		Scroll,
		Mount,
		Move
	}

	[Serializable]
	public class Tag
	{
		public ItemType type;
		public ItemType sourceType;
		[NonSerialized]
		public StonePanel mountPanel;
	}

	public Tag tagItem = new Tag();
	public Label lblIcon;
	public int Id = Constant.Gear.InValidStoneID;
	public int Count;

	private ICallable activated;

	public override void Init()
	{
		lblIcon.Init();
		GestureManager.Instance().RegistTouchable(this);
	}

	public override void SetRowData(object data)
	{
		InventoryInfo info = data as InventoryInfo;
		SetStone(info == null ? Constant.Gear.InValidStoneID : info.id, info == null ? 0 : info.quant);
	}

	public virtual void SetStone(int id, int count)
	{
		Id = id;
		Count = count;
		lblIcon.useTile = id != Constant.Gear.InValidStoneID;
		if (lblIcon.useTile)
			lblIcon.tile = TextureMgr.instance().ItemSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(id));
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		prot_calcScreenRect();
		GearItems parts = GearItems.Instance();
		GUI.BeginGroup(rect);
		Rect local = new Rect(0, 0, rect.width, rect.height);
		if (parts.backgroundButton != null && tagItem.type == ItemType.Scroll)
		{
			parts.backgroundButton.rect = local;
			parts.backgroundButton.Draw();
		}
		if (Id != Constant.Gear.InValidStoneID)
		{
			lblIcon.rect = local;
			lblIcon.Draw();
			if (parts.number != null && tagItem.type == ItemType.Scroll)
			{
				parts.number.txt = "x" + Count;
				parts.number.rect = new Rect(0, rect.height - 24, rect.width - 6, 24);
				parts.number.Draw();
			}
		}
		GUI.EndGroup();
		if (activated != null)
			activated.Call(new object[] { this });
		return -1;
	}

	public override void OnClear()
	{
		base.OnClear();
		GestureManager.Instance().RemoveTouchable(this);
	}

	public override void OnPopOver()
	{
		TryDestroy(this);
	}

	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual bool IsVisible()
	{
		return visible;
	}

	public virtual Rect GetAbsoluteRect()
	{
		return ScreenRect;
	}

	public virtual int GetZOrder()
	{
		return 2;
	}

	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		this.activated = activated;
	}
}
