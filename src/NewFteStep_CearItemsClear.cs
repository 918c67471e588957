/*
 * Tutorial step action that removes arms with a negative PlayerID from the gear weaponry, the same
 * marker the upgrade step's gear list uses for fake arms. It then begins the base step and
 * finishes it through OnBeginDone.
 */
using System;
using System.Collections.Generic;
using JasonReflection;
using UnityEngine;

/// <summary>
/// Remove fake gear arms
/// </summary>
[System.Serializable]
public class NewFteStep_CearItemsClear : StepAction
{
    public NewFteStep_CearItemsClear(NewFteDisplayData data)
        : base(data)
    {

    }

    public override void Begin(int fteID, NewFteStep fteStep)
    {
        List<Arm> arms = GearManager.Instance().GearWeaponry.GetArms();
        foreach (Arm arm in arms)
        {
            if (arm.PlayerID < 0)
            {
                GearManager.Instance().GearWeaponry.RemoveArm(arm);
            }
        }

        base.Begin(fteID, fteStep);
    }

    protected override void OnBeginDone()
    {
        Done();
    } 
}
