/*
 * Runs one tutorial step by building a guide action from the step's guideAction name and passing
 * that action's completion on to whoever owns the step. It also parses tutorial rewards and builds
 * fake gear and knight records from them. NewFteStep.Begin picks a StepAction subclass and wires
 * that action's done callable to NewFteStep.Done, which calls the step's own done callable with
 * the step. In Begin, a StepAction shows its dialog, arrow and highlight; its timer then runs
 * OnBeginDone, where subclasses hook user input; in Done it removes its guides before calling
 * back. NewFteRewards turns reward JSON into item, gear and knight lists, and its static helpers
 * build the hash data the game's own parsers read.
 */
using System;

using Boo.Lang;
using JasonReflection;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Rewards one tutorial hands out, built from JSON by BuildFromJson; each list stays null when its
/// key is absent from the data.
/// </summary>
[Serializable]
public class NewFteRewards : object
{
    public int gems;

    public int gameMoneys;

    public int exps;

    public System.Collections.Generic.List<NewFteRewards.ItemData> itemDatas;

    public System.Collections.Generic.List<NewFteRewards.GearData> gearDatas;

    public System.Collections.Generic.List<NewFteRewards.KnightData> knightDatas;

    /// <summary>
    /// Source of unique ids for fake gears that have no player id; FakeGearArm uses a value and
    /// then increments it, so the first fake arm gets -1000000000 and the next gets -999999999.
    /// </summary>
    [NonSerialized()]
    static int fakeGearUniqId = -1000000000;

    public NewFteRewards()
    {
    }

    /// <summary>
    /// Returns null when the parser yields no object; otherwise the object-taking overload does the
    /// work.
    /// </summary>
    public static NewFteRewards BuildFromJson(string jsonString)
    {
        HashObject hashObject = JSONParse.defaultInst().Parse(jsonString);
        if (null != hashObject)
        {
            return BuildFromJson(hashObject);
        }
        return null;
    }

    public static NewFteRewards BuildFromJson(HashObject jsonData)
    {
        if (null == jsonData)
        {
            return null;
        }
        NewFteRewards newFteRewards = new NewFteRewards();
        newFteRewards.ParseJson(jsonData);
        return newFteRewards;
    }

    /// <summary>
    /// gems, gameMoneys and exps are reset to zero and are not read from jsonData. "Items", "Gears"
    /// and "Knights" are each read as a hash whose values are the entries, taken in the order
    /// _Global.GetObjectValues returns them.
    /// </summary>
    void ParseJson(HashObject jsonData)
    {
        gems = 0;
        gameMoneys = 0;
        exps = 0;
        if (null != jsonData["Items"])
        {
            itemDatas = new System.Collections.Generic.List<ItemData>();
            UnityScript.Lang.Array array = _Global.GetObjectValues((jsonData["Items"] as HashObject));
            
			foreach (object value in array)
            {
                HashObject hashObject = ((HashObject)value);
                var itemData = new ItemData();
                itemData.itemId = _Global.INT32(hashObject["ItemId"]);
                itemData.itemCount = _Global.INT32(hashObject["ItemCount"]);
                itemDatas.Add(itemData);
            }
        }

        if (null != jsonData["Gears"])
        {
            gearDatas = new System.Collections.Generic.List<GearData>();
            UnityScript.Lang.Array array2 = _Global.GetObjectValues((jsonData["Gears"] as HashObject));
            
			foreach (object value in array2)
            {
                HashObject hashObject = ((HashObject)value);
                var gearData = new GearData();
                // The reflective pass fills attributed fields such as GearPlayerId when present.
                // The explicit reads below then overwrite the id, count, levels and skills from
                // their own keys.
                JasonReflection.JasonConvertHelper.ParseToObjectOnce(gearData, hashObject);
                gearData.gearId = _Global.INT32(hashObject["GearId"]);
                gearData.gearCount = _Global.INT32(hashObject["GearCount"]);
                gearData.gearStarLevel = _Global.INT32(hashObject["GearStarLevel"]);
                gearData.gearSkillLevel = _Global.INT32(hashObject["GearSkillLevel"]);
                // Always four slots, filled from GearSkill1 to GearSkill4; FakeGearArm reads
                // exactly indices 0 to 3.
                gearData.skillIds = new int[4];
                gearData.skillIds[0] = _Global.INT32(hashObject["GearSkill1"]);
                gearData.skillIds[1] = _Global.INT32(hashObject["GearSkill2"]);
                gearData.skillIds[2] = _Global.INT32(hashObject["GearSkill3"]);
                gearData.skillIds[3] = _Global.INT32(hashObject["GearSkill4"]);
                gearDatas.Add(gearData);
            }
        }

        if (null != jsonData["Knights"])
        {
            knightDatas = new System.Collections.Generic.List<KnightData>();
            UnityScript.Lang.Array array3 = _Global.GetObjectValues((jsonData["Knights"] as HashObject));
            
			foreach (object value in array3)
            {
                HashObject hashObject = ((HashObject)value);
                var knightData = new KnightData();
                knightData.knightId = _Global.INT32(hashObject["KnightId"]);
                knightData.knightLevel = _Global.INT32(hashObject["KnightLevel"]);
                knightDatas.Add(knightData);
            }
        }
    }

