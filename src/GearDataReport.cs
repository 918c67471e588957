/*
 * Shows the troop stats that come from equipment, for the local knight against the enemy knight,
 * in a GearTroopTable. Init labels the table's four columns. OnPush reads both knights from the
 * GearReport singleton and runs each knight's Arms through Calculate and then Format. It then
 * hands the result of Minus on the two dictionaries to the table, which rebuilds its rows.
 * OnPopOver releases those rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GearDataReport : TabContentUIObject
{
    public GearTroopTable table;

    public override void Init()
    {
        table.Init();
        table.attack.txt = global::Datas.getArString("Gear.EquipmentAttributeAttack");
        table.life.txt = global::Datas.getArString("Gear.EquipmentAttributeLife");
        table.speed.txt = global::Datas.getArString("Gear.EquipmentAttributeSpeed");
        table.load.txt = global::Datas.getArString("Gear.EquipmentAttributeLoad");
    }

    public override void OnPush(object param)
    {
        Knight selfKnight = GearReport.Instance().Self;
        Knight enemyKnight = GearReport.Instance().Enemy;
        // If either knight is missing, the method returns before touching the table, so it keeps
        // whatever rows it built last time.
        if (null == selfKnight)
            return;
        if (null == enemyKnight)
            return;

        Dictionary<int, GearTroopItem.GearTroopItemData> aSelf =
            GearReport.Instance().Format(GearReport.Instance().Calculate(selfKnight.Arms));
        Dictionary<int, GearTroopItem.GearTroopItemData> aEnemy =
            GearReport.Instance().Format(GearReport.Instance().Calculate(enemyKnight.Arms));

        // Assigning Datas runs the table's Refresh, so the rows are rebuilt here; the table's
        // OnPush that follows has an empty body.
        table.Datas = GearReport.Instance().Minus(aSelf, aEnemy);
        table.OnPush();
    }

    public override void OnPop()
    {
    }

    public override void OnPopOver()
    {
        table.DestroyResource();
    }

    public override void OnSelect()
    {
    }

    public override void Update()
    {
        table.Update();
    }

    public override int Draw()
    {
        table.Draw();
        return 0;
    }
}
