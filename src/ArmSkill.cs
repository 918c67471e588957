using System;

/// <summary>
/// One skill slot of an arm: the skill id (Constant.Gear.NullSkillID when the slot holds none), its
/// position 1..4 on the arm and the stone item mounted on it (Constant.Gear.InValidStoneID when
/// empty). A skill works once the arm's star level reaches its position.
/// </summary>
[Serializable]
public class ArmSkill
{
	public int ID;
	public int Position;
	public int Stone = Constant.Gear.InValidStoneID;
}
