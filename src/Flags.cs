using System.Collections;

/// <summary>
/// Load state of the start and of a data reload: GM_ flags say a table (strings, data, each GDS
/// table, the chest config) is loaded for the game; D_ flags say a reload of it finished. The
/// restart bits mark reloaded tables whose change needs a restart of the game.
/// </summary>
public class Flags
{
	private static Flags singleton;

	public const int Data_RestartGame_Offset = 0;
	public const int String_RestartGame_Offset = 1;
	public const int GDS_Building_RestartGame_Offset = 2;
	public const int GDS_Troop_RestartGame_Offset = 3;
	public const int GDS_Gear_RestartGame_Offset = 4;
	public const int GDS_GearSkill_RestartGame_Offset = 5;
	public const int GDS_GearLevelUp_RestartGame_Offset = 6;
	public const int GDS_GearSysUnlock_RestartGame_Offset = 7;
	public const int GDS_GearItemChestList_RestartGame_Offset = 8;

	public bool GM_DATA_LOADED;
	public bool GM_STR_LOADED;
	public bool GM_GDS_BUILDING_LOADED;
	public bool GM_GDS_TROOP_LOADED;
	public bool GM_GDS_GEAR_LOADED;
	public bool GM_GDS_GEARSKILL_LOADED;
	public bool GM_GDS_GEARLEVELUP_LOADED;
	public bool GM_GDS_GEAR_SYS_UNLOCK_LOADED;
	public bool GM_GDS_GEAR_ITEM_CHESTLIST_LOADED;
	// Set by MystryChest once its chest config is in.
	public bool MYSTRY_CHEST_CONFIG;

	public bool D_ALL_RELOAD;
	public bool D_DATA_LOADED;
	public bool D_STR_LOADED;
	public bool D_GDS_BUILDING_RELOADED;
	public bool D_GDS_TROOP_RELOADED;
	public bool D_GDS_GEAR_RELOADED;
	public bool D_GDS_GEARSKILL_RELOADED;
	public bool D_GDS_GEARLEVELUP_RELOADED;
	public bool D_GDS_GEAR_SYS_UNLOCK_RELOADED;
	public bool D_GDS_GEAR_ITEM_CHESTLIST_RELOADED;

	private int restartGameFlag;
	// Cache files written this session, by name ("d_1", "s_en"...).
	private Hashtable values = new Hashtable();

	// The game (its GameMain) these flags belong to.
	private GameMain owner;

	/// <summary>
	/// The flags of the running game: a restarted game (a new GameMain) loads everything again,
	/// and its init waits for its own loads.
	/// </summary>
	public static Flags instance()
	{
		if (singleton == null || !object.ReferenceEquals(singleton.owner, GameMain.instance()))
		{
			singleton = new Flags();
			singleton.owner = GameMain.instance();
		}
		return singleton;
	}

	public void SetValue(string key, bool value)
	{
		values[key] = value;
	}

	public void SetRestartGameFlag(int offset)
	{
		restartGameFlag |= 1 << offset;
	}

	public void ResetRestartGameFlag(int offset)
	{
		restartGameFlag &= ~(1 << offset);
	}

	// Nonzero while any reloaded table asks for a restart.
	public int GetRestartGameFlag()
	{
		return restartGameFlag;
	}
}
