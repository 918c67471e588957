using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static MilitaryJobsTests;
using static Player;

// More knight jobs as a returning player does them, against the game server's stand-in: a knight's
// experience boost (an item used on him from the generals' quarters, GenExpBoostMenu); the blacksmith
// (an arm locked from its list, BlackSmithMenu); the forge's material (what a strengthening needs and a
// chest that holds it, used, StrengthenMatMenu); a knight's information on the gear screen (what his
// arms add to his troops, KnightInformationPopMenu); the gear skills' help (SkillInformationMenu); the
// chancellor handing the alliance to a member as he leaves it (AssignLeaderMenu).
public class KnightMoreJobsTests
{
	[Fact]
	public void AKnightGainsExperienceFromAnItem()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.GENERALS_QUARTERS, 6);
			s["seed"]["items"]["i361"] = "1"; }))
		{
			OpenBuilding(run, Constant.Building.GENERALS_QUARTERS, 6, "Generals' Quarters (Lv.1)");
			Click(run, "Knights");
			Click(run, "+Exp");
			run.RunUntil(() => run.TopMenu() is GenExpBoostMenu);
			See(run, "Training Scroll");
			Assert.Contains("Own: 1", PlayerLoop.DrawnTexts());
			// The scroll used: the server's 100 experience take Arthur from level 1 to 3 (40 of the 60 to the next).
			Click(run, "Use");
			run.RunUntil(() => run.TopMenu() is GeneralMenu);
			See(run, "40/60");
			See(run, "Training Scroll used: the knight gains experience.");
			Assert.Equal(0L, MyItems.instance().countForItem(361));
			Assert.Equal("100", (string)run.ServerState()["seed"]["knights"]["city" + CITY]["knt1"]["experience"]);
		}
	}

	[Fact]
	public void AnArmIsLockedAtTheBlacksmith()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.BLACKSMITH, 7);
			s["seed"]["serverSetting"]["gearMainControl"] = "1";
			s["arms"] = JObject.Parse("{'501': {uid: 501, gid: 1001, t: 1, at: 40, hp: 16, tr: 200, il: false, ls: 1, cl: 0, ce: 0, te: 100, knight: 0, status: 0, s: {}}}"); }))
		{
			OpenBuilding(run, Constant.Building.BLACKSMITH, 7, "Blacksmith (Lv.1)");
			Click(run, "Arms");
			See(run, "Iron Sword");
			Assert.Contains("Arms kept:1/" + GearManager.Instance().GetStorageCount(), PlayerLoop.DrawnTexts());
			// The sword's lock: the server keeps it locked, the list tells so.
			BlackSmithEquipTab arms = ((BlackSmithMenu)run.TopMenu()).equipTab;
			Tap(run, ((KnightInfoEquipItem)arms.equipScrollLists[0].GetItem(0)).lockBtn.GetAbsoluteRect().center);
			See(run, "The arm is locked.");
			Assert.True(GearManager.Instance().GearWeaponry.GetArm(501).Locked);
			Assert.True((bool)run.ServerState()["arms"]["501"]["il"]);
		}
	}

	[Fact]
	public void AKnightsInformationShowsWhatHisArmsAdd()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.GENERALS_QUARTERS, 6);
			s["seed"]["serverSetting"]["gearMainControl"] = "1";
			s["fteSteps"] = new JObject(new JProperty("fte101", 1));
			// Arthur wears a sword strengthened once: its first skill (life, +1% at level 1, for troops 1-3) is open.
			s["arms"] = JObject.Parse("{'501': {uid: 501, gid: 1001, t: 1, at: 40, hp: 16, tr: 200, il: false, ls: 1, cl: 1, ce: 0, te: 100, knight: 1, status: 0,"
				+ " s: {a0: {i: 1, p: 1, s: 0}}}}"); }))
		{
			OpenBuilding(run, Constant.Building.GENERALS_QUARTERS, 6, "Generals' Quarters (Lv.1)");
			Click(run, "Knights");
			Click(run, "Equip");
			run.RunUntil(() => run.TopMenu() is GearMenu);
			See(run, "Equipment");
			Click(run, "Bonuses");
			run.RunUntil(() => run.TopMenu() is KnightInformationPopMenu);
			See(run, "Supply Wagon");
			Assert.Contains(General.getKnightShowName("1", 1), PlayerLoop.DrawnTexts());
			// The troops' rows (life, attack, speed, load): the sword's life for the first three, nothing for the others.
			List<string> texts = PlayerLoop.DrawnTexts();
			Assert.Equal(new[] { "1.0 %", "0.0 %" }, texts.GetRange(texts.IndexOf("Scout") + 1, 2));
			Assert.Equal("0.0 %", texts[texts.IndexOf("Pikeman") + 1]);
		}
	}

	[Fact]
	public void TheChancellorHandsTheAllianceToAMemberAndLeaves()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// An embassy; the player's alliance, held as chancellor, with Ann, a member.
			AllianceMoreJobsTests.OakGuard(s, "1001", Constant.Alliance.Chancellor); }))
		{
			Click(run, "Alliance");
			run.RunUntil(() => run.TopMenu() is AllianceMenu);
			See(run, "Oak Guard");
			Click(run, "Leave Alliance");
			See(run, "Hand the alliance to another member before you leave.");
			Click(run, "Resign");
			// The members the server lists; Ann's Assign: she is chancellor, the player out of the alliance.
			See(run, "Hand the Alliance Over");
			Assert.True(((PopMenuComponent)run.TopMenu()).popMenu is AssignLeaderMenu);
			Assert.Contains("Ann", PlayerLoop.DrawnTexts());
			Assert.Contains("300", PlayerLoop.DrawnTexts());
			Click(run, "Assign");
			See(run, "The alliance has a new chancellor. You left it.");
			Assert.False(run.TopMenu() is PopMenuComponent);
			Assert.Equal(0, Alliance.getInstance().MyAllianceId());
			Assert.Equal(1, (int)run.ServerState()["alliances"]["50"]["members"][0]["positionType"]);
			Assert.Equal("0", (string)run.ServerState()["seed"]["allianceDiplomacies"]["allianceId"]);
		}
	}

	[Fact]
	public void TheForgeShowsWhatAStrengtheningNeedsAndAChestGivesIt()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.BLACKSMITH, 7);
			s["seed"]["serverSetting"]["gearMainControl"] = "1";
			s["seed"]["serverSetting"]["gearLevelUpControl"] = "1";
			// A shield (its first strengthening takes a Ruby Shard) and a chest of two shards.
			s["arms"] = JObject.Parse("{'502': {uid: 502, gid: 2001, t: 2, at: 10, hp: 40, tr: 100, il: false, ls: 1, cl: 0, ce: 0, te: 100, knight: 0, status: 0, s: {}}}");
			s["seed"]["items"]["i10101"] = "1"; }))
		{
			OpenBuilding(run, Constant.Building.BLACKSMITH, 7, "Blacksmith (Lv.1)");
			Click(run, "Arms");
			Click(run, "Shields");
			BlackSmithEquipTab arms = ((BlackSmithMenu)run.TopMenu()).equipTab;
			run.RunUntil(() => arms.equipScrollLists[1].GetItem(0) != null);
			Tap(run, ((KnightInfoEquipItem)arms.equipScrollLists[1].GetItem(0)).reinforceBtn.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() is ArmMenu);
			// The forge's material: what it is, none owned; the chest that holds it.
			StrengthenTab forge = (StrengthenTab)((ArmMenu)run.TopMenu()).tabControl.Items[1];
			Ready(run);
			Tap(run, forge.needItemEventBtn.GetAbsoluteRect().center);
			See(run, "Shard Chest");
			Assert.Contains("Ruby Shard", PlayerLoop.DrawnTexts());
			Assert.Contains("Owned: 0", PlayerLoop.DrawnTexts());
			// The chest used: the server opens it, the shards are owned.
			Click(run, "Use");
			See(run, "Owned: 2");
			Assert.Equal(2L, MyItems.instance().countForItem(3101));
			Assert.Equal("2", (string)run.ServerState()["seed"]["items"]["i3101"]);
		}
	}

	[Fact]
	public void TheGearScreensHelpListsTheArmSkills()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.GENERALS_QUARTERS, 6);
			s["seed"]["serverSetting"]["gearMainControl"] = "1";
			s["fteSteps"] = new JObject(new JProperty("fte101", 1)); }))
		{
			OpenBuilding(run, Constant.Building.GENERALS_QUARTERS, 6, "Generals' Quarters (Lv.1)");
			Click(run, "Knights");
			Click(run, "Equip");
			run.RunUntil(() => run.TopMenu() is GearMenu);
			See(run, "Equipment");
			Tap(run, ((GearEquipment)((GearMenu)run.TopMenu()).tabControl.Items[0]).skillButton.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() is SkillInformationMenu);
			See(run, "Arm Skills");
			// The game data's skills, a row each: the troops a skill works on, its kind.
			List<string> texts = PlayerLoop.DrawnTexts();
			Assert.Contains("A knight's arms give his troops their skills.\n\nA skill opens as the arm gains stars.", texts);
			Assert.Equal("Life", texts[texts.IndexOf("Supply Wagon, Militia, Scout") + 1]);
			Assert.Equal("Life", texts[texts.IndexOf("Cavalry, Heavy Cavalry") + 1]);
		}
	}
}
