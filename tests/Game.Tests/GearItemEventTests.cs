using Xunit;

// Rules of the gear, item and event model: arms parsed from the server and committed or
// reverted, the arms a knight wears, skills by star and strengthen level (game data Data/gear,
// gearSkill, gearLevelUp), and the states of museum events and the blue light offer.
public class GearItemEventTests
{
	/// <summary>
	/// Uses the game's parser, so the tests see the same HashObject shape that server answers
	/// produce.
	/// </summary>
	static HashObject Json(string text)
	{
		return JSONParse.defaultInst().Parse(text);
	}

	/// <summary>
	/// Loads the gear, gearSkill and gearLevelUp tables from local data, which the GearManager and
	/// GearReport calls below read.
	/// </summary>
	static void LoadGearData()
	{
		GearGDS.instance().LoadGearDataFromLocal();
		GearSkillGDS.instance().LoadGearDataFromLocal();
		GearLevelUpGDS.instance().LoadGearDataFromLocal();
	}

	// Sword 1001 at star 2, strengthen level 2, skills 1 (position 1) and 2 (position 2).
	const string ArmSeed = "{\"uid\": 501, \"gid\": 1001, \"t\": 1, \"at\": 40, \"hp\": 16, \"tr\": 200, \"il\": false," +
		" \"ls\": 1, \"cl\": 2, \"ce\": 0, \"te\": 100, \"knight\": 0, \"status\": 0," +
		" \"s\": {\"a0\": {\"i\": 2, \"p\": 2, \"s\": 0}, \"a1\": {\"i\": 1, \"p\": 1, \"s\": 0}}}";

	[Fact]
	public void ArmsParseTheirSeedAndTheWeaponryCommitsOrRevertsChanges()
	{
		Weaponry weaponry = new Weaponry();
		((IParser)weaponry).Parse(Json("{\"arms\": {\"a0\": " + ArmSeed + ", \"a1\": {\"gid\": 2001}," +
			" \"a2\": {\"uid\": 502, \"gid\": 1001, \"t\": 1, \"ls\": 3, \"s\": {}}}}"));
		// Three entries go in and two are kept: a1 has a gid but no uid, and it is left out.
		Assert.Equal(2, weaponry.GetArms().Count);

		Arm arm = weaponry.GetArm(501);
		Assert.True(((IParser)arm).IsParseValid());
		Assert.Equal(1001, arm.GDSID);
		Assert.Equal(Constant.ArmType.Sword, arm.Category);
		// Skills come ordered by position: a1 (id 1, position 1) comes first, although the seed
		// lists a0 first.
		Assert.Equal(1, arm.Skills[0].Position);
		Assert.Equal(1, arm.Skills[0].ID);
		Assert.Same(arm.Skills[1], arm.ArmSkills[1]);
		// A seed stone of 0 reads as no stone, the InValidStoneID constant.
		Assert.Equal(Constant.Gear.InValidStoneID, arm.Skills[0].Stone);
		// Best first: the star 3 sword before the star 1 one.
		Assert.Equal(502, weaponry.GetSortArmsByType(Constant.ArmType.Sword)[0].PlayerID);
		Assert.Empty(weaponry.GetSortArmsByType(Constant.ArmType.Shield));

		// Not confirmed by the server: Parse() brings the seed's values back, on the same objects.
		ArmSkill skill = arm.Skills[0];
		arm.KnightID = 7;
		skill.Stone = 301;
		weaponry.Parse();
		Assert.Same(arm, weaponry.GetArm(501));
		Assert.Equal(0, arm.KnightID);
		Assert.Equal(Constant.Gear.InValidStoneID, skill.Stone);

		// Confirmed: SynSeed keeps them.
		arm.KnightID = 7;
		skill.Stone = 301;
		// After SynSeed, the next Parse() no longer brings back the old values, so the knight and
		// stone set above stay.
		weaponry.SynSeed();
		weaponry.Parse();
		Assert.Equal(7, arm.KnightID);
		Assert.Equal(301, arm.Skills[0].Stone);

		weaponry.RemoveArm(arm);
		Assert.Null(weaponry.GetArm(501));
	}

