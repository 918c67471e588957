using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's constants: server ids (building, research, resource, troop, unit, march, tile,
/// item), the names of notifications and item actions, chat and event types, layout sizes and a
/// few color helpers. Ids that the server and the data files share are listed in
/// /work/notes/kbn.md.
/// </summary>
public class Constant
{
	// Unit ids run from 1 to MAXUNITID - 1 (march fields unit1Count...).
	public const int MAXUNITID = 13;
	// Wall defence (fortification) ids, seed key "fort" + id.
	public static readonly int[] FortificationTypesIDS = { 51, 52, 53, 54, 55 };
	public const int ChatMaxLength = 200;
	// Sessions in which a player still counts as a beginner.
	public const int BEGINNER_SESSIONS = 5;
	public const int INVALID_PRESTIGELV = -1;
	// Pixels a list item slides per frame.
	public const int LISTITEM_MOVE_SPEED = 20;

	// Building type ids. Slot 0 holds the palace, slot 1 the wall, slots 2-99 the city and 100+
	// the fields. GROUND is no server type: the bare plot sprite (c1_999_1_1).
	public class Building
	{
		public const int PALACE = 0;
		public const int FARM = 1;
		public const int SAWMILL = 2;
		public const int QUARRY = 3;
		public const int MINE = 4;
		public const int VILLA = 5;
		public const int COLISEUM = 6;
		public const int GENERALS_QUARTERS = 7;
		public const int EMBASSY = 8;
		public const int STOREHOUSE = 9;
		public const int MARKET = 10;
		public const int ACADEMY = 11;
		public const int RALLY_SPOT = 12;
		public const int BARRACKS = 13;
		public const int WATCH_TOWER = 14;
		public const int BLACKSMITH = 15;
		public const int WORKSHOP = 16;
		public const int STABLE = 17;
		public const int MUSEUM = 18;
		public const int WALL = 19;
		public const int RELIEF_STATION = 20;
		public const int GROUND = 999;
	}

	// Tech ids, seed key "tch" + id.
	public class Research
	{
		public const int IRRIGATION = 1;
		public const int ROADS = 7;
		public const int HORSE = 8;
		public const int WEIGHT_DIST = 9;
		public const int CRANES = 5;
		public const int TACTICS = 10;
	}

	// GOLD to IRON are the five stocks (seed "rec" + id, 1-4); the rest are population figures.
	public class ResourceType
	{
		public const int GOLD = 0;
		public const int FOOD = 1;
		public const int LUMBER = 2;
		public const int STONE = 3;
		public const int IRON = 4;
		public const int POPULATION = 5;
		public const int POPULATIONCAP = 6;
		public const int LABORFORCE = 7;
	}

	// Item ids of the production boosts of each resource (a week's, a month's).
	public class ResourceBoostIds
	{
		public static readonly int[] GOLD = { 101, 102 };
		public static readonly int[] FOOD = { 111, 112 };
		public static readonly int[] LUMBER = { 121, 122 };
		public static readonly int[] STONE = { 131, 132 };
		public static readonly int[] IRON = { 141, 142 };
	}

	// Troop tables, also the prefix of their seed keys ("unt1", "fort51").
	public class TroopType
	{
		public const string UNITS = "unt";
		public const string FORT = "fort";
	}

	public class TroopAttrType
	{
		public const int HEALTH = 1;
		public const int ATTACK = 2;
		public const int SPEED = 3;
		public const int LOAD = 4;
		public const int TYPE = 5;
		public const int TIER = 6;
		public const int LIFERATE = 7;
		public const int ATTACKRATE = 8;
		public const int UPKEEP = 9;
		public const int MIGHT = 10;
		public const int TRAINABLE = 11;
		public const int SPACE = 12;
	}

	// Unit ids.
	public class Unit
	{
		public const int SUPPLY_WAGON = 1;
		public const int CALVARY = 7;
		public const int HEAVY_CALVARY = 8;
		public const int BALLISTA = 9;
		public const int BATTERING_RAM = 10;
		public const int SCORPIO = 11;
	}