    /// <summary>
    /// Builds an Arm for display from a gear reward. It starts from GearGDS's hash for the type and
    /// star level, sets uid and gid, fills stats through FillArmSeed, adds four skill entries, and
    /// parses the result with the Arm's IParser.
    /// </summary>
    public static Arm FakeGearArm(GearData gearData)
    {
        int gearTypeId = gearData.gearId;
        int starLevel = gearData.gearStarLevel;
        int skillLevel = gearData.gearSkillLevel;
        var hashObject = GearGDS.instance().GetArmHashObject(gearTypeId, starLevel);
        // -1 is GearData's constructor default, so a gear whose data carried no player id gets a
        // fake uid from the static counter.
        if (gearData.gearPlayerId != -1)
        {
            hashObject["uid"] = new HashObject(gearData.gearPlayerId);
        }
        else
        {
            hashObject["uid"] = new HashObject(fakeGearUniqId++);
        }
        hashObject["gid"] = new HashObject(gearTypeId);
        hashObject = FillArmSeed(hashObject, gearTypeId, starLevel, skillLevel);
        hashObject["s"] = new HashObject();
        // Writes skill entries a0 to a3 under "s". Each has i as the skill id, p as the position
        // from 1 to 4, and s as 0; for example, skillIds[2] goes to "a2" with p = 3.
        var i = 0;while (i < 4)
        {
            var hashObject2 = new HashObject();
            hashObject2["i"] = new HashObject(gearData.skillIds[i]);
            hashObject2["p"] = new HashObject(i + 1);
            hashObject2["s"] = new HashObject(0);
            hashObject["s"]["a" + i] = hashObject2;++i;
        }
        var arm = new Arm();
        (arm as IParser).Parse(hashObject);
        return arm;
    }

    /// <summary>
    /// Writes the stat keys into armSeed itself and returns that same object, so the caller's hash
    /// is changed in place. Attack, life, troop and experience depend on the star level; picture,
    /// rarity, type and to-experience depend only on the gear type.
    /// </summary>
    public static HashObject FillArmSeed(HashObject armSeed, int gearTypeId, int starLevel, int skillLevel)
    {
        armSeed["p"] = new HashObject(GearGDS.instance().GetPic(gearTypeId));
        armSeed["r"] = new HashObject(GearGDS.instance().GetRare(gearTypeId));
        armSeed["t"] = new HashObject(GearGDS.instance().GetType(gearTypeId));
        armSeed["at"] = new HashObject(GearGDS.instance().GetAttack(gearTypeId, starLevel));
        armSeed["hp"] = new HashObject(GearGDS.instance().GetLife(gearTypeId, starLevel));
        armSeed["il"] = new HashObject(false);
        armSeed["ls"] = new HashObject(starLevel);
        armSeed["tr"] = new HashObject(GearGDS.instance().GetTroop(gearTypeId, starLevel));
        armSeed["cl"] = new HashObject(skillLevel);
        armSeed["ce"] = new HashObject(GearGDS.instance().GetExperence(gearTypeId, starLevel));
        armSeed["te"] = new HashObject(GearGDS.instance().GetToExperence(gearTypeId));
        armSeed["knight"] = new HashObject(0);
        armSeed["status"] = new HashObject(0);
        return armSeed;
    }