	[Fact]
	public void KnightsWearOneArmBySlotWhenTheirLevelAllows()
	{
		LoadGearData();
		GearManager mgr = GearManager.Instance();
		// Clears the singleton's weaponry, so that arms left by other tests do not count; the end
		// of the test clears it again.
		mgr.GearWeaponry.Clear();
		Arm arm = new Arm();
		arm.Parse(Json(ArmSeed));
		mgr.GearWeaponry.AddArm(arm);

		Knights knights = new Knights();
		((IParser)knights).Parse(Json("{\"knights\": {\"city1\": {\"knt7\": {\"knightId\": \"7\", \"cityId\": \"1\"," +
			" \"knightName\": \"3\", \"knightLevel\": \"5\"}, \"knt8\": {\"knightId\": \"8\", \"cityId\": \"1\", \"knightLevel\": \"0\"}}}}"));
		Knight knight = knights.GetKnight(7);
		Assert.Equal(5, knight.Level);
		Assert.True(knight.IsIDValid());
		Assert.Equal(Constant.Gear.ArmCategoryNumber, knight.Arms.Length);
		Assert.Null(knight.GetArm(Constant.ArmType.Sword));

		Assert.True(mgr.CanPutArm(arm, knight));
		// Knight 8 has knightLevel 0 and is refused the arm, while knight 7 at level 5 takes it.
		Assert.False(mgr.CanPutArm(arm, knights.GetKnight(8)));
		mgr.PutArm(arm, knight);
		Assert.Same(arm, knight.GetArm(Constant.ArmType.Sword));
		Assert.Equal(GearGDS.instance().GetTroop(1001, 1), mgr.GetKnightTroop(knight));
		// Removing with knight id 8 leaves the sword on knight 7; only the id of the knight who
		// wears it takes it off.
		mgr.RemoveArm(arm, 8);
		Assert.Same(arm, knight.GetArm(Constant.ArmType.Sword));
		mgr.RemoveArm(arm, 7);
		Assert.Null(knight.GetArm(Constant.ArmType.Sword));

		// The same Knight object is kept; a knight gone from the seed is dropped.
		((IParser)knights).Parse(Json("{\"knights\": {\"city1\": {\"knt7\": {\"knightId\": \"7\", \"cityId\": \"1\", \"knightLevel\": \"6\"}}}}"));
		Assert.Same(knight, knights.GetKnight(7));
		Assert.Equal(6, knight.Level);
		Assert.Null(knights.GetKnight(8));
		mgr.GearWeaponry.Clear();
	}

