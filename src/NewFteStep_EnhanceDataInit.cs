/*
 * Tutorial step action that stages a gear skill-enhancement demo. Begin reads .Init.Datas from the
 * step's raw JSON into InList and InScroll. It makes a fake arm the only arm in GearData and adds
 * it to the weaponry. If ArmMenu exists and has a GearSkillEnhancement tab, Begin also adds fake
 * scroll items and refreshes that tab. All fake objects carry the tutorial id.
 */
using JasonReflection;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Init gear enhancement data
/// </summary>
[System.Serializable]
public class NewFteStep_EnhanceDataInit : StepAction
{
    private NewFteRewards.GearData m_gearDataInList;
    private Dictionary<int, NewFteRewards.ItemData> m_gearDatasInScroll;

    public NewFteStep_EnhanceDataInit(NewFteDisplayData data)
        : base(data)
    {
        m_gearDatasInScroll = new Dictionary<int, NewFteRewards.ItemData>();
    }

    [JasonDataAttribute("InList")]
    public virtual NewFteRewards.GearData GearDataInList
    {
        get { return m_gearDataInList; }
        set { m_gearDataInList = value; }
    }

    [JasonDataAttribute("InScroll")]
    public virtual Dictionary<int, NewFteRewards.ItemData> GearDataInScroll
    {
        get { return m_gearDatasInScroll; }
        set { m_gearDatasInScroll = value; }
    }

    public override void Begin(int fteID, NewFteStep fteStep)
    {
        HashObject orgFteData = fteStep.StepData.OrgData;
        HashObject initItemsCount = orgFteData[".Init"];
        HashObject dataParams = initItemsCount["Datas"];

        // When the reflection pass fails, Begin returns without calling base.Begin, so the step
        // never starts.
        if (!JasonConvertHelper.ParseToObjectOnce(this, dataParams))
            return;

        // enhance data
        GearData gearDatas = GearData.Instance();
        Arm arm = NewFteRewards.FakeGearArm(m_gearDataInList);
        arm.belongFteId = fteID;
        // Replaces the arm list with the single fake arm and selects index 0, so CurrentArm
        // becomes that arm.
        gearDatas.Arms = new Arm[] { arm  };
        gearDatas.CurrentArmIndex = 0;
        GearManager.Instance().GearWeaponry.AddArm(arm);

        // scroll
        MenuMgr menuMgr = MenuMgr.getInstance();
        ArmMenu menu = menuMgr.getMenu("ArmMenu") as ArmMenu;
        // Without an ArmMenu the fake arm is still registered; only the tab refresh is skipped.
        if (!menu)
        {
            base.Begin(fteID, fteStep);
            return;
        }

        GearSkillEnhancement skillEnhancementCon = null;
        // Stops at the first tab item that casts to GearSkillEnhancement, and stays null if none
        // match.
        for (int i = 0; i != menu.tabControl.Items.Length && skillEnhancementCon == null; i++)
            skillEnhancementCon = menu.tabControl.Items[i] as GearSkillEnhancement;

        if (null != skillEnhancementCon)
        {
            // Only the values are used: each one adds itemCount of itemId as a fake item tagged
            // with fteID.
            foreach (int key in m_gearDatasInScroll.Keys)
            {
                NewFteRewards.ItemData data = m_gearDatasInScroll[key];
                MyItems.instance().AddFteFakeItem(data.itemId, data.itemCount, fteID);
            }

            GearStoneSelect select = skillEnhancementCon.StoneSelect;
            // Runs after the fake items have been added to MyItems.
            select.UpdateCurrent();

            if (null != skillEnhancementCon.armInformationItem)
                skillEnhancementCon.armInformationItem.Data = GearData.Instance().CurrentArm;
        }

        base.Begin(fteID, fteStep);
    }

    protected override void OnBeginDone()
    {
        Done();
    }

    protected override void Done()
    {
        base.Done();
    }

    public override void Active(bool active)
    {
        base.Active(active);
    }

}