    /// <summary>
    /// Builds a knight record for the current city in which every value is a string. The knight
    /// name is the text "1", energy is "100" and status is "1".
    /// </summary>
    public static HashObject FakeKnight(KnightData knightData)
    {
        var num = GameMain.instance().getCurCityId();
        var hashObject = new HashObject();
        hashObject["cityId"] = new HashObject(num + string.Empty);
        hashObject["knightId"] = new HashObject(knightData.knightId + string.Empty);
        hashObject["knightName"] = new HashObject(1 + string.Empty);
        hashObject["knightLevel"] = new HashObject(knightData.knightLevel + string.Empty);
        // Experience is the sum of 20·i for i from 1 to level − 1. Level 4 gives 20 + 40 + 60 =
        // 120; level 1 or below gives 0.
        var k = 0;var i = 1;
        while (i < knightData.knightLevel)
        {
            k += i * 20;
            ++i;
        }
        var num2 = k;
        hashObject["experience"] = new HashObject(num2 + string.Empty);
        hashObject["knightEnergy"] = new HashObject(100 + string.Empty);
        hashObject["knightStatus"] = new HashObject(1 + string.Empty);
        return hashObject;
    }
    [Serializable]
    public class ItemData : object
    {
        [JasonDataAttribute("ItemId")]
        public int itemId;

        public int itemType;

        [JasonDataAttribute("ItemCount")]
        public int itemCount;

        public ItemData()
        {
        }
    }

    /// <summary>
    /// Gear entry of a reward; gearPlayerId starts at -1 so that FakeGearArm can tell when no
    /// player id was given.
    /// </summary>
    [Serializable]
    public class GearData : object
    {
        [JasonDataAttribute("GearId")]
        public int gearId;

        [JasonDataAttribute("GearCount")]
        public int gearCount;

        [JasonDataAttribute("GearStarLevel")]
        public int gearStarLevel;

        [JasonDataAttribute("GearSkillLevel")]
        public int gearSkillLevel;

        [JasonDataAttribute("GearPlayerId")]
        public int gearPlayerId;

        [JasonDataAttribute("GearSkill")]
        public int[] skillIds;

        public GearData()
        {
            this.gearPlayerId = -1;
        }
    }

    [Serializable]
    public class KnightData : object
    {
        public int knightId;

        public int knightLevel;
    }
}

/// <summary>
/// Step of a running tutorial: it owns one StepAction and reports to its done callable when that
/// action finishes.
/// </summary>
[Serializable]
public class NewFteStep : object
{
    NewFteStepData stepData;

    StepAction actionEntity;

    ICallable doneDelegate;

    public NewFteStep(NewFteStepData data)
    {
        stepData = data;
    }

    public virtual NewFteStepData StepData
    {
        get
        {
            return stepData;
        }
    }

    /// <summary>
    /// False while there is no action, including when Begin met an unknown guideAction name or null
    /// step data.
    /// </summary>
    public virtual bool IsDone
    {
        get
        {
            if (null != actionEntity)
            {
                return actionEntity.IsDone;
            }
            return false;
        }
    }

    public virtual StepAction Action
    {
        get
        {
            return actionEntity;
        }
    }

    /// <summary>
    /// Any name outside the cases leaves actionEntity null. No action starts, and nothing here ever
    /// calls Done for such a step.
    /// </summary>
    public virtual void Begin(int fteID)
    {
        if (null == stepData)
        {
            _Global.Log("Null fte step data!!!");
            return;
        }
        var guideAction = stepData.guideAction;
        switch (guideAction)
        {
            case "ShowDialog":
                actionEntity = new ActionShowDialog(stepData.displayData);
                break;
            case "GuideButton":
                actionEntity = new GuideControlValueChanged(stepData.displayData);
                break;
            case "GuideDragDrop":
                actionEntity = new GuideDragDropped(stepData.displayData);
                break;
            case "ShowTabFlag":
                actionEntity = new ActionShowTabFlag(stepData.displayData);
                break;
            case "GearUpgradeInit":
                actionEntity = new NewFteStep_UpgradeDataInit(stepData.displayData);
                break;
            case "GearEnhanceInit":
                actionEntity = new NewFteStep_EnhanceDataInit(stepData.displayData);
                break;
            case "GearLevelupInit":
                actionEntity = new NewFteStep_LevelupDataInit(stepData.displayData);
                break;
            case "GearItemsClear":
                actionEntity = new NewFteStep_CearItemsClear(stepData.displayData);
                break;
            case "ClearFakeDatas":
                actionEntity = new NewFteStep_ClearFakeDatas(stepData.displayData);
                break;
            case "WaitTime":
                actionEntity = new ActionTimeWait(stepData.displayData);
                break;
        }
        if (null != actionEntity)
        {
            // The action's completion is routed through Done below, so the step's owner is called
            // with this step rather than with the action.
            actionEntity.doneDelegate = new CompilerGenerated.NoArgHandler(Done);
            actionEntity.Begin(fteID, this);
        }
    }

