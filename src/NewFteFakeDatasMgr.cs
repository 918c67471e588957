/*
 * Adds tutorial-only fake rewards to the live game collections and later takes them out again.
 * InitDataTransmits registers three callbacks with NewFteMgr under the keys GeneralMenu, GearMenu
 * and ArmMenu. Each callback receives an fteId and a NewFteRewards object and inserts fake
 * knights, gear arms or inventory items tagged with that fteId. TrimFteFakeDatas takes the same
 * fteId, removes the knights and arms carrying it, and subtracts the fake counts from five item
 * categories. The singleton is built lazily and dropped through the restart hook.
 */
using System;
using System.Collections.Generic;
using UnityScript.Lang;

[Serializable]
public class NewFteFakeDatasMgr
{
	[NonSerialized]
	private static NewFteFakeDatasMgr instance;

	private NewFteFakeDatasMgr()
	{
	}

	/// <summary>
	/// Creates and initializes the instance on first use and registers ResetInstance with the
	/// game's restart hook. After a reset, the next call builds a new instance and registers again.
	/// </summary>
	public static NewFteFakeDatasMgr Instance()
	{
        if (null == instance)
        {
            instance = new NewFteFakeDatasMgr();
            instance.Init();
            GameMain.instance().resgisterRestartFunc((Boo.Lang.ICallable)new CompilerGenerated.NoArgHandler(ResetInstance));
        }
        return instance;
    }

	public virtual void Init()
	{
		InitVariables();
	}

	private void Free()
	{
	}

	private void InitVariables()
	{
	}

	public virtual void InitDataTransmits()
	{
		RegisterGeneralMenuTransimits();
		RegisterGearMenuTransimits();
		RegisterArmMenuTransimits();
	}

	private void RegisterGeneralMenuTransimits()
	{
	    NewFteMgr.Instance().RegisterDataTransmit("GeneralMenu", typeof(NewFteConditionMenu), (Boo.Lang.ICallable)new CompilerGenerated.DataTransmit(TransmitGeneralMenuData));
    }

	private void RegisterGearMenuTransimits()
	{
	    NewFteMgr.Instance().RegisterDataTransmit("GearMenu", typeof(NewFteConditionMenu), (Boo.Lang.ICallable)new CompilerGenerated.DataTransmit(TransmitGearMenuData));
    }

	private void RegisterArmMenuTransimits()
	{
	    NewFteMgr.Instance().RegisterDataTransmit("ArmMenu", typeof(NewFteConditionMenu), (Boo.Lang.ICallable)new CompilerGenerated.DataTransmit(TransmitArmMenuData));
    }

	public virtual void TrimFteFakeDatas(int fteId)
	{
		TrimFakeKnights(fteId);
		TrimFakeGears(fteId);
		// Only these five item categories are scanned, so fake items in any other category keep
		// their belongFteId and their counts.
		int[] array = new int[]
		{
			MyItems.Category.General,
			MyItems.Category.Chest,
			MyItems.Category.TreasureChest,
			MyItems.Category.TreasureItem,
			MyItems.Category.EquipStrengthen
		};
		for (int i = 0; i < array.Length; i++)
		{
			TrimFakeItems(fteId, array[i]);
		}
	}

	private void TrimFakeKnights(int fteId)
	{
		UnityScript.Lang.Array knights = General.instance().getGenerals();
		int i = 0;
		// Matches are gathered first and removed in a second loop, so RemoveFteKnight never runs
		// while the first loop is still indexing knights.
		UnityScript.Lang.Array removeItems = new UnityScript.Lang.Array();
		for (i = 0; i < knights.Count; i++)
		{
			HashObject hObj = knights[i] as HashObject;
			if (null == hObj["belongFteId"])
			{
				continue;
			}
			int belongedFteId = _Global.INT32(hObj["belongFteId"]);
			if (belongedFteId == fteId)
			{
				removeItems.Add(hObj);
			}
		}
		for (i = 0; i < removeItems.Count; i++)
		{
			General.instance().RemoveFteKnight((HashObject)removeItems[i]);
		}
		removeItems.Clear();
		GearData.Instance().SetKnightSequence();
	}

