/// <summary>
/// Constants of the tutorial (FTE): its modules and steps, the element and step view types its
/// step data names, and the fixed data of its local answers (slots, times, quest and item ids).
/// A step id is its module times 100 plus its place in the module, so steps sort in tutorial
/// order and step / 100 is the module.
/// </summary>
public class FTEConstant
{
	public class Module
	{
		public const int TASK_2 = 4;
		public const int BUILD_ACADEMY = 5;
		public const int UP_TECH = 6;
		public const int SPEED_UP = 7;
		public const int LEVEL_UP = 8;
		public const int ITEMS = 9;
		public const int END = 10;
	}

	public class Step
	{
		// Module 1: build a house.
		public const int FTE_FIRST_STEP = 101;
		public const int BUILD_HOUSE_CLICK_BUILD = 102;
		public const int BUILD_HOUSE_COMPLETE = 103;
		// Module 2: first task.
		public const int TASK_1_CLICK_HOME = 201;
		// Module 3: upgrade the farm.
		public const int UP_BUILD_CLICK_FARM = 301;
		public const int UP_BUILD_COMPLETE = 302;
		public const int TASK_2_CLICK_QUEST = 401;
		public const int TASK_2_CLICK_REWARD = 402;
		public const int TASK_2_CLICK_HOME = 403;
		public const int BUILD_ACADEMY_COMPLETE = 501;
		public const int UP_TECH_CLICK_ACADEMY = 601;
		public const int UP_TECH_CLICK_RESEARCH = 602;
		public const int UP_TECH_WAIT = 603;
		public const int SPEED_UP_OPEN = 701;
		public const int SPEED_UP_CLICK_INSTANT = 702;
		public const int LEVEL_UP_OK = 801;
		public const int ITEMS_CLICK_USE = 901;
		public const int END_NPC_3 = 1003;
	}

	// Values of an element's "type" in the step data.
	public class ElementType
	{
		public const string ET_Label = "Label";
		public const string ET_Texture = "Texture";
		public const string ET_Button = "Button";
		public const string ET_FloatText = "FloatText";
		public const string ET_StoreText = "StoreText";
		public const string ET_TypingText = "TypingText";
		public const string ET_NpcView = "NpcView";
		public const string ET_Hand = "Hand";
		public const string ET_Light = "Light";
		public const string ET_BlueNext = "BlueNext";
		public const string ET_END = "END";
		public const string ET_EffectTexture = "EffectTexture";
	}

	// Values of a step's "type" in the step data.
	public class StepType
	{
		public const string ST_StoryCard = "StoryCard";
	}

	public class Data
	{
		// City slots of the tutorial's academy and house, field slot of its farm.
		public const int Slot_Academy = 2;
		public const int Slot_House = 3;
		public const int Slot_Farm = 100;
		// Seconds of the tutorial's build and research.
		public const int Build_Time = 5;
		public const int Research_Time = 30;
		public const int Quest_Comoplete_Id1 = 1001;
		public const int Quest_Comoplete_Id2 = 1002;
		public const int Quest_BuildAcademy_Id = 1011;
		public const int Quest_ResearchId = 1021;
		public const int Quest_UseChestId = 1031;
		// The player-level-2 quest.
		public const int Quest_LeveUPId = 11002;
		// The chest the tutorial opens.
		public const int Used_ItemId = 1001;
	}
}