    /// <summary>
    /// Looks up a canned server reply for the given request name in the step's data.
    /// </summary>
    public virtual HashObject FindServerMsgReplay(string phpInvoke)
    {
        return stepData.FindServerMsgReplay(phpInvoke);
    }

    /// <summary>
    /// Ends the action at once through its Done, which in turn fires this step's done callable.
    /// </summary>
    public virtual void ForceComplete()
    {
        if (null != actionEntity)
        {
            actionEntity.ForceComplete();
        }
    }

    public virtual void Active(bool active)
    {
        if (null != actionEntity)
        {
            actionEntity.Active(active);
        }
    }

    public virtual void Done()
    {
        if (null != doneDelegate)
        {
            doneDelegate.Call(new object[] { this });
        }
    }

    public virtual void SetDoneDelegate(ICallable del)
    {
        doneDelegate = del;
    }
}
/// <summary>
/// Base guide action. Begin shows a dialog, arrow and highlight as the display data asks, then
/// starts a short timer whose end calls OnBeginDone. Done removes those guides, sets isDone, and
/// calls doneDelegate last.
/// </summary>
[Serializable]
public class StepAction : object
{
    protected NewFteDisplayData displayData;

    protected bool isDone;

    public ICallable doneDelegate;

    protected UIObject traceObj;

    protected UIObject arrowObj;

    protected UIObject highlightObj;

    protected NewFteDialog dialog;

    public StepAction(NewFteDisplayData data)
    {
        displayData = data;
        isDone = false;
        doneDelegate = null;
        traceObj = null;
        arrowObj = null;
        highlightObj = null;
        dialog = null;
    }

    public virtual UIObject TraceUIObj
    {
        get
        {
            return traceObj;
        }
    }

    /// <summary>
    /// When hasArrow or hasHighlight is set, the object named by traceObjName must exist in a menu,
    /// or this throws. A highlight border is created in both cases, and an arrow only when hasArrow
    /// is set.
    /// </summary>
    public virtual void Begin(int fteID, NewFteStep fteStep)
    {
        if (displayData.hasDialog)
        {
            dialog = NewFteDisplayMgr.Instance().ShowDialog(true);
            dialog.Data = displayData;
        }
        if (displayData.hasArrow || displayData.hasHighlight)
        {
            traceObj = NewFteMgr.GetMenuMemberObject(displayData.traceObjName) as UIObject;
            if (null == traceObj)
            {
                _Global.Log("traceObjName:" + displayData.traceObjName);
                throw new NullReferenceException("Hi, do you write a wrong traceObjName:" + displayData.traceObjName.ToString());
            }
            // Guides start hidden when the traced widget is not visible.
            Active(traceObj.isVisible());
            NewFteDisplayMgr.Instance().AddTraceUIObject(traceObj);
            // The display data takes the resolved object, so the border and arrow factories below
            // can read it from displayData.
            displayData.traceObj = traceObj;
            highlightObj = NewFteDisplayMgr.Instance().CreateHighLightBorder(displayData);
        }
        if (displayData.hasArrow)
        {
            arrowObj = NewFteDisplayMgr.Instance().CreateGuideArrow(displayData);
        }
        // Subclasses hook input in OnBeginDone, so they only start listening once this 0.5 second
        // timer fires.
        StartSkipFrameTimer();
    }

    protected virtual void OnBeginDone()
    {
    }

    /// <summary>
    /// isDone is set and all guides are removed before doneDelegate runs. The owner may begin the
    /// next step inside that call, and the next step's guides must not meet this step's leftovers.
    /// </summary>
    protected virtual void Done()
    {
        isDone = true;
        if (null != traceObj)
        {
            NewFteDisplayMgr.Instance().RemoveTraceUIObject(traceObj);
            traceObj = null;
        }
        if (null != arrowObj)
        {
            NewFteDisplayMgr.Instance().DeleteGuideArrow(arrowObj);
        }
        if (null != highlightObj)
        {
            NewFteDisplayMgr.Instance().DeleteHighLightBorder(highlightObj);
        }
        if (displayData.hasDialog)
        {
            NewFteDisplayMgr.Instance().ShowDialog(false);
            dialog = null;
        }
        if (null != doneDelegate)
        {
            doneDelegate.Call(new object[] { this });
        }
    }

    public virtual void ForceComplete()
    {
        Done();
    }

    public virtual bool IsDone
    {
        get
        {
            return isDone;
        }
    }

