/*
 * Reads step and slice from merged data; a step of zero is treated as unset and becomes 200.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BIVO : FTEBaseVO
{
    public int step;
    public int slice ;

    public virtual void Init ( object data  )
    {
        this.mergeDataFrom(data);
        step = getInt("step");
        slice = getInt("slice");
        if (step==0)
        {
            step = 200;
        }
    }
}