	// March types as the server and the reports give them.
	public class MarchType
	{
		public const int TRANSPORT = 1;
		public const int REINFORCE = 2;
		public const int SCOUT = 3;
		public const int ATTACK = 4;
		public const int REASSIGN = 5;
		public const int SURVEY = 9;
	}

	// 0 means the server no longer reports the march.
	public class MarchStatus
	{
		public const int OUTBOUND = 1;
		public const int DEFENDING = 2;
		public const int WAITING_FOR_REPORT = 3;
		public const int INACTIVE = 4;
		public const int SITUATION_CHANGED = 5;
		public const int RETURNING = 8;
		public const int ABORTING = 9;
		public const int DELETED = 100;
	}

	// Wilderness tile types (art "w_" + type).
	public class TileType
	{
		public const int BOG = 0;
		public const int GRASSLAND = 10;
		public const int LAKE = 11;
		public const int WOODS = 20;
		public const int HILLS = 30;
		public const int MOUNTAIN = 40;
		public const int PLAIN = 50;
		public const int CITY = 51;
	}

	public class WildernessState
	{
		public const int UNCONQUERED = 0;
		public const int FREETOSURVEY = 1;
		public const int DURINGCD = 2;
		public const int DELETED = 3;
	}

	// Keys of the building effects in the building data (walls.getWallSpace passes them as strings).
	public class BuildingEffectType
	{
		public const string EFFECT_TYPE_PRODUCTION_FOOD = "1";
		public const string EFFECT_TYPE_PRODUCTION_WOOD = "2";
		public const string EFFECT_TYPE_PRODUCTION_STONE = "3";
		public const string EFFECT_TYPE_PRODUCTION_IRON = "4";
		public const string EFFECT_TYPE_RESOURCE_CAPACITY = "5";
		public const string EFFECT_TYPE_POPULATION_LIMIT = "6";
		public const string EFFECT_TYPE_LABOR_POPULATION = "7";
		public const string EFFECT_TYPE_PROTECT_RESOURCE = "8";
		public const string EFFECT_TYPE_UNLOCK_UNIT_TYPE = "9";
		public const string EFFECT_TYPE_UNLOCK_FIELD_COUNT = "10";
		public const string EFFECT_TYPE_MARCH_SLOT_COUNT = "11";
		public const string EFFECT_TYPE_MARCH_TROOP_LIMIT = "12";
		public const string EFFECT_TYPE_CONQUER_TILE_COUNT = "13";
		public const string EFFECT_TYPE_WALL_TROOP_T1_LIMIT = "14";
		public const string EFFECT_TYPE_WALL_TROOP_T2_LIMIT = "15";
		public const string EFFECT_TYPE_WALL_TROOP_T3_LIMIT = "16";
	}

	// Passed to the building's animation objects.
	public class BuildingAnimationState
	{
		public const string Open = "Open";
		public const string Close = "Close";
	}

	// Kinds of animated sprites the city loads (each is the folder of its sprites).
	public class AnimationSpriteType
	{
		public const string Building = "Building";
		public const string BuildingAnimation = "BuildingAnimation";
		public const string Character = "Character";
		public const string Decoration = "Decoration";
		public const string Water = "Water";
	}

	// Height (y) of each kind of object in the city scene.
	public class LayerY
	{
		public const int LAYERY_WALL = 10;
		public const int LAYERY_BUILDING = 20;
		public const int LAYERY_PARTICLE = 50;
		public const int LAYERY_FIREWORK = 60;
	}

	// Each buff type is its row in BuffAndAlert.buffItemIds.
	public class BuffType
	{
		public const int BUFF_TYPE_FRESHMAN = 0;
		public const int BUFF_TYPE_PEASE = 1;
		public const int BUFF_TYPE_ANTI_SCOUT = 2;
		public const int BUFF_TYPE_COMBAT = 3;
		public const int BUFF_TYPE_RESOURCE = 4;
	}

	// Values of citystats "gate", as the server sends them.
	public class City
	{
		public const string HIDE = "0";
		public const string DEFEND = "1";
	}

	// Officer types (a lower number is a higher rank; 0 is no rank) and diplomacy states.
	public class Alliance
	{
		public const int Chancellor = 1;
		public const int ViceChancellor = 2;
		public const int Officer = 3;
		public const int Member = 4;