    /// <summary>
    /// Shows or hides the arrow, highlight, dialog and background mask together; NewFteStep.Active
    /// passes the tutorial's active state through to here.
    /// </summary>
    public virtual void Active(bool active)
    {
        if (null != arrowObj)
        {
            arrowObj.SetVisible(active);
        }
        if (null != highlightObj)
        {
            highlightObj.SetVisible(active);
        }
        // The dialog is shown or hidden to match active.
        if (displayData.hasDialog)
        {
            NewFteDisplayMgr.Instance().ShowDialog(active);
        }
        NewFteDisplayMgr.Instance().ShowBGMask(active);
    }

    protected virtual void StartSkipFrameTimer()
    {
        NewFteDisplayMgr.Instance().AddTimer(new TimerSimulator(0.5f, new CompilerGenerated.NoArgHandler(OnTimerDone)));
    }

    protected virtual void OnTimerDone()
    {
        OnBeginDone();
    }
}

/// <summary>
/// Step that waits for its dialog to report it is done.
/// </summary>
[Serializable]
public class ActionShowDialog : StepAction
{
    public ActionShowDialog(NewFteDisplayData data) : base(data)
    {
    }

    /// <summary>
    /// The dialog's done hook is set only after the begin timer, so the dialog cannot end the step
    /// during that first half second.
    /// </summary>
    protected override void OnBeginDone()
    {
        if (null != dialog)
        {
            dialog.OnDoneDelegate = new CompilerGenerated.NoArgHandler(OnDialogDone);
        }
    }

    /// <summary>
    /// The hook is cleared first so that the dialog can no longer call back into a finished action.
    /// </summary>
    protected override void Done()
    {
        if (null != dialog)
        {
            dialog.OnDoneDelegate = null;
        }
        base.Done();
        _Global.Log("Finish ActionShowDialog");
    }

    internal void OnDialogDone()
    {
        Done();
    }
}

/// <summary>
/// Step that puts a flag icon on a widget and ends when that icon reports done. Begin replaces the
/// base one, so no dialog, arrow or highlight is made here.
/// </summary>
[Serializable]
public class ActionShowTabFlag : StepAction
{
    NewFteFlagIcon flagIcon;

    int tabIndex;

    public ActionShowTabFlag(NewFteDisplayData data) : base(data)
    {
        this.flagIcon = null;
        this.tabIndex = -1;
    }

    /// <summary>
    /// If the name resolves to a visible toolbar, the flag goes on that toolbar's tab and the
    /// background mask is hidden. Otherwise the flag goes on the object the name resolves to.
    /// </summary>
    public override void Begin(int fteID, NewFteStep fteStep)
    {
        if (TraceToolbar())
        {
            NewFteDisplayMgr.Instance().ShowBGMask(false);
        }
        else
        {
            traceObj = NewFteMgr.GetMenuMemberObject(displayData.traceObjName) as UIObject;
            flagIcon = NewFteDisplayMgr.Instance().CreateFlagIcon(traceObj);
        }
        if (null != flagIcon)
        {
            flagIcon.SetDoneDelegate(new CompilerGenerated.NoArgHandler(OnFlagDone));
        }
        Active(traceObj.isVisible());
        NewFteDisplayMgr.Instance().AddTraceUIObject(traceObj);
        displayData.traceObj = traceObj;
        StartSkipFrameTimer();
    }

