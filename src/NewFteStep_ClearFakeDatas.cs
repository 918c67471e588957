/*
 * Tutorial step action that trims the fake data recorded for the current tutorial id before
 * beginning the base step, then completes as soon as beginning is done.
 */
using System;
using JasonReflection;
using UnityEngine;

/// <summary>
/// clear all fake datas
/// </summary>
[System.Serializable]
public class NewFteStep_ClearFakeDatas : StepAction
{

    public NewFteStep_ClearFakeDatas(NewFteDisplayData data)
        : base(data)
    {

    }

    public override void Begin(int fteID, NewFteStep fteStep)
    {
        NewFteFakeDatasMgr.Instance().TrimFteFakeDatas(fteID);
        base.Begin(fteID, fteStep);
    }

    protected override void OnBeginDone()
    {
        Done();
    }

}
