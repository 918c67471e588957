/*
 * Tutorial step action that stages a gear level-up demo the same way the enhancement init step
 * does. It parses .Init.Datas into InList and InScroll and installs one fake arm as the current
 * and only GearData arm. When ArmMenu has a StrengthenTab, it adds the scroll entries as fake
 * items tagged with the tutorial id and points the tab at the fake arm.
 */
using JasonReflection;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Init gear level up data
/// </summary>
[System.Serializable]
public class NewFteStep_LevelupDataInit : StepAction
{
    private NewFteRewards.GearData m_gearDataInList;
    private Dictionary<int, NewFteRewards.ItemData> m_gearDatasInScroll;

    public NewFteStep_LevelupDataInit(NewFteDisplayData data)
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

        // A failed parse returns before base.Begin, which leaves the step unstarted.
        if (!JasonConvertHelper.ParseToObjectOnce(this, dataParams))
            return;

        // enhance data
        GearData gearDatas = GearData.Instance();
        Arm arm = NewFteRewards.FakeGearArm(m_gearDataInList);
        arm.belongFteId = fteID;
        gearDatas.Arms = new Arm[] { arm };
        gearDatas.CurrentArmIndex = 0;
        GearManager.Instance().GearWeaponry.AddArm(arm);

        MenuMgr menuMgr = MenuMgr.getInstance();
        ArmMenu menu = menuMgr.getMenu("ArmMenu") as ArmMenu;
        // With no ArmMenu, the fake arm stays registered and only the tab update is skipped.
        if (!menu)
        {
            base.Begin(fteID, fteStep);
            return;
        }

        // enhance tab
        StrengthenTab enhanceCon = null;
        // Takes the first StrengthenTab among the tab items.
        for (int i = 0; i != menu.tabControl.Items.Length && enhanceCon == null; i++)
            enhanceCon = menu.tabControl.Items[i] as StrengthenTab;

        if (null != enhanceCon)
        {
            foreach (int key in m_gearDatasInScroll.Keys)
            {
                NewFteRewards.ItemData data = m_gearDatasInScroll[key];
                MyItems.instance().AddFteFakeItem(data.itemId, data.itemCount, fteID);
            }

            // CurrentArm is the fake arm, because index 0 of the one-element array was just
            // selected.
            enhanceCon.Data = GearData.Instance().CurrentArm;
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