    /// <summary>
    /// Takes the text before the first '.' as a menu name, which must resolve through
    /// UtilityTools.GetMenuObject. The text after the last '.' becomes the tab index through
    /// UtilityTools.GetNumberInt; tabIndex stays -1 when the name has no '.'.
    /// </summary>
    bool TraceToolbar()
    {
        var traceObjName = displayData.traceObjName;
        var c = new char[] { '.' };
        var array = traceObjName.Split(c);
        if (0 == array.Length)
        {
            return false;
        }
        var menuObject = UtilityTools.GetMenuObject(array[0]);
        if (null == menuObject)
        {
            return false;
        }
        var toolBar = NewFteMgr.GetMenuMemberObject(traceObjName) as ToolBar;
        if (null != toolBar && toolBar.isVisible())
        {
            var num = traceObjName.LastIndexOf(".");
            if (-1 != num)
            {
                var tabNumberStr = traceObjName.Substring(num + 1, traceObjName.Length - num - 1);
                tabIndex = UtilityTools.GetNumberInt(tabNumberStr);
            }
            flagIcon = NewFteDisplayMgr.Instance().CreateFlagIcon(toolBar);
            flagIcon.SetTraceToolbarIndex(tabIndex);
            traceObj = toolBar;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Left empty so that nothing is hooked after the timer; only the flag icon's done callable
    /// ends this step.
    /// </summary>
    protected override void OnBeginDone()
    {
    }

    protected override void Done()
    {
        if (null != flagIcon)
        {
            NewFteDisplayMgr.Instance().DeleteFlagIcon(flagIcon);
            flagIcon = null;
        }
        base.Done();
    }

    /// <summary>
    /// The base call may show the background mask, so it is hidden again afterwards; tab-flag steps
    /// keep the mask off.
    /// </summary>
    public override void Active(bool active)
    {
        base.Active(active);
        if (null != flagIcon)
        {
            flagIcon.SetVisible(active);
        }
        NewFteDisplayMgr.Instance().ShowBGMask(false);
    }

    internal void OnFlagDone()
    {
        Done();
    }
}

/// <summary>
/// Step that ends on the traced button's click or on the traced toolbar's tab change. It wraps the
/// widget's handler once, forwards the event to the original handler, and restores the original
/// before finishing.
/// </summary>
[Serializable]
public class GuideControlValueChanged : StepAction
{
    /// <summary>
    /// Holds the traced widget, its original handler and its original parameter, in exactly that
    /// order at indices 0, 1 and 2. The replacement handlers refuse to run unless all three entries
    /// are there.
    /// </summary>
    UnityScript.Lang.Array replaceParams;

    public GuideControlValueChanged(NewFteDisplayData data) : base(data)
    {
        replaceParams = new UnityScript.Lang.Array();
    }

    /// <summary>
    /// Only Button and ToolBar are hooked; any other trace object leaves the step waiting for
    /// ForceComplete.
    /// </summary>
    protected override void OnBeginDone()
    {
        if (traceObj is Button)
        {
            TraceButton(traceObj as Button);
        }
        else if (traceObj is ToolBar)
        {
            TraceToolbar(traceObj as ToolBar);
        }
    }

    protected override void Done()
    {
        _Global.Log("Finish button click event, will go to next step");
        base.Done();
    }

    /// <summary>
    /// The list itself becomes the click parameter while the wrapper is in place; the original
    /// parameter is kept at index 2 and handed back on click.
    /// </summary>
    void TraceButton(Button btn)
    {
        replaceParams.Add(btn);
        replaceParams.Add(btn.OnClick);
        replaceParams.Add(btn.clickParam);
        btn.clickParam = replaceParams;
        btn.OnClick = new CompilerGenerated.ObjectHandler(ReplaceBtnOnClick);
    }

    /// <summary>
    /// Runs the original handler with the original parameter first, then puts both back on the
    /// button, then ends the step. After this, later clicks go straight to the original handler.
    /// </summary>
    void ReplaceBtnOnClick(object param)
    {
        if (null == replaceParams)
        {
            throw new ArgumentNullException("ReplaceBtnOnClick");
        }
        if (replaceParams.Count != 3)
        {
            throw new ArgumentNullException("ReplaceBtnOnClick");
        }
        var btn = replaceParams[0] as Button;
        var del = replaceParams[1];
        var prm = replaceParams[2];
        if (null != del)
        {
            UIElement.CallHandler(del, prm);
        }
        btn.OnClick = del;
        btn.clickParam = prm;
        Done();
    }

    /// <summary>
    /// Toolbars have no click parameter, so index 2 only keeps the three-entry layout.
    /// </summary>
    void TraceToolbar(ToolBar toolbar)
    {
        replaceParams.Add(toolbar);
        replaceParams.Add(toolbar.indexChangedFunc);
        replaceParams.Add(null);
        toolbar.indexChangedFunc = new CompilerGenerated.IntHandler(ReplaceToolbarTabChanged);
    }

    /// <summary>
    /// The original callable gets the new tab index before it is restored and the step ends.
    /// </summary>
    void ReplaceToolbarTabChanged(int index)
    {
        if (null == replaceParams)
        {
            throw new ArgumentNullException("ReplaceToolbarTabChanged");
        }
        if (replaceParams.Count != 3)
        {
            throw new ArgumentNullException("ReplaceToolbarTabChanged");
        }
        var toolbar = replaceParams[0] as ToolBar;
        var del = replaceParams[1] as ICallable;
        if (null != del)
        {
            del.Call(new object[] { index });
        }
        toolbar.indexChangedFunc = del;
        Done();
    }
}

/// <summary>
/// Step that shows a drag hint from the traced object to a drop target and ends when a matching
/// item is dropped. Matching is by source type and by item kind and id.
/// </summary>
[Serializable]
public class GuideDragDropped : StepAction
{
    UIObject draggingObj;

    UIObject dropTargetObj;

    UIObject targetHighlightBorder;

    NewFteDragIndicator dragIndicator;

    public GuideDragDropped(NewFteDisplayData data) : base(data)
    {
        dropTargetObj = null;
        targetHighlightBorder = null;
    }

    /// <summary>
    /// The base Begin runs first so that traceObj is resolved; it is only set when the data has an
    /// arrow or highlight. That traced object becomes the drag source, and a named drop target is
    /// required.
    /// </summary>
    public override void Begin(int fteID, NewFteStep fteStep)
    {
        base.Begin(fteID, fteStep);
        if (string.IsNullOrEmpty(displayData.dragDroppedTargetName))
        {
            throw new ArgumentNullException("A wrong or null dropped target object name!!!");
        }
        draggingObj = traceObj;
        dropTargetObj = NewFteMgr.GetMenuMemberObject(displayData.dragDroppedTargetName) as UIObject;
        if (null == dropTargetObj)
        {
            throw new NullReferenceException("Hi, do you write a wrong dropped target Name: " + displayData.dragDroppedTargetName);
        }
        targetHighlightBorder = NewFteDisplayMgr.Instance().CreateHighLightBorder(dropTargetObj);
        dragIndicator = NewFteDisplayMgr.Instance().ShowDragIndicator(true);
        dragIndicator.Data = displayData;
        NewFteMgr.Instance().RegisterDragDropBegin(new CompilerGenerated.DragDropBeginHandler(OnDragDroppedBegin));
        NewFteMgr.Instance().RegisterDragDropDone(new CompilerGenerated.DragDropDoneCallback(OnDragDroppedDone));
    }

    /// <summary>
    /// Starts the hint animation only after the begin timer, when both ends of the path have been
    /// resolved.
    /// </summary>
    protected override void OnBeginDone()
    {
        base.OnBeginDone();
        BeginIndicatorAnim();
    }

    protected override void Done()
    {
        NewFteMgr.Instance().UnregisterDragDropBegin(new CompilerGenerated.DragDropBeginHandler(OnDragDroppedBegin));
        NewFteMgr.Instance().UnregisterDragDropDone(new CompilerGenerated.DragDropDoneCallback(OnDragDroppedDone));
        if (null != dropTargetObj)
        {
            NewFteDisplayMgr.Instance().RemoveTraceUIObject(dropTargetObj);
            dropTargetObj = null;
        }
        if (null != targetHighlightBorder)
        {
            NewFteDisplayMgr.Instance().DeleteHighLightBorder(targetHighlightBorder);
            targetHighlightBorder = null;
        }
        StopIndicatorAnim();
        NewFteDisplayMgr.Instance().ShowDragIndicator(false);
        base.Done();
    }

    public override void Active(bool active)
    {
        base.Active(active);
        if (null != dropTargetObj)
        {
            dropTargetObj.SetVisible(active);
        }
        if (null != targetHighlightBorder)
        {
            targetHighlightBorder.SetVisible(active);
        }
        if (null != dragIndicator)
        {
            dragIndicator.SetVisible(active);
        }
    }

    /// <summary>
    /// Stores the reflected field named dragObjMemName on the parent's type together with the
    /// parent itself in TopObjPairInfo, and hides the hint while a drag is under way. A null parent
    /// leaves TopObjPairInfo unchanged.
    /// </summary>
    void OnDragDroppedBegin(string dragObjMemName, object parent)
    {
        if (null != parent)
        {
            var array = new UnityScript.Lang.Array();
            array[0] = parent.GetType().GetField(dragObjMemName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
            array[1] = parent;
            NewFteDisplayMgr.Instance().TopObjPairInfo = array;
        }
        NewFteDisplayMgr.Instance().ShowDragIndicator(false);
    }

    /// <summary>
    /// Shows the hint again and restarts its animation from the source to the target.
    /// </summary>
    void OnDragDroppedCanceled(UIObject dragObj)
    {
        dragIndicator = NewFteDisplayMgr.Instance().ShowDragIndicator(true);
        BeginIndicatorAnim();
    }

    /// <summary>
    /// When dragTraceTargetType is set, a drop whose srcType differs is ignored and the step keeps
    /// waiting. The same happens when dragTraceSourceType is set and a gear or stone item's tag
    /// source type differs. The checks run in the order gear, stone, strengthen item.
    /// </summary>
    void OnDragDroppedDone(UIObject dragObj, string srcType)
    {
        NewFteDisplayMgr.Instance().TopObjPairInfo = null;
        if (!string.IsNullOrEmpty(displayData.dragTraceTargetType))
        {
            if (srcType != displayData.dragTraceTargetType)
            {
                return;
            }
        }
        var isMatchResult = IsMatchGearScrollViewItem(dragObj);
        if (isMatchResult)
        {
            if (!string.IsNullOrEmpty(displayData.dragTraceSourceType))
            {
                var scrollItem = dragObj as GearScrollViewItem;
                if (scrollItem != null)
                {
                    var tagItemScrllType = scrollItem.tagItem.sourceType.ToString();
                    if (tagItemScrllType != displayData.dragTraceSourceType)
                    {
                        return;
                    }
                }
            }
            Done();
        }
        else if (IsMatchStoneItem(dragObj))
        {
            if (!string.IsNullOrEmpty(displayData.dragTraceSourceType))
            {
                var stoneItem = dragObj as StoneItem;
                if (stoneItem != null)
                {
                    var stoneItemScrllType = stoneItem.tagItem.sourceType.ToString();
                    if (stoneItemScrllType != displayData.dragTraceSourceType)
                    {
                        return;
                    }
                }
            }
            Done();
        }
        else if (IsMatchStrengthenItem(dragObj))
        {
            Done();
        }
    }

    bool IsMatchGearScrollViewItem(UIObject dragObj)
    {
        if (dragObj as GearScrollViewItem)
        {
            var gearScrollViewItem1 = draggingObj as GearScrollViewItem;
            var gearScrollViewItem2 = dragObj as GearScrollViewItem;
            // A gear drop matches when draggingObj is not a GearScrollViewItem, either arm is null,
            // or the player ids are equal.
            if (null == gearScrollViewItem1 || null == gearScrollViewItem1.TheArm || null == gearScrollViewItem2.TheArm || gearScrollViewItem1.TheArm.PlayerID == gearScrollViewItem2.TheArm.PlayerID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches a dropped stone when the drag source is not a StoneItem or when both ids are equal.
    /// </summary>
    bool IsMatchStoneItem(UIObject dragObj)
    {
        if (dragObj as StoneItem)
        {
            var stoneItem1 = draggingObj as StoneItem;
            var stoneItem2 = dragObj as StoneItem;
            if (null == stoneItem1 || null == stoneItem2 || stoneItem1.Id == stoneItem2.Id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches a dropped strengthen item when the drag source is not a StrengthenItem or when both
    /// hammer ids are equal.
    /// </summary>
    bool IsMatchStrengthenItem(UIObject dragObj)
    {
        if (dragObj as StrengthenItem)
        {
            var strenHammer1 = draggingObj as StrengthenItem;
            var strenHammer2 = dragObj as StrengthenItem;
            if (null == strenHammer1)
            {
                return true;
            }
            var strenHammer1Id = strenHammer1.GetHammerId();
            var strenHammer2Id = strenHammer2.GetHammerId();
            if (strenHammer1Id == strenHammer2Id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves the indicator from the centre of the drag source's screen rect to the centre of the
    /// target's; nothing happens if any of the three is missing.
    /// </summary>
    void BeginIndicatorAnim()
    {
        if (null != draggingObj && null != dropTargetObj && null != dragIndicator)
        {
            PositionAnimation.StartAnim(dragIndicator, draggingObj.ScreenRect.center, dropTargetObj.ScreenRect.center, null);
        }
    }

    void StopIndicatorAnim()
    {
        if (null != dragIndicator)
        {
            PositionAnimation.StopAnim(dragIndicator, true);
        }
    }
}

/// <summary>
/// Step that only waits displayData.waitTime seconds and then ends. Its Begin skips the base one,
/// so it shows no dialog, arrow or highlight and traces nothing.
/// </summary>
[Serializable]
public class ActionTimeWait : StepAction
{
    public ActionTimeWait(NewFteDisplayData data) : base(data)
    {
    }

    public override void Begin(int fteID, NewFteStep fteStep)
    {
        StartSkipFrameTimer();
    }

    protected override void StartSkipFrameTimer()
    {
        _Global.Log("[NewFte]:ActionTimeWait.StartSkipFrameTimer " + displayData.waitTime);
        NewFteDisplayMgr.Instance().AddTimer(new TimerSimulator(displayData.waitTime, new CompilerGenerated.NoArgHandler(OnTimerDone)));
    }

    /// <summary>
    /// Calls StepAction.Done directly instead of OnBeginDone, so the timer firing is itself the
    /// completion of the step.
    /// </summary>
    protected override void OnTimerDone()
    {
        _Global.Log("[NewFte]:ActionTimeWait.OnTimerDone");
        base.Done();
    }
}