		public const int DIP_NEUTRAL = 0;
		public const int DIP_FRIENDLY = 1;
		public const int DIP_HOSTILE = 2;
	}

	public class AllianceRequestType
	{
		public const int RESOURCE = 1;
	}

	// Knights' state (seed knightStatus): a free knight is 1 (General.getIdleKinghtsList takes only
	// those; NewFte's new knight has 1).
	public class GeneralStatus
	{
		public const int IDLE = 1;
		public const int MARCH = 10;
	}

	// Notification types of MenuMgr.sendNotification.
	public class Notice
	{
		public const string ADD_RESOURCE = "ADD_RESOURCE";
		public const string ALLIANCE_HELP_ARRIVED = "ALLIANCE_HELP_ARRIVED";
		public const string ALLIANCE_INFO_LOADED = "ALLIANCE_INFO_LOADED";
		public const string ALLIANCE_MEMBER_PROMOTE = "ALLIANCE_MEMBER_PROMOTE";
		public const string APP_BECOME_ACTIVE = "APP_BECOME_ACTIVE";
		public const string ATTACKINFO = "ATTACKINFO";
		public const string Add_TROOP_ITEM = "Add_TROOP_ITEM";
		public const string BARRACK_UNITS_CNT_UP = "BARRACK_UNITS_CNT_UP";
		public const string BOSST_RESOURCE = "BOSST_RESOURCE";
		public const string BUILDING_PROGRESS_COMPLETE = "BUILDING_PROGRESS_COMPLETE";
		public const string CANCEL_TRAINING = "CANCEL_TRAINING";
		public const string CRAFTRECIPE_STUDY_COMPLETE = "CRAFTRECIPE_STUDY_COMPLETE";
		public const string GAMECENTER_ID_CHANGED = "GAMECENTER_ID_CHANGED";
		public const string GEMS_UPDATED = "GEMS_UPDATED";
		public const string ITEM_USE_CHEST = "ITEM_USE_CHEST";
		public const string LEVEL_UP = "LEVEL_UP";
		public const string MARCH_ITEM_REMOVED = "MARCH_ITEM_REMOVED";
		public const string NEWCITY_REQUIREMENT = "NEWCITY_REQUIREMENT";
		public const string NOTE_NEWCITY = "NOTE_NEWCITY";
		public const string ON_MARCH_OK = "ON_MARCH_OK";
		public const string PAYMENT_CLOSE = "PAYMENT_CLOSE";
		public const string PAYMENT_NOTICE_END = "PAYMENT_NOTICE_END";
		public const string PAYMENT_NOTICE_UPDATE = "PAYMENT_NOTICE_UPDATE";
		public const string PREVIOUS_PROGRESS_COMPLETE = "PREVIOUS_PROGRESS_COMPLETE";
		public const string RESEARCH_COMPLETE = "RESEARCH_COMPLETE";
		public const string RESEARCH_START = "RESEARCH_START";
		public const string SERVER_SETTING_CHANGED = "SERVER_SETTING_CHANGED";
		public const string SPEEDUP_ITEMS_UPDATED = "SPEEDUP_ITEMS_UPDATED";
		public const string SPEED_MARCH_OK = "SPEED_MARCH_OK";
		public const string SPEED_WILDER_OK = "SPEED_WILDER_OK";
		public const string TOAST_FINISH = "TOAST_FINISH";
		public const string TOAST_START = "TOAST_START";
		public const string TOP_MENU_CHANGE = "TOP_MENU_CHANGE";
		public const string TRAIN_COMPLETED = "TRAIN_COMPLETED";
		public const string Train = "Train";
		public const string WALL_UNITS_CNT_UP = "WALL_UNITS_CNT_UP";
		public const string WILDSLOTS_UPDATE = "WILDSLOTS_UPDATE";
	}