	[Fact]
	public void SkillsWorkFromTheirStarLevelAtTheStrengthenLevel()
	{
		LoadGearData();
		GearManager mgr = GearManager.Instance();
		Arm arm = new Arm();
		arm.Parse(Json(ArmSeed));
		ArmSkill first = arm.Skills[0], second = arm.Skills[1];

		// At star 1 (ls 1) only the position 1 skill is ready, so the position 2 skill's value
		// below is 0.
		Assert.True(mgr.IsReadyForMount(arm, first));
		Assert.False(mgr.IsReadyForMount(arm, second));
		// Skill 1 raises life by its level value in ten-thousandths: 200 at level 2.
		Assert.Equal(200, mgr.GetSkillValue(arm, first));
		Assert.Equal(0, mgr.GetSkillValue(arm, second));
		// The 200 ten-thousandths from above shows as a percent with two decimals.
		Assert.Equal("+2.00%", mgr.GetSkillData(arm, first));
		Assert.Equal(new int[] { 1, 2, 3 }, mgr.GetTargets(first));
		Assert.False(mgr.CanMount(arm, first, 301));

		// The null slot adds nothing. The result is indexed by skill type, then by target: target
		// 1 gets 200/10000 = 0.02, while target 7, which GetTargets does not list, gets 0.
		System.Collections.Generic.Dictionary<int, double>[] bonus = GearReport.Instance().Calculate(new Arm[] { arm, null });
		Assert.Equal(0.02, bonus[GearManager.SKILL_LIFE][1], 6);
		Assert.Equal(0, bonus[GearManager.SKILL_LIFE][7]);
		Assert.Equal(0, bonus[GearManager.SKILL_ATTACK][1]);
		GearTroopItem.GearTroopItemData row = GearReport.Instance().Format(bonus)[2];
		Assert.Equal(0.02, row.values[0], 6);
		// Calculate(null) gives the table of no arms, so subtracting it leaves only the sword's
		// 0.02.
		Assert.Equal(0.02, GearReport.Instance().Minus(GearReport.Instance().Format(bonus), GearReport.Instance().Format(GearReport.Instance().Calculate(null)))[3].values[0], 6);

		// A second star wakes the second skill; the worn arm compares against it.
		Arm better = new Arm();
		better.Parse(Json(ArmSeed.Replace("\"ls\": 1", "\"ls\": 2")));
		// With the first skill both arms give 200, so the difference is 0; the second skill, awake
		// only on the star 2 arm, differs by 400.
		double[] compare = mgr.CompareSkill(arm, better);
		Assert.Equal(0, compare[0]);
		Assert.Equal(400, compare[1]);

		// gearLevelUp has five strengthen levels for 1001.
		arm.SkillLevel = 4;
		Assert.False(arm.IsMaxLevel);
		arm.SkillLevel = 5;
		Assert.True(arm.IsMaxLevel);
		Assert.Equal(-1, GearLevelUpGDS.instance().GetArmLevelData(1001, 0).baseItem);
	}

	[Fact]
	public void MuseumEventsAndTheBlueLightFollowTheirState()
	{
		// Sets the game clock to 1000. canClaim needs every piece owned, changedQuantity under
		// limitQuantity and endTime after now, and each check below breaks exactly one of these.
		GameMain.adjustUnixtime(1000);
		EventEntity entity = new EventEntity();
		entity.limitQuantity = 2;
		entity.changedQuantity = 1;
		entity.endTime = 2000;
		EventEntity.EventPiece piece = new EventEntity.EventPiece();
		piece.needNum = 3;
		piece.ownNum = 3;
		entity.pieces.Push(piece);
		Assert.True(entity.canClaim);
		piece.ownNum = 2;
		Assert.False(entity.canClaim);
		piece.ownNum = 3;
		entity.changedQuantity = 2;
		Assert.False(entity.canClaim);
		entity.changedQuantity = 0;
		entity.endTime = 1000;
		Assert.False(entity.canClaim);

		// Museum keeps its event count in static state: init reads rtEvent.num, and an update with
		// num 0 leaves no event.
		Museum.init(Json("{\"rtEvent\": {\"num\": 2}}"));
		Assert.True(Museum.HasEvent);
		Assert.Equal(2, Museum.eventNum);
		Museum.updateEvent(Json("{\"num\": 0}"));
		Assert.False(Museum.HasEvent);

		BlueLightData blueLight = new BlueLightData();
		blueLight.init(Json("{\"blueLight\": {\"cur\": 30, \"max\": 100, \"showIcon\": true}}"));
		// The update carries only cur, so max keeps the 100 from init.
		blueLight.updateWithData(Json("{\"cur\": 60}"));
		Assert.Equal(60, blueLight.cur);
		Assert.Equal(100, blueLight.max);
		blueLight.openWithMainChrome();
		Assert.True(blueLight.showIcon);
		// With hide_flag set, opening with the main chrome turns the icon off again.
		blueLight.hide_flag = true;
		blueLight.openWithMainChrome();
		Assert.False(blueLight.showIcon);
	}
}
