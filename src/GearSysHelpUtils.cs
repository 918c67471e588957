using UnityEngine;

/// <summary>
/// Helpers of the gear screens: icons of arms, items and properties on labels, the empty-slot
/// pictures, the strengthen hammers and the gem rates of buying what a strengthen needs.
/// </summary>
public class GearSysHelpUtils
{
	// By slot (ArmType - 1): the outline shown in an empty slot (gear atlas) and its prompt.
	public static string[] NullEquipImageNames = { "Null_Sword", "Null_Shield", "Null_Helmet", "Null_Armer", "Null_Pants" };
	public static string[] NullEquipPrompts = { "Gear.NullSwordPrompt", "Gear.NullShieldPrompt", "Gear.NullHelmetPrompt", "Gear.NullArmerPrompt", "Gear.NullPantsPrompt" };
	// Gem price factors for buying a hammer and the strengthen material.
	public static float UseToolsRate = 1f;
	public static float UseItemRate = 1f;

	/// <summary>
	/// The choices of a strengthen: -1 (no hammer), then the hammers (the items of category
	/// EquipStrengthen), in id order.
	/// </summary>
	public static int[] StrengthenItemIds
	{
		get
		{
			System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
			HashObject items = Datas.instance().itemlist();
			foreach (object key in _Global.GetObjectKeys(items))
				if (_Global.INT32(items[key]["category"]) == MyItems.Category.EquipStrengthen)
					ids.Add(_Global.INT32((key as string).TrimStart('i')));
			ids.Sort();
			ids.Insert(0, -1);
			return ids.ToArray();
		}
	}

	public static void ChangeLabelToTile(Label label, string tileName)
	{
		label.useTile = true;
		label.tile = TextureMgr.instance().GetGearIcon(tileName);
	}

	public static void SetLabelTexture(Label label, Texture2D texture)
	{
		label.useTile = false;
		label.mystyle.normal.background = texture;
	}

	public static void SetLabelTexture(Label label, string name, string textureType)
	{
		SetLabelTexture(label, TextureMgr.instance().LoadTexture(name, textureType));
	}

	/// <summary>
	/// The picture of an arm: data is an Arm, an arm id (GDSID) or null for none.
	/// </summary>
	public static void SetEquipItemIcon(Label label, object data)
	{
		Arm arm = data as Arm;
		int gdsId = arm != null ? arm.GDSID : (data == null ? 0 : _Global.INT32(data));
		string pic = gdsId > 0 ? _Global.GetString(GearGDS.instance().GetPic(gdsId)) : null;
		SetLabelTexture(label, pic == null ? null : TextureMgr.instance().LoadTexture(pic, TextureType.GEAR));
	}

	public static void SetMyItemIcon(Label label, int itemId)
	{
		label.useTile = true;
		label.tile = TextureMgr.instance().ItemSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(itemId));
	}

	/// <summary>
	/// A property of an arm: its icon (ItemPropertyKind) and value.
	/// </summary>
	public static void SetItemProp(Label label, int kind, double value)
	{
		label.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(kind);
		label.txt = kind == ItemPropertyKind.Null ? string.Empty : GearManager.Instance().GetShowData(value).ToString();
	}

	/// <summary>
	/// A property of a knight: its icon (GearDef.InformationPropertyType) and value.
	/// </summary>
	public static void SetKnightProp(Label label, int kind, double value)
	{
		SetItemProp(label, kind, value);
	}

	/// <summary>
	/// A message with an OK button (and a cancel button when cancelAble).
	/// </summary>
	public static void PopupDefaultDialog(string title, string content, bool cancelAble)
	{
		ConfirmDialog dialog = MenuMgr.getInstance().getConfirmDialog();
		dialog.setDefaultButtonText();
		dialog.SetCancelAble(cancelAble);
		MenuMgr.getInstance().PushConfirmDialog(content, title, null, null, true);
	}
}