	// Item actions reported through IEventHandler.handleItemAction.
	public class Action
	{
		public const string ACADEMY_TECH_ITEM_NEXT = "academy_tech_item_next";
		public const string ALLIANCE_ITEM_NEXT = "alliance_item_next";
		public const string ALLIANCE_LDITEM_MAIL = "alliance_lditem_mail";
		public const string ALLIANCE_LDITEM_NAME = "alliance_lditem_name";
		public const string BOOKMARK_EDIT_ITEM = "bookmark_edit_item";
		public const string CRAFT_ITEM_NEXT = "craft_item_next";
		public const string EVENTCENTER_ITEM_NEXT = "eventcenter_item_next";
		public const string MARCH_GENERAL_SELECT = "march_general_select";
		public const string MARCH_RESOURCE_SELECT = "march_resource_select";
		public const string MARCH_TROOP_SELECT = "march_troop_select";
		public const string PAYMENT_ITEM_SELECT = "payment_item_select";
		public const string PROVINCE_SELECT = "province_select";
		public const string USE_SPEEDUP_ITEM = "use_speedup_item";
	}

	// Kinds of chat lines the chat screen shows.
	public class ChatType
	{
		public const string CHAT_GLOBLE = "global";
		public const string CHAT_ALLIANCE = "alliance";
		public const string CHAT_ALLIANCE_OFFICER = "alliance_officer";
		public const string CHAT_WHISPER = "whisper";
		public const string CHAT_PRIVATE_ONE2ONE = "private";
		public const string CHAT_ALCREQUEST = "alliance_request";
		public const string CHAT_ALCRQANSWER = "alliance_request_answer";
		public const string HELP_FOUNDER_INITIATE = "help_initiate";
		public const string HELP_HELPER_CONFIRM = "help_confirm";
		public const string CHAT_AWARD = "award";
		public const string CHAT_RULE = "rule";
		public const string CHAT_EXCEPTION = "exception";
		public const string CHAT_NOT_ONLINE = "not_online";
		public const string CHAT_NO_USER = "no_user";
	}

	// Lists of the user settings menu (its bar index).
	public class UserSetting
	{
		public const int BLOCK_USER = 0;
		public const int IGNORE_USER = 1;
	}

	// Player setting ids (playerSettings "s" + id).
	public class BlockSettings
	{
		public const int AllianceBlockInvitations = 1;
	}

	// Ids of the native input boxes.
	public class InputBoxGuid
	{
		public const int CHAT_INPUT = 1;
		public const int ALLIANCEWALL_INPUT = 2;
		public const int MAINTAINANCECHAT_INPUT = 3;
	}

	// Values the event list sends: "viewDetail", "status", "prize", "rewardType".
	public class EventCenter
	{
		public const string CANVIEWDETAIL = "1";
		public const string PRIZEOPEN = "1";

		public class PrizeStatus
		{
			public const string NOPRIZE = "0";
			public const string PRIZE = "1";
			public const string HAVEGOTPRIZE = "2";
		}

		public class RewardType
		{
			public const string RANK_CERTAINPRIZE = "1";
			public const string RANK_RANDOMPRIZE = "2";
			public const string NORANK_CERTAINPRIZE = "3";
			public const string NORANK_RANDOMPRIZE = "4";
		}
	}

	// Names of the game data tables (also their cache file names and version keys).
	public class GDSTYPE
	{
		public const string BUILDING = "building";
		public const string TROOP = "troop";
		public const string GEAR = "gear";
		public const string GEARSKILL = "gearSkill";
		public const string GEARLEVELUP = "gearLevelUp";
		public const string GEAR_SYS_UNLOCK = "gearSysUnlock";
		public const string GEAR_ITEM_CHESTLIST = "gearItemChestList";
	}

	public class Gear
	{
		// Arm slots of a knight, one per ArmType.
		public const int ArmCategoryNumber = 5;
		public const int ArmSkillNumber = 4;
		public const int NullSkillID = 0;
		public const int InValidStoneID = -1;
		// Seconds between two gear requests.
		public const int NetInterval = 1;
	}

	// Arm slots; a slot index is the type minus 1.
	public class ArmType
	{
		public const int Sword = 1;
		public const int Shield = 2;
		public const int Helmet = 3;
		public const int Armer = 4;
		public const int Pants = 5;
	}

	public class ItemPropType
	{
		public const int Level = 1;
		public const int Attack = 2;
		public const int Life = 3;
		public const int Troops = 4;
	}

