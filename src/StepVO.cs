/*
 * Describes one step of a step sequence parsed from a raw table. It covers timing, next and roll
 * targets, mask, camera focus, in and out effects built by Effect.createEffect, the uiElements
 * list and optional BI data. setStep then fills defaults that depend on the step number.
 * itemVOCreater names ElementVO as the item type for the uiElements key.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StepVO : FTEBaseVO
{
    public string type ;
    public int curStep ;
    public int nextStep ;
    public UnityScript.Lang.Array nextSteps ;
    public int rollStep ;
    public float time2Next ;
    public float fadeInTime ;
    public float fadeOutTime ;
    public bool touchNext ;
    public Effect fadeInEffect ;
    public Effect fadeOutEffect ;
    public bool showMask = true ;
    public float maskAlpha ;
    public UnityScript.Lang.Array uiElements ;
    public System.Object data ;
    public bool focusCamera ;
    public int focusSlotId ;
    public bool showNext = true ;

    //--BI--
    public BIVO biVO ;
    
    public override void mergeDataFrom ( object src  )
    {
        base.mergeDataFrom(src);
        type = getString("type");
        curStep = getInt("step");
        nextStep = getInt("nextStep");
        nextSteps = getList("nextSteps");
        time2Next = getFloat("time2Next");
        // An absent mask key gives an alpha of 0.5, and a present one is read as a float.
        if ((src as Hashtable)["mask"] != null)
        {
            maskAlpha = getFloat("mask");
        }
        else
        {
            maskAlpha = 0.5f;
        }
        // On when the key exists and is not the boolean false, so 0 or "no" still count as true.
        touchNext = (src as Hashtable)["touchNext"] != null && !object.Equals((src as Hashtable)["touchNext"], false);
        // Each effect's duration comes from the time key inside its own table.
        fadeInTime = getFloat("inEffect.time");
        fadeOutTime = getFloat("outEffect.time");
        fadeInEffect = Effect.createEffect(getValue("inEffect"));
        fadeOutEffect = Effect.createEffect(getValue("outEffect"));
        rollStep = getInt("rollStep");
        // showMask and showNext stay true unless given a boolean false, while focusCamera needs a
        // boolean true.
        showMask = !object.Equals(getValue("showMask"), false);
        focusCamera = object.Equals(getValue("focusCamera"), true);
        focusSlotId = getInt("focusSlotId");
        showNext = !object.Equals(getValue("showNext"), false);
        uiElements = getList("uiElements");
        data = rawData["data"];

        // biVO is built only when a BI sub-table is present.
        if (((Hashtable)src)["BI"] != null)
        {
            biVO = new BIVO();
            biVO.Init(((Hashtable)src)["BI"]);
        }
    }
    
    public virtual void setStep (  int curStep  )
    {
        this.curStep = curStep;
        // Zero means unset. For example, setStep(5) with neither value set gives nextStep 6 and
        // rollStep 5.
        if (nextStep == 0)
        {
            nextStep = curStep + 1;
        }
        if (rollStep == 0)
        {
            rollStep = curStep;
        }
    }
    
    public override FTEBaseVO itemVOCreater ( System.String key  )
    {
        FTEBaseVO value = null;
        switch (key) {
        case "uiElements":
        {
            value = new ElementVO();
            break;
        }
        }
        // Keys other than uiElements yield null.
        return value;
    }
}
