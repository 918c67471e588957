using System;
using System.Collections.Generic;
using JasonReflection;

/// <summary>
/// The typed table of the gearLevelUp game data (GearLevelUpGDS): for each arm id, one entry per
/// strengthen level ("l<level>") with the material it needs, the might it gives and, per hammer
/// slot (IdItemType), the hammer item and its success rate.
/// </summary>
[Serializable]
public class GearLevelUpData
{
	// Hammer slots of a level entry; slots 1 and 2 lie between these two.
	public enum IdItemType
	{
		HAMMER_NONE = 0,
		HAMMER_SUPER = 3
	}

	[Serializable]
	public class GearItemLevelupData
	{
		[JasonData("id")]
		public int id;
		// Success rate in ten-thousandths.
		[JasonData("showRate")]
		public int showRate;
	}

	[Serializable]
	public class GearArmLevelData
	{
		// The material one try needs (-1: none) and how many.
		[JasonData("baseItem")]
		public int baseItem = -1;
		[JasonData("baseNum")]
		public int baseNum;
		[JasonData("mightSucc")]
		public int mightSucc;
		[JasonData("mightFail")]
		public int mightFail;
		[JasonData("items", MapKey = typeof(int), MapValue = typeof(GearItemLevelupData))]
		public Dictionary<int, GearItemLevelupData> items = new Dictionary<int, GearItemLevelupData>();

		public virtual GearItemLevelupData GetItem(int slot)
		{
			GearItemLevelupData item;
			items.TryGetValue(slot, out item);
			return item;
		}
	}

	[Serializable]
	public class GearLevelUpItem
	{
		public Dictionary<int, GearArmLevelData> levels = new Dictionary<int, GearArmLevelData>();

		public virtual int MaxLevels
		{
			get { return levels.Count; }
		}
	}

	[Serializable]
	public class GearLevelUps
	{
		private Dictionary<int, GearLevelUpItem> arms = new Dictionary<int, GearLevelUpItem>();

		public GearLevelUps()
		{
		}

		public GearLevelUps(HashObject data)
		{
			foreach (object armKey in _Global.GetObjectKeys(data))
			{
				GearLevelUpItem item = new GearLevelUpItem();
				HashObject armData = data[armKey];
				foreach (object levelKey in _Global.GetObjectKeys(armData))
				{
					GearArmLevelData level = new GearArmLevelData();
					JasonConvertHelper.ParseToObjectOnce(level, armData[levelKey]);
					item.levels[_Global.INT32((levelKey as string).TrimStart('l'))] = level;
				}
				arms[_Global.INT32(armKey)] = item;
			}
		}

		public virtual GearLevelUpItem Find(int armId)
		{
			GearLevelUpItem item;
			arms.TryGetValue(armId, out item);
			return item;
		}

		public virtual GearArmLevelData FindArmLevelData(int armId, int level)
		{
			GearLevelUpItem item = Find(armId);
			GearArmLevelData data = null;
			if (item != null)
				item.levels.TryGetValue(level, out data);
			return data;
		}
	}
}