	// Stone categories, in the order of the stone selector's arcs.
	public class StoneType
	{
		public const int Grey = 0;
		public const int Blue = 1;
		public const int Green = 2;
		public const int Red = 3;
		public const int All = 4;
	}

	public class GearSoundName
	{
		public const string BlackSmith = "BlackSmith";
		public const string EquipOrUnEquip = "EquipOrUnEquip";
		public const string Hammer = "Hammer";
		public const string IncreaseGearEXP = "IncreaseGearEXP";
		public const string LevelUpGearFail = "LevelUpGearFail";
		public const string LevelUpGearSuccess = "LevelUpGearSuccess";
		public const string OnlockGear = "OnlockGear";
	}

	// Item ids; the stake items lie strictly between the two bounds.
	public class ItemId
	{
		public const int WHEELGAME_TOKEN = 9001;
		public const int WHEELGAME_KEY = 9002;
		public const int STAKE_BEGIN_ID = 9100;
		public const int STAKE_END_ID = 9200;
	}

	// Where a payment menu was opened from, for the payment reports.
	public class PaymentBI
	{
		public const int MenuOpen = 1;
		public const int BuyOpen = 2;
		public const int BegginerOpen = 3;
		public const int PayOffer = 4;
		public const int BlueLight = 5;
		public const int Cancel = 6;
	}

	public class BIType
	{
		public const int FTE = 1;
	}

	public class PushType
	{
		public const string March_Complete = "March_Complete";
		public const string Building_Complete = "Building_Complete";
		public const string Research_Complete = "Research_Complete";
		public const string Food = "Food";
		public const string Wall_Training_Complete = "Wall_Training_Complete";
		public const string Training_Complete = "Training_Complete";
		public const string BeginnerProtect = "BeginnerProtect";
	}

	// Share channels (single digits: the native side answers "id,account,...").
	public class ShareType
	{
		public const int Share_EMail = 1;
		public const int Share_SMS = 2;
		public const int Share_FaceBook = 3;
		public const int Share_Twitter = 4;
	}

	public class OrderlyQuestType
	{
		public const int BARRACKS = 1;
	}

	// In-game link destinations.
	public class LinkerType
	{
		public const string HELP = "help";
	}

	// PlayerPrefs keys.
	public class LoginInfor
	{
		public const string LAST_LOGIN_DATE = "LAST_LOGIN_DATE";
		public const string LAST_PUSH_TIME = "LAST_PUSH_TIME";
	}

	// PlayerPrefs keys shared with the native side.
	public class NativeDefine
	{
		public const string KMP_PUSH_NOTIFICATION = "KMP_PUSH_NOTIFICATION";
		public const string KMP_PUSH_STOREKEY = "KMP_PUSH_STOREKEY";
	}

	public class Map
	{
		// Largest map coordinate.
		public const int WIDTH = 800;
	}

	public class UIRect
	{
		public const int MENUHEAD_H2 = 150;
	}

	// Layout of a crossed-out original price beside the sale price.
	public class SalePrice
	{
		public const int Text_OffsetX1 = 30;
		public const int Text_OffsetX2 = 90;
		public const int DeLine_Height = 2;
		public const int DeLine_OffsetX = 28;
		public const int DeLine_OffsetY = 15;
		public const int DeLine_Wid1 = 20;
		public const int DeLine_Wid2 = 32;
		public const int DeLine_Wid3 = 44;
	}

	public class ColorValue
	{
		public static Color ToRGBA(int r, int g, int b)
		{
			return new Color(r / 255f, g / 255f, b / 255f, 1f);
		}

		// "#8FC31F" for 143, 195, 31, as rich text color tags take it.
		public static string ToHTMLHexString(int r, int g, int b)
		{
			return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
		}

		/// <summary>
		/// "#RRGGBB" or "#RRGGBBAA" (the # may be left off); white for anything else.
		/// </summary>
		public static Color FromHTMLHexString(string hex)
		{
			string s = hex == null ? string.Empty : hex.Trim().TrimStart('#');
			uint v;
			if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
				return Color.white;
			if (s.Length == 6)
				v = v << 8 | 0xFF;
			return new Color((v >> 24 & 0xFF) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
		}
	}
}
