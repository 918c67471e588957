/*
 * Tutorial step action that stages a gear level-upgrade demo. After parsing .Init.Datas into
 * InList and InScroll, it installs a fake arm as the only GearData arm. When ArmMenu has a
 * GearArmLevelUpgrade tab, it creates one more fake arm per InScroll entry and gives the tab's arm
 * selector a list built from the weaponry. Every fake arm is tagged with the tutorial id.
 */
using System;
using System.Collections.Generic;
using JasonReflection;
using UnityEngine;

/// <summary>
/// Init upgrade data
/// </summary>
[System.Serializable]
public class NewFteStep_UpgradeDataInit : StepAction
{
    private NewFteRewards.GearData m_gearDataInList;
    /// <summary>
    /// Unlike in the level-up and enhancement steps, scroll entries here are gear and become arms
    /// rather than items.
    /// </summary>
    private Dictionary<int, NewFteRewards.GearData> m_gearDatasInScroll;

    public NewFteStep_UpgradeDataInit(NewFteDisplayData data)
        : base(data)
    {
        m_gearDatasInScroll = new Dictionary<int, NewFteRewards.GearData>();
    }

    [JasonDataAttribute("InList")]
    public virtual NewFteRewards.GearData GearDataInList
    {
        get { return m_gearDataInList; }
        set { m_gearDataInList = value; }
    }

    [JasonDataAttribute("InScroll")]
    public virtual Dictionary<int, NewFteRewards.GearData> GearDataInScroll
    {
        get { return m_gearDatasInScroll; }
        set { m_gearDatasInScroll = value; }
    }

    public override void Begin(int fteID, NewFteStep fteStep)
    {
        HashObject orgFteData = fteStep.StepData.OrgData;
        HashObject initItemsCount = orgFteData[".Init"];
        HashObject dataParams = initItemsCount["Datas"];

        if (!JasonConvertHelper.ParseToObjectOnce(this, dataParams))
            return;

        GearData gearDatas = GearData.Instance();
        Arm arm = NewFteRewards.FakeGearArm(m_gearDataInList);
        arm.belongFteId = fteID;

        gearDatas.Arms = new Arm[] { arm };
        gearDatas.CurrentArmIndex = 0;
        GearManager.Instance().GearWeaponry.AddArm(arm);

        MenuMgr menuMgr = MenuMgr.getInstance();
        ArmMenu menu = menuMgr.getMenu("ArmMenu") as ArmMenu;
        // Without an ArmMenu, no scroll arms are created and only the installed arm is registered.
        if (!menu)
        {
            base.Begin(fteID, fteStep);
            return;
        }

        GearArmLevelUpgrade upgradeCon = null;
        for (int i = 0; i != menu.tabControl.Items.Length && upgradeCon == null; i++)
            upgradeCon = menu.tabControl.Items[i] as GearArmLevelUpgrade;

        if (null != upgradeCon)
        {
            GearArmSelect gearSelect = upgradeCon.ArmSelect;

            // Each entry becomes its own fake arm in the weaponry; the keys are not used.
            foreach (int key in m_gearDatasInScroll.Keys)
            {
                NewFteRewards.GearData data = m_gearDatasInScroll[key];
                Arm arms = NewFteRewards.FakeGearArm(data);
                arms.belongFteId = fteID;
                GearManager.Instance().GearWeaponry.AddArm(arms);
            }

            // The delegate captures arm and rescans the weaponry each time it is called. It lists
            // arms with a negative PlayerID except the installed one, so the current arm is never
            // offered as a choice.
            gearSelect.GearListDelegate = delegate()
            {
                List<Arm> retList = new List<Arm>();
                foreach (Arm arm2 in GearManager.Instance().GearWeaponry.GetArms())
                {
                    if (arm2.PlayerID < 0 && arm2.PlayerID != arm.PlayerID)
                        retList.Add(arm2);
                }
                return retList;
            };

            gearSelect.UpdateCurrent();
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
