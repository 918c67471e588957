/*
 * Shows the local and enemy knights side by side in two KnightViewPorts, passing Init, Update and
 * Draw on to both. OnPush takes both knights from the GearReport singleton. It assigns them only
 * when both exist and the enemy's IsIDValid returns true; otherwise both views keep their previous
 * knights.
 */
using UnityEngine;
using System;

[Serializable]
public class GearKnightReport : TabContentUIObject
{
    public KnightViewPort selfview;
    public KnightViewPort enemyview;

    public override void Init()
    {
        selfview.Init();
        enemyview.Init();
    }

    public override void Update()
    {
        selfview.Update();
        enemyview.Update();
    }

    public override int Draw()
    {
        selfview.Draw();
        enemyview.Draw();

        return 0;
    }

    public override void OnPush(object param)
    {
        Knight selfKnight = GearReport.Instance().Self;
        Knight enemyKnight = GearReport.Instance().Enemy;
        if (null == selfKnight)
            return;
        if (null == enemyKnight)
            return;

        // An enemy with an invalid ID also blocks the self view from updating, because both
        // assignments sit below this check.
        if (enemyKnight.IsIDValid() == false)
            return;

        selfview.TheKnight = selfKnight;
        enemyview.TheKnight = enemyKnight;
    }

    public override void OnPop()
    {
    }

    public override void OnPopOver()
    {
    }

    public override void OnSelect()
    {
    }
}
