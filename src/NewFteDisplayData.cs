/*
 * Holds the on-screen guidance for one tutorial step (dialog, arrow, highlight, drag indicator,
 * traced objects and a wait time) and fills it from that step's JSON. BuildFromJson creates an
 * instance and calls ParseJson. ParseJson copies each group of fields only when the group's
 * leading key is present, so absent groups keep their defaults.
 */
using System;
using JasonReflection;
using UnityEngine;

[System.Serializable]
public class NewFteDisplayData
{
    public bool hasDialog;
    public string dialogAvatar;
    public string dialogContent;
    public string dialogLayout;

    public bool hasArrow;
    public string arrowLayout;

    public bool hasHighlight;
    public string highLightLayout;

    public bool hasDragIndicator;
    public string indicateText;

    public string traceObjName;
    public string traceObjType;

    public string dragDroppedTargetName;
    public string dragTraceTargetType;
    public string dragTraceSourceType;

    public UIObject traceObj;

    public float waitTime;

    public NewFteDisplayData()
    {
        // This default survives parsing, because ParseJson never assigns traceObjType.
        traceObjType = "UIObject";
    }

    #region parse json to object
    public static NewFteDisplayData BuildFromJson(HashObject jsonData)
    {
        NewFteDisplayData data = new NewFteDisplayData();
        data.ParseJson(jsonData);

        return data;
    }
    private void ParseJson(HashObject jsonData)
    {
        // Companion keys such as DialogAvatar are read only when HasDialog exists. A group whose
        // flag key is missing keeps null strings and false, even if its other keys are present.
        if (null != jsonData["HasDialog"])
        {
            hasDialog = _Global.GetBoolean(jsonData["HasDialog"]);
            dialogAvatar = _Global.GetString(jsonData["DialogAvatar"]);
            dialogContent = _Global.GetString(jsonData["DialogContent"]);
            // The key read from JSON is replaced by the result of Datas.getArString, so
            // dialogContent ends up holding the converted text; indicateText is handled the same
            // way.
            dialogContent = Datas.getArString(dialogContent);
            dialogLayout = _Global.GetString(jsonData["DialogLayout"]);
        }

        if (null != jsonData["HasGuideArrow"])
        {
            hasArrow = _Global.GetBoolean(jsonData["HasGuideArrow"]);
            arrowLayout = _Global.GetString(jsonData["GuideArrowLayout"]);
        }

        if (null != jsonData["HasHighlightBorder"])
        {
            hasHighlight = _Global.GetBoolean(jsonData["HasHighlightBorder"]);
            highLightLayout = _Global.GetString(jsonData["HighlightLayout"]);
        }

        if (null != jsonData["TraceUIObject"])
            traceObjName = _Global.GetString(jsonData["TraceUIObject"]);


        if (null != jsonData["HasDragIndicator"])
        {
            hasDragIndicator = _Global.GetBoolean(jsonData["HasDragIndicator"]);
            indicateText = _Global.GetString(jsonData["IndicatorText"]);
            indicateText = Datas.getArString(indicateText);
        }

        // Both trace types are read only when the dropped-target name key exists.
        if (null != jsonData["TraceDragDroppedTargetObj"])
        {
            dragDroppedTargetName = _Global.GetString(jsonData["TraceDragDroppedTargetObj"]);
            dragTraceTargetType = _Global.GetString(jsonData["TraceTargetType"]);
            dragTraceSourceType = _Global.GetString(jsonData["TraceSourceType"]);
        }

        // traceObj is never read from JSON; parsing always leaves it null.
        traceObj = null;
        // waitTime stays 0 when the key is absent.
        if (null != jsonData["WaitTime"])
            waitTime = _Global.FLOAT(jsonData["WaitTime"].Value);
    }
    #endregion

}
