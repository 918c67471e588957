/*
 * Describes one tutorial step parsed from a JSON HashObject: identity, skip and
 * server-notification flags, fake and real rewards, open and complete conditions, guide action and
 * display data. The parsing constructor first resets defaults. ParseJson then keeps the raw
 * object, runs the reflection pass that fills attribute-marked properties, and sets the base
 * fields by hand. Steps that need canned server replies look them up by call name through
 * FindServerMsgReplay.
 */
using UnityEngine;
using System;
using JasonReflection;
using System.Collections.Generic;

#region class definition
[System.Serializable]
public class NewFteStepData
{
    public int id;  // id 
    public string name; // name
    public bool isCanSkip; // can skip this step
    public bool isNotifyServer; // need notify server or not
    public UnityScript.Lang.Array needSkipPhps; // nned skip php names
    public NewFteRewards fakeFreeItems; // free items 
    public NewFteRewards realRewards; // real rewards
    public NewFteConditions openConditions; // open condition
    public NewFteConditions completeConditions; // complete condition
    public string guideAction; // each step corrsponding action
    public NewFteDisplayData displayData; // Fte graph tip data 

    // if need server cooperation, these data we will save (id, hashobj)
    private Dictionary<string, HashObject> m_dicHashLocalServerReplay;
    /// <summary>
    /// Filled by JasonConvertHelper from the NetServerReturn key during ParseJson, which may
    /// replace the dictionary the constructor created.
    /// </summary>
    [JasonDataAttribute("NetServerReturn")]
    public virtual Dictionary<string, HashObject> DicHashLocalServerReplay
    {
        get { return m_dicHashLocalServerReplay; }
        set { m_dicHashLocalServerReplay = value; }
    }
    public virtual HashObject FindServerMsgReplay(string phpInvoke)
    {
        // Returns null both for an unknown name and for a name already cleared by
        // ClearServerMsgReplay.
        if (m_dicHashLocalServerReplay.ContainsKey(phpInvoke))
            return m_dicHashLocalServerReplay[phpInvoke];

        return null;
    }
    public virtual void ClearServerMsgReplay(string phpInvoke)
    {
        if (m_dicHashLocalServerReplay.ContainsKey(phpInvoke))
            m_dicHashLocalServerReplay[phpInvoke] = null;
    }

    // org data 
    private HashObject m_orgData;
    /// <summary>
    /// Raw JSON of the step, kept so that step actions can read extra sections such as .Init after
    /// parsing.
    /// </summary>
    public virtual HashObject OrgData
    {
        get { return m_orgData; }
    }
    #endregion

    public NewFteStepData()
    {
        m_dicHashLocalServerReplay = new Dictionary<string, HashObject>();
        InitVariables();
    }
    public NewFteStepData(HashObject jsonData)
    {
        m_dicHashLocalServerReplay = new Dictionary<string, HashObject>();
        InitVariables();
        ParseJson(jsonData);
    }

    private void ParseJson(HashObject jsonData)
    {
        m_orgData = jsonData;

        // default props
        id = _Global.INT32(jsonData["Id"]);
        name = _Global.GetString(jsonData["Name"]);

        // spec type props 
        JasonConvertHelper.ParseToObjectOnce(this, jsonData);

        // didn't use jason convert, just handle the base props
        isCanSkip = _Global.GetBoolean(jsonData["IsCanSkip"]);
        // These assignments run after the reflection pass, so their values override anything it
        // set on the same members.
        isNotifyServer = _Global.GetBoolean(jsonData["IsNotifyServer"]);
        needSkipPhps = _Global.GetObjectValues(jsonData["SkipPhpNames"]);
        fakeFreeItems = NewFteRewards.BuildFromJson(jsonData["FakeDatas"]);
        HashObject tempHashObj = jsonData["OpenConditions"];
        openConditions = NewFteConditions.BuildFromJson(tempHashObj);
        tempHashObj = jsonData["CompleteConditions"];
        completeConditions = NewFteConditions.BuildFromJson(tempHashObj);
        realRewards = NewFteRewards.BuildFromJson(jsonData["Rewards"]);
        guideAction = _Global.GetString(jsonData["GuideAction"]);

        // Display data reads its keys from the whole step object, not from a nested section.
        displayData = NewFteDisplayData.BuildFromJson(jsonData);
    }
    
    public virtual void MergeFromServer(HashObject seed)
    {

    }

    private void InitVariables()
    {
        // Fields not reset here, such as openConditions and displayData, keep their type defaults
        // until ParseJson runs.
        id = -1;
        name = string.Empty;
        prevId = -1;
        nextId = -1;
        isCanSkip = false;
        isNotifyServer = false;
        needSkipPhps = new UnityScript.Lang.Array();
        fakeFreeItems = null;
        realRewards = null;
        completeConditions = null;
        guideAction = string.Empty;
    }
    int prevId;
    int nextId;
}