	private void TrimFakeItems(int fteId, int itemCategory)
	{
		UnityScript.Lang.Array items = MyItems.instance().GetList(itemCategory);
		int i = 0;
		UnityScript.Lang.Array removeItems = new UnityScript.Lang.Array();
		for (i = 0; i < items.Count; i++)
		{
			InventoryInfo item = items[i] as InventoryInfo;
			// Every matching item has its tag reset to -1, but only items with a positive
			// fteFakeCount lose quantity. Example: quant 5 with fteFakeCount 3 is reduced by 3 and
			// kept at 2; quant 3 with fteFakeCount 3 drops to 0 and is removed from the list after
			// the scan.
			if (null != item && item.belongFteId == fteId)
			{
				item.belongFteId = -1;
				if (item.fteFakeCount > 0)
				{
					MyItems.instance().subtractItem(item.id, item.fteFakeCount);
					item.quant -= item.fteFakeCount;
					if (item.quant <= 0)
					{
						removeItems.Add(item);
					}
				}
			}
		}
		for (i = 0; i < removeItems.Count; i++)
		{
			items.Remove(removeItems[i]);
		}
		removeItems.Clear();
	}

	private void TrimFakeGears(int fteId)
	{
		List<Arm> arms = GearManager.Instance().GearWeaponry.GetArms();
		int i = 0;
		UnityScript.Lang.Array removeArms = new UnityScript.Lang.Array();
		for (i = 0; i < arms.Count; i++)
		{
			Arm armData = arms[i];
			if (!(null == armData) && armData.belongFteId == fteId)
			{
				removeArms.Add(armData);
			}
		}
		for (i = 0; i < removeArms.Count; i++)
		{
			GearManager.Instance().GearWeaponry.RemoveArm(removeArms[i] as Arm);
		}
		removeArms.Clear();
	}

	internal static void ResetInstance()
	{
		instance.Free();
		instance = null;
	}

	/// <summary>
	/// Returns false and inserts nothing when the gear system is closed or locked, or when data is
	/// not a NewFteRewards. Otherwise each knight entry becomes a fake knight stamped with fteId,
	/// which lets TrimFakeKnights find it later.
	/// </summary>
	internal bool TransmitGeneralMenuData(int fteId, object data)
	{
		if (!GearSysController.IsOpenGearSys() || !GearSysController.IsGearSysUnlocked())
		{
			return false;
		}
		NewFteRewards rewards = data as NewFteRewards;
		if (null == rewards)
		{
			return false;
		}
		if (null != rewards.knightDatas)
		{
			for (int i = 0; i < rewards.knightDatas.Count; i++)
			{
				HashObject knight = NewFteRewards.FakeKnight(rewards.knightDatas[i]);
				knight["belongFteId"] = new HashObject(fteId);
				General.instance().InsertFteKnight(knight);
			}
		}
		return true;
	}

	/// <summary>
	/// Adds gearCount separate arms for each gear entry, each tagged with fteId. Example: two
	/// entries with gearCount 3 and 1 add four arms. Knight entries are handled inside the
	/// gearDatas check, so they are inserted only when gearDatas is present.
	/// </summary>
	internal bool TransmitGearMenuData(int fteId, object data)
	{
		NewFteRewards rewards = data as NewFteRewards;
		if (null == rewards)
		{
			return false;
		}
		if (null != rewards.gearDatas)
		{
			for (int i = 0; i < rewards.gearDatas.Count; i++)
			{
				for (int j = 0; j < rewards.gearDatas[i].gearCount; j++)
				{
					Arm arm = NewFteRewards.FakeGearArm(rewards.gearDatas[i]);
					arm.belongFteId = fteId;
					GearManager.Instance().GearWeaponry.AddArm(arm);
				}
			}
			if (null != rewards.knightDatas)
			{
				for (int k = 0; k < rewards.knightDatas.Count; k++)
				{
					HashObject knight = NewFteRewards.FakeKnight(rewards.knightDatas[k]);
					knight["belongFteId"] = new HashObject(fteId);
					General.instance().InsertFteKnight(knight);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Adds fake items through AddFteFakeItem with the fteId, then adds arms per gearCount in the
	/// same way as TransmitGearMenuData. A null list of either kind is skipped, and the method
	/// returns true whenever data is a NewFteRewards.
	/// </summary>
	internal bool TransmitArmMenuData(int fteId, object data)
	{
		NewFteRewards rewards = data as NewFteRewards;
		if (null == rewards)
		{
			return false;
		}
		if (null != rewards.itemDatas)
		{
			for (int i = 0; i < rewards.itemDatas.Count; i++)
			{
				MyItems.instance().AddFteFakeItem(rewards.itemDatas[i].itemId, rewards.itemDatas[i].itemCount, fteId);
			}
		}
		if (null != rewards.gearDatas)
		{
			for (int i = 0; i < rewards.gearDatas.Count; i++)
			{
				for (int j = 0; j < rewards.gearDatas[i].gearCount; j++)
				{
					Arm arm = NewFteRewards.FakeGearArm(rewards.gearDatas[i]);
					arm.belongFteId = fteId;
					GearManager.Instance().GearWeaponry.AddArm(arm);
				}
			}
		}
		return true;
	}
}
