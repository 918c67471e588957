/*
 * Runs the in-game tutorial flows ("ftes") as a lazily created singleton that is torn down on game
 * restart. InitDatas asks the server which flows are finished; the success or error handler then
 * loads every flow definition from a local JSON asset and keeps the unfinished ones in
 * notCompletedFteDataMap. Menu push and pop events, tab switches and finished flows each scan that
 * map for a flow whose conditions are met, create a NewFte for it and call Begin. Running flows
 * sit in doingFteList, are updated every frame and report back through OnFteDone, which records
 * completion and may start the next flow. Once isAllFteCompleted is true, drawing, updating and
 * drag-and-drop tracing all do nothing.
 */
using Boo.Lang.Runtime;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using ICallable = Boo.Lang.ICallable;

[System.Serializable]
public class NewFteMgr {
    [System.NonSerialized]
    private static NewFteMgr instance;
    [System.NonSerialized]
    public static bool IsOpenFte = true;
    [System.NonSerialized]
    public static bool IsEnterGame = false;
    [System.NonSerialized]
    public const string FtesPath = "Data/Ftes/";
    [System.NonSerialized]
    public const string FtesFileName = "NewFtes";
    /// <summary>
    /// Only ParseByJsonFx assigns this; the maps below are not filled from it.
    /// </summary>
    private TaskDataTables taskDatas;
    /// <summary>
    /// Every flow definition read from the local file, keyed by NewFteData.id; Dictionary.Add
    /// throws if two definitions share an id.
    /// </summary>
    private Dictionary<int, NewFteData> allFteDataMap;
    /// <summary>
    /// The flows in allFteDataMap whose ids are not in completedFteDataMap, rebuilt by
    /// FilterNotCompleteDatas and reduced by OnFteDone. The Check... lookups search only this map.
    /// </summary>
    private Dictionary<int, NewFteData> notCompletedFteDataMap;
    /// <summary>
    /// True only when the server reported a non-empty steps table in which every entry was
    /// finished, or when IsOpenFte is off. It gates Draw, Update, BeginDraw, EndDraw and both
    /// drag-and-drop traces.
    /// </summary>
    private bool isAllFteCompleted = false;
    /// <summary>
    /// Finished flow ids. Ids from the server are stored with null values, so only the keys can be
    /// relied on, as IsFteCompleted does.
    /// </summary>
    private Dictionary<int, NewFteData> completedFteDataMap;
    /// <summary>
    /// Callbacks registered by other code that CheckDataTransmitByMenu calls before a matching menu
    /// is pushed; a callback is dropped once it returns true.
    /// </summary>
    private List<NewFteFakeDataTransmit> fakeDataTransmitList;
    /// <summary>
    /// Flows that have been created and not yet finished; CreateFte keeps each flow id in it at
    /// most once.
    /// </summary>
    private List<NewFte> doingFteList;
    /// <summary>
    /// Untyped callables called with (member name, parent) when a drag begins.
    /// </summary>
    private Array onDragDropBeginDels;
    /// <summary>
    /// Entries are expected to be DragDropDoneHandler delegates; OnTraceDragDropDone skips anything
    /// else.
    /// </summary>
    private Array onDragDropDoneDels;
    [System.NonSerialized]
    public const string ArrayItemFlag = "arrayItem";
    /// <summary>
    /// Returns null while GameMain.instance() is missing, because the instance is only built once a
    /// GameMain exists. Each new instance registers OnGameRestart, which frees it and clears the
    /// field so the next call builds a fresh one.
    /// </summary>
    public static NewFteMgr Instance() {
        if (RuntimeServices.EqualityOperator(null, instance) && (UnityEngine.Object)null != (UnityEngine.Object)GameMain.instance()) {
            instance = new NewFteMgr();
            instance.Init();
            GameMain.instance().resgisterRestartFunc((ICallable)new CompilerGenerated.RestartHandler(OnGameRestart));
        }
        return instance;
    }

    private NewFteMgr() {
    }

    private void Init() {
        this.InitVariables();
    }

    /// <summary>
    /// Call once after entering the game. With the tutorial on, the flow list arrives later through
    /// ReqGetFteDatasOk or ReqGetFteDatasError, so the maps stay empty until one of them runs.
    /// </summary>
    public virtual void InitDatas() {
        NewFteMgr.IsEnterGame = true;
        if (NewFteMgr.IsOpenFte) {
            this.UnityNetReqGetFteDatas();
            this.RegisterMenuEvents();
            NewFteFakeDatasMgr.Instance().InitDataTransmits();
        }
        else
            this.isAllFteCompleted = true;
    }

    /// <summary>
    /// Empties every collection and resets the flags without releasing the collections, so they are
    /// not null afterwards.
    /// </summary>
    private void Free() {
        NewFteMgr.IsEnterGame = false;
        this.isAllFteCompleted = false;
        this.allFteDataMap.Clear();
        this.notCompletedFteDataMap.Clear();
        this.completedFteDataMap.Clear();
        this.fakeDataTransmitList.Clear();
        this.doingFteList.Clear();
        this.onDragDropBeginDels.Clear();
        this.onDragDropDoneDels.Clear();
    }

    private void InitVariables() {
        NewFteMgr.IsEnterGame = false;
        this.isAllFteCompleted = false;
        this.allFteDataMap = new Dictionary<int, NewFteData>();
        this.notCompletedFteDataMap = new Dictionary<int, NewFteData>();
        this.completedFteDataMap = new Dictionary<int, NewFteData>();
        this.fakeDataTransmitList = new List<NewFteFakeDataTransmit>();
        this.doingFteList = new List<NewFte>();
        this.onDragDropBeginDels = new Array();
        this.onDragDropDoneDels = new Array();
    }

    /// <summary>
    /// Subscribes this instance to all six menu stack notifications. Only the push-prev, push,
    /// push-over, pop and pop-over handlers do any work.
    /// </summary>
    private void RegisterMenuEvents() {
        MenuMgr.getInstance().RegisterMenuOnPushPrev((ICallable)new CompilerGenerated.MenuHandler(this.OnMenuOnPushPrev));
        MenuMgr.getInstance().RegisterMenuOnPush((ICallable)new CompilerGenerated.MenuHandler(this.OnMenuOnPush));
        MenuMgr.getInstance().RegisterMenuOnPushOver((ICallable)new CompilerGenerated.MenuHandler(this.OnMenuOnPushOver));
        MenuMgr.getInstance().RegisterMenuOnPopPrev((ICallable)new CompilerGenerated.MenuHandler(this.OnMenuOnPopPrev));
        MenuMgr.getInstance().RegisterMenuOnPop((ICallable)new CompilerGenerated.MenuHandler(this.OnMenuOnPop));
        MenuMgr.getInstance().RegisterMenuOnPopOver((ICallable)new CompilerGenerated.MenuHandler(this.OnMenuOnPopOver));
    }

    /// <summary>
    /// Runs before the menu is pushed, so registered data callbacks can supply fake items before
    /// the menu is shown.
    /// </summary>
    private void OnMenuOnPushPrev(Menu menu) {
        this.CheckDataTransmitByMenu(menu);
    }

    /// <summary>
    /// Sets the active state of every running flow from whether its conditions match the menu being
    /// pushed. The last match in list order is forced active once more after the loop, so it
    /// receives the final call.
    /// </summary>
    private void OnMenuOnPush(Menu menu) {
        bool flag = false;
        NewFte newFte = (NewFte)null;
        for (int index = 0; index < this.doingFteList.Count; ++index) {
            flag = this.doingFteList[index].FteData.IsReachConditions(menu);
            this.doingFteList[index].ForceActive(flag);
            if (flag)
                newFte = this.doingFteList[index];
        }
        if (RuntimeServices.EqualityOperator((object)null, (object)newFte))
            return;
        newFte.ForceActive(true);
    }

    /// <summary>
    /// After the push finishes, starts the first not-completed flow keyed to this menu. CreateFte
    /// returns null if that flow is already running, and then nothing is begun.
    /// </summary>
    private void OnMenuOnPushOver(Menu menu) {
        _Global.Log("The menu : " + menu.menuName + " is OnPushOver");
        NewFteData newFteDataByMenu = this.CheckNewFteDataByMenu(menu);
        if (RuntimeServices.EqualityOperator((object)null, (object)newFteDataByMenu))
            return;
        NewFte fte = this.CreateFte(newFteDataByMenu);
        if (RuntimeServices.EqualityOperator((object)null, (object)fte))
            return;
        fte.Begin();
    }

    private void OnMenuOnPopPrev(Menu menu) {
    }

    /// <summary>
    /// Same activation pass as OnMenuOnPush, applied to the menu that becomes visible again after a
    /// pop.
    /// </summary>
    private void OnMenuOnPop(Menu menu) {
        if ((UnityEngine.Object)null == (UnityEngine.Object)menu)
            return;
        _Global.Log("The menu : " + menu.menuName + " is visible");
        bool flag = false;
        NewFte newFte = (NewFte)null;
        for (int index = 0; index < this.doingFteList.Count; ++index) {
            flag = this.doingFteList[index].FteData.IsReachConditions(menu);
            this.doingFteList[index].ForceActive(flag);
            if (flag)
                newFte = this.doingFteList[index];
        }
        if (RuntimeServices.EqualityOperator((object)null, (object)newFte))
            return;
        newFte.ForceActive(true);
    }

    /// <summary>
    /// Searches allFteDataMap, not just the unfinished flows, so fake data for a menu is trimmed
    /// for finished and unfinished flows alike once that menu has been popped.
    /// </summary>
    private void OnMenuOnPopOver(Menu menu) {
        if ((UnityEngine.Object)null == (UnityEngine.Object)menu)
            return;
        _Global.Log("The menu : " + menu.menuName + " is OnMenuOnPopOver");

        KeyValuePair<int, NewFteData> entry;
        NewFteData fteData;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.allFteDataMap);
        while (enumerator.MoveNext())
        {
            entry = (KeyValuePair<int, NewFteData>)enumerator.Current;
            fteData = entry.Value;
            UnityRuntimeServices.Update(enumerator, (object)entry);
            if (!RuntimeServices.EqualityOperator((object)null, (object)fteData) && (fteData.HasConditionType((Type)typeof(NewFteConditionMenu)) && fteData.IsEqualCondition(menu)))
                NewFteFakeDatasMgr.Instance().TrimFteFakeDatas(fteData.id);
        }
    }

    /// <summary>
    /// First re-evaluates which running flow matches the new tab, as the menu handlers do. It then
    /// starts the first not-completed flow that has a tab-index condition met by this toolbar.
    /// </summary>
    public virtual void OnTabChangedIndex(ToolBar toolbar, int index) {
        bool flag = false;
        NewFte newFte = (NewFte)null;
        int index1;
        for (index1 = 0; index1 < this.doingFteList.Count; ++index1) {
            flag = this.doingFteList[index1].FteData.IsReachConditions(toolbar);
            this.doingFteList[index1].ForceActive(flag);
            if (flag)
                newFte = this.doingFteList[index1];
        }
        if (!RuntimeServices.EqualityOperator((object)null, (object)newFte))
            newFte.ForceActive(true);
        NewFteData newFteDataBySwitchTab = this.CheckNewFteDataBySwitchTab(toolbar);
        if (RuntimeServices.EqualityOperator((object)null, (object)newFteDataBySwitchTab))
            return;
        NewFte fte = this.CreateFte(newFteDataBySwitchTab);
        if (RuntimeServices.EqualityOperator((object)null, (object)fte))
            return;
        fte.Begin();
    }

    /// <summary>
    /// Reads the NewFtes text asset from Data/Ftes/. A missing asset is ignored, but text that
    /// cannot be parsed throws. The flow table is taken from the "Datas" key.
    /// </summary>
    public virtual void LoadFromLocalFile() {
        TextAsset textAsset = TextureMgr.instance().LoadText("NewFtes", "Data/Ftes/");
        if ((UnityEngine.Object)null == (UnityEngine.Object)textAsset)
            return;
        HashObject hashObject = JSONParse.defaultInst().Parse((object)textAsset.text);
        if (RuntimeServices.EqualityOperator((object)null, (object)hashObject))
            throw new NullReferenceException("Cann't parse the file from " + "NewFtes");
        this.LoadFromJson(hashObject["Datas"]);
    }

    /// <summary>
    /// Each value under "Datas" becomes a NewFteData added under its own id. Calling this twice
    /// without Free throws on the first repeated id. At the end, notCompletedFteDataMap is rebuilt
    /// from the result.
    /// </summary>
    private void LoadFromJson(HashObject jsonData) {
        _Global.Log(jsonData.ToString());

        DictionaryEntry jsonEnt;
        NewFteData fteData;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)jsonData.Table);
        while (enumerator.MoveNext())
        {
            jsonEnt = (DictionaryEntry)enumerator.Current;
            _Global.Log("jsonEnt.Key: " + jsonEnt.Key.ToString());
            UnityRuntimeServices.Update(enumerator, (object)jsonEnt);
            _Global.Log("jsonEnt.Value: " + jsonEnt.Value.ToString());
            UnityRuntimeServices.Update(enumerator, (object)jsonEnt);
            object obj = jsonEnt.Value;
            if (!(obj is HashObject))
                obj = RuntimeServices.Coerce(obj, typeof(HashObject));
            fteData = new NewFteData((HashObject)obj);
            UnityRuntimeServices.Update(enumerator, (object)jsonEnt);
            this.allFteDataMap.Add(fteData.id, fteData);
        }
        this.FilterNotCompleteDatas();
    }

    /// <summary>
    /// Deserializes the asset into taskDatas with JsonFx and logs each entry; no flow is registered
    /// here.
    /// </summary>
    private void ParseByJsonFx(TextAsset jsonFile) {
        this.taskDatas = JsonReader.Deserialize(jsonFile.text, typeof(TaskDataTables)) as TaskDataTables;
        NewFteData stepData;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.taskDatas.tables);
        while (enumerator.MoveNext())
        {
            object obj = enumerator.Current;
            if (!(obj is NewFteData))
                obj = RuntimeServices.Coerce(obj, typeof(NewFteData));
            stepData = (NewFteData)obj;
            _Global.Log(stepData.ToString());
            UnityRuntimeServices.Update(enumerator, (object)stepData);
        }
        _Global.Log("Deserialize complete");
    }

    private void LoadFromXml(string fileName) {
    }

    private void LoadFromExcel(string fileName) {
    }

    private void LoadFromJsonDatas(HashObject datas) {
    }

    private void LoadFromMemery(byte[] datas) {
    }

    /// <summary>
    /// Delegates to the display manager and does not check isAllFteCompleted.
    /// </summary>
    public virtual bool IsClickMenuForbidRect {
        get {
            return NewFteDisplayMgr.Instance().IsClickMenuForbidRect;
        }
    }

    /// <summary>
    /// False once all flows are completed, whatever the display manager reports.
    /// </summary>
    public virtual bool IsDoingFte {
        get {
            return !this.isAllFteCompleted && NewFteDisplayMgr.Instance().IsUIObjsVisible();
        }
    }

    public virtual bool IsForbidMenuEvent {
        get {
            return !this.isAllFteCompleted && NewFteDisplayMgr.Instance().IsBGMaskVisible();
        }
    }

    public virtual bool IsAllFteCompleted {
        get {
            return this.isAllFteCompleted;
        }
    }

    /// <summary>
    /// Only ids are checked, because ids reported by the server are stored with null data.
    /// </summary>
    public virtual bool IsFteCompleted(int fteId) {
        return !RuntimeServices.EqualityOperator((object)null, (object)this.completedFteDataMap) && this.completedFteDataMap.ContainsKey(fteId);
    }

    /// <summary>
    /// Linear scan by flow id; CreateFte uses this to avoid running a flow twice.
    /// </summary>
    public virtual bool IsInDoingList(int fteId) {
        for (int index = 0; index < this.doingFteList.Count; ++index) {
            if (this.doingFteList[index].FteData.id == fteId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first active flow in list order, or null if none is active.
    /// </summary>
    public virtual NewFte GetCurrentFte {
        get {
            if (RuntimeServices.EqualityOperator((object)null, (object)this.doingFteList))
                return (NewFte)null;
            for (int index = 0; index < this.doingFteList.Count; ++index) {
                NewFte newFte = this.doingFteList[index];
                if (newFte.IsActive)
                    return newFte;
            }
            return (NewFte)null;
        }
    }

    /// <summary>
    /// The caller must call Begin on the returned flow; a null return means a flow with this id is
    /// already running. OnFteDone is attached as the completion callback.
    /// </summary>
    public virtual NewFte CreateFte(NewFteData fteData) {
        if (this.IsInDoingList(fteData.id))
            return (NewFte)null;
        NewFte newFte = new NewFte(fteData);
        newFte.SetDoneDelegate((ICallable)new CompilerGenerated.FteHandler(this.OnFteDone));
        this.doingFteList.Add(newFte);
        return newFte;
    }

    /// <summary>
    /// Clears the display, then moves the flow from the running and not-completed collections to
    /// completedFteDataMap. If the id is already in that map, Add throws. After trimming its fake
    /// data, it chains to the first not-completed flow with a menu-type condition whose conditions
    /// are met by the finished id.
    /// </summary>
    public virtual void OnFteDone(NewFte fte) {
        _Global.Log("The current fte is done, id is " + fte.FteData.id.ToString());
        NewFteDisplayMgr.Instance().Clear();
        this.completedFteDataMap.Add(fte.FteData.id, fte.FteData);
        this.notCompletedFteDataMap.Remove(fte.FteData.id);
        this.doingFteList.Remove(fte);
        NewFteFakeDatasMgr.Instance().TrimFteFakeDatas(fte.FteData.id);
        NewFteData newFteDataByDoneFte = this.CheckNewFteDataByDoneFte(fte.FteData.id);
        if (RuntimeServices.EqualityOperator((object)null, (object)newFteDataByDoneFte))
            return;
        NewFte fte1 = this.CreateFte(newFteDataByDoneFte);
        if (RuntimeServices.EqualityOperator((object)null, (object)fte1))
            return;
        fte1.Begin();
    }

    public virtual NewFteData CheckNewFteBySeed(HashObject seed) {
        return (NewFteData)null;
    }

    /// <summary>
    /// Returns the first match in dictionary enumeration order. The same pattern repeats in the
    /// three lookups below, each filtered by a different condition type.
    /// </summary>
    private NewFteData CheckNewFteDataByDoneFte(int fteId) {
        NewFteData fteData = (NewFteData)null;
        KeyValuePair<int, NewFteData> entry;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.notCompletedFteDataMap);
        while (enumerator.MoveNext())
        {
            entry = (KeyValuePair<int, NewFteData>)enumerator.Current;
            fteData = entry.Value;
            UnityRuntimeServices.Update(enumerator, (object)entry);
            if (fteData.HasConditionType((Type)typeof(NewFteConditionMenu)) && fteData.IsReachConditions(fteId))
                return fteData;
        }
        return (NewFteData)null;
    }

    private NewFteData CheckNewFteDataByMenu(Menu menu) {
        NewFteData fteData = (NewFteData)null;
        KeyValuePair<int, NewFteData> entry;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.notCompletedFteDataMap);
        while (enumerator.MoveNext())
        {
            entry = (KeyValuePair<int, NewFteData>)enumerator.Current;
            fteData = entry.Value;
            UnityRuntimeServices.Update(enumerator, (object)entry);
            if (fteData.HasConditionType((Type)typeof(NewFteConditionMenu)) && fteData.IsReachConditions(menu))
                return fteData;
        }
        return (NewFteData)null;
    }
    
    private NewFteData CheckNewFteDataBySwitchTab(ToolBar toolbar) {
        NewFteData fteData = (NewFteData)null;
        KeyValuePair<int, NewFteData> entry;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.notCompletedFteDataMap);
        while (enumerator.MoveNext())
        {
            entry = (KeyValuePair<int, NewFteData>)enumerator.Current;
            fteData = entry.Value;
            UnityRuntimeServices.Update(enumerator, (object)entry);
            if (fteData.HasConditionType((Type)typeof(NewFteConditionTabIndex)) && fteData.IsReachConditions(toolbar))
                return fteData;
        }
        return (NewFteData)null;
    }

    /// <summary>
    /// Same search as the others, keyed on a building id and level and limited to flows with a
    /// building condition.
    /// </summary>
    private NewFteData CheckNewFteByBuilding(int buildingId, int buildingLevel) {
        NewFteData fteData = (NewFteData)null;
        KeyValuePair<int, NewFteData> entry;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.notCompletedFteDataMap);
        while (enumerator.MoveNext())
        {
            entry = (KeyValuePair<int, NewFteData>)enumerator.Current;
            fteData = entry.Value;
            UnityRuntimeServices.Update(enumerator, (object)entry);
            if (fteData.HasConditionType((Type)typeof(NewFteConditionBuilding)) && fteData.IsReachConditions(buildingId, buildingLevel))
                return fteData;
        }
        return (NewFteData)null;
    }

    private void ShowNewFlagOnBuilding() {
    }

    /// <summary>
    /// Creates the list if it is null, so registration works even before Init has run. The same
    /// callback can be registered more than once.
    /// </summary>
    public virtual void RegisterDataTransmit(object entryObj, Type condType, ICallable callback) {
        if (RuntimeServices.EqualityOperator((object)null, (object)this.fakeDataTransmitList))
            this.fakeDataTransmitList = new List<NewFteFakeDataTransmit>();
        NewFteFakeDataTransmit fakeDataTransmit = new NewFteFakeDataTransmit();
        fakeDataTransmit.conditionType = condType;
        fakeDataTransmit.conditionDataObj = entryObj;
        fakeDataTransmit.method = callback;
        this.fakeDataTransmitList.Add(fakeDataTransmit);
    }

    /// <summary>
    /// List.Remove drops only the first equal entry.
    /// </summary>
    public virtual void UnregisterDataTransmit(NewFteFakeDataTransmit transmit) {
        this.fakeDataTransmitList.Remove(transmit);
    }

    /// <summary>
    /// For each unfinished menu-type flow whose condition equals this menu, calls every menu-type
    /// transmit whose conditionDataObj, as a string, equals menu.menuName. Each call passes the
    /// flow id and its fakeItems. A transmit returning true is queued once, even if several flows
    /// called it. The queued transmits are unregistered after the loops, so fakeDataTransmitList is
    /// not changed while it is being indexed.
    /// </summary>
    public virtual void CheckDataTransmitByMenu(Menu menu) {
        NewFteData fteData = (NewFteData)null;
        List<NewFteFakeDataTransmit> tranShouldDel = new List<NewFteFakeDataTransmit>();

        KeyValuePair<int, NewFteData> entry;
        NewFteFakeDataTransmit transmit;
        int index;
        string szObjName;
        bool bIsTransmited;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.notCompletedFteDataMap);
        while (enumerator.MoveNext())
        {
            entry = (KeyValuePair<int, NewFteData>)enumerator.Current;
            fteData = entry.Value;
            UnityRuntimeServices.Update(enumerator, (object)entry);
            if (fteData.HasConditionType((Type)typeof(NewFteConditionMenu)) && fteData.IsEqualCondition(menu))
            {
                transmit = (NewFteFakeDataTransmit)null;
                for (index = 0; index < this.fakeDataTransmitList.Count; ++index)
                {
                    transmit = this.fakeDataTransmitList[index];
                    if (RuntimeServices.EqualityOperator((object)transmit.conditionType, (object)typeof(NewFteConditionMenu)))
                    {
                        szObjName = Convert.ToString(transmit.conditionDataObj);
                        if (szObjName.Equals(menu.menuName))
                        {
                            bIsTransmited = RuntimeServices.UnboxBoolean(transmit.method.Call(new object[2]
              {
                (object) fteData.id,
                (object) fteData.fakeItems
              }));
                            if (bIsTransmited && !tranShouldDel.Contains(transmit))
                                tranShouldDel.Add(transmit);
                        }
                    }
                }
            }
        }
        for (index = 0; index < tranShouldDel.Count; ++index)
            this.UnregisterDataTransmit(tranShouldDel[index]);
    }

    /// <summary>
    /// Call once per OnGUI pass. Once every flow is completed, nothing is drawn.
    /// </summary>
    public virtual void Draw() {
        if (this.isAllFteCompleted)
            return;
        NewFteDisplayMgr.Instance().Draw();
    }

    /// <summary>
    /// Ticks the display manager and then every running flow, in list order.
    /// </summary>
    public virtual void Update() {
        if (this.isAllFteCompleted)
            return;
        NewFteDisplayMgr.Instance().Update();

        NewFte fte;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.doingFteList);
        while (enumerator.MoveNext())
        {
            object obj = enumerator.Current;
            if (!(obj is NewFte))
                obj = RuntimeServices.Coerce(obj, typeof(NewFte));
            fte = (NewFte)obj;
            fte.Update();
            UnityRuntimeServices.Update(enumerator, (object)fte);
        }
    }

    /// <summary>
    /// For every GUI event except Repaint, and only while IsClickMenuForbidRect is true, opens a
    /// GUI group over the 640x205 rect at the origin. EndDraw closes that group under the same
    /// test, so the two must bracket the same GUI code within one event.
    /// </summary>
    public virtual void BeginDraw() {
        if (this.isAllFteCompleted)
            return;
        if (Event.current.type != EventType.Repaint && this.IsClickMenuForbidRect)
            GUI.BeginGroup(new Rect(0.0f, 0.0f, 640f, 205f));
    }

    public virtual void EndDraw() {
        if (this.isAllFteCompleted)
            return;
        if (Event.current.type != EventType.Repaint && this.IsClickMenuForbidRect)
            GUI.EndGroup();
    }

    /// <summary>
    /// Rebuilds notCompletedFteDataMap as allFteDataMap minus the keys in completedFteDataMap. When
    /// all flows are completed, the map is left empty.
    /// </summary>
    private void FilterNotCompleteDatas() {
        this.notCompletedFteDataMap.Clear();
        if (this.isAllFteCompleted)
            return;
        KeyValuePair<int, NewFteData> entry;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)this.allFteDataMap);
        while (enumerator.MoveNext())
        {
            entry = (KeyValuePair<int, NewFteData>)enumerator.Current;
            if (!this.completedFteDataMap.ContainsKey(entry.Key))
            {
                this.notCompletedFteDataMap.Add(entry.Key, entry.Value);
                UnityRuntimeServices.Update(enumerator, (object)entry);
            }
        }
    }

    /// <summary>
    /// Sends act=list. The reply arrives in ReqGetFteDatasOk or, on failure, ReqGetFteDatasError.
    /// </summary>
    private void UnityNetReqGetFteDatas() {
        Hashtable hashtable = new Hashtable();
        hashtable.Add((object)"act", (object)"list");
        UnityNet.ReqNewFteData(hashtable, new CompilerGenerated.HashObjectHandler(this.ReqGetFteDatasOk), new CompilerGenerated.ErrorHandler(this.ReqGetFteDatasError));
    }

    /// <summary>
    /// The completed flag starts false for an empty steps table and true otherwise, then is ANDed
    /// with each entry's finished state. For example, steps {101:1, 102:0} gives true and then
    /// false. Every id with a value above zero is recorded as completed. Unless all are done, the
    /// local definitions are loaded and filtered against those ids.
    /// </summary>
    private void ReqGetFteDatasOk(HashObject result) {
        if (result != null && result["steps"] != null)
        {
            if (result["steps"].Table.Count == 0)
                this.isAllFteCompleted = false;
            else
                this.isAllFteCompleted = true;

            DictionaryEntry jsonEnt;
            string strFteId;
            bool bCompleted;
            int fteId;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)result["steps"].Table);
            while (enumerator.MoveNext())
            {
                jsonEnt = (DictionaryEntry)enumerator.Current;
                strFteId = jsonEnt.Key.ToString();
                UnityRuntimeServices.Update(enumerator, (object)jsonEnt);
                bCompleted = _Global.INT32(jsonEnt.Value) > 0;
                UnityRuntimeServices.Update(enumerator, (object)jsonEnt);
                fteId = UtilityTools.GetNumberInt(strFteId);
                if (bCompleted)
                {
                    this.completedFteDataMap.Add(fteId, (NewFteData)null);
                    _Global.Log("Completed fteId: " + fteId.ToString());
                }
                this.isAllFteCompleted &= bCompleted;
            }
        }

        if (this.isAllFteCompleted)
            return;
        this.LoadFromLocalFile();
        this.FilterNotCompleteDatas();
    }

    /// <summary>
    /// An "UNKNOWN" error code loads nothing, which leaves the maps empty. Any other error falls
    /// back to the local file with no completed ids from the server.
    /// </summary>
    private void ReqGetFteDatasError(string msg, string errorCode) {
        if (errorCode.Equals("UNKNOWN"))
            return;

        if (this.isAllFteCompleted)
            return;
        this.LoadFromLocalFile();
        this.FilterNotCompleteDatas();
    }

    /// <summary>
    /// Splits the flow id into hundreds and remainder. For example, 1203 is sent as system 12 and
    /// branch 3.
    /// </summary>
    public virtual void UnityNetReqFteFinish(int fteId) {
        Hashtable hashtable = new Hashtable();
        int num1 = fteId / 100;
        hashtable.Add((object)"system", (object)num1);
        int num2 = fteId % 100;
        hashtable.Add((object)"branch", (object)num2);
        hashtable.Add((object)"act", (object)"finish");
        UnityNet.ReqNewFteData(hashtable, new CompilerGenerated.HashObjectHandler(this.ReqFteFinishOk), new CompilerGenerated.ErrorHandler(this.ReqFteFinishError));
    }

    /// <summary>
    /// Adds each reward in "items" to MyItems as an id and count pair. Each entry in "gearItems" is
    /// parsed into a new Arm and added to the gear weaponry.
    /// </summary>
    private void ReqFteFinishOk(HashObject result) {
        bool flag = _Global.GetBoolean(result["succ"]);
        if (result["items"] != null)
        {
            DictionaryEntry jsonEnt;
            string itemIdStr;
            int itemId;
            int num;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)result["items"].Table);
            while (enumerator.MoveNext())
            {
                jsonEnt = (DictionaryEntry)enumerator.Current;
                itemIdStr = _Global.GetString(jsonEnt.Key);
                UnityRuntimeServices.Update(enumerator, (object)jsonEnt);
                itemId = UtilityTools.GetNumberInt(itemIdStr);
                num = _Global.INT32(jsonEnt.Value);
                UnityRuntimeServices.Update(enumerator, (object)jsonEnt);
                MyItems.instance().AddItem(itemId, num);
            }
        }
        if (result["gearItems"] != null)
        {
            DictionaryEntry jsonEnt;
            HashObject gearHash;
            Arm arm;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)result["gearItems"].Table);
            while (enumerator.MoveNext())
            {
                jsonEnt = (DictionaryEntry)enumerator.Current;
                object obj = jsonEnt.Value;
                if (!(obj is HashObject))
                    obj = RuntimeServices.Coerce(obj, typeof(HashObject));
                gearHash = (HashObject)obj;
                UnityRuntimeServices.Update(enumerator, (object)jsonEnt);
                arm = new Arm();
                ((IParser)arm).Parse(gearHash);
                GearManager.Instance().GearWeaponry.AddArm(arm);
            }
            _Global.Log("Reward gear count: " + (object)result["gearItems"].Table.Count);
        }
    }

    private void ReqFteFinishError(string msg, string errorCode) {
    }

    /// <summary>
    /// The step is sent as fteId * 100 + stepId. For example, flow 1203 at step 4 is sent as system
    /// 12, branch 3 and step 120304.
    /// </summary>
    public virtual void UnityNetReqFteStepFinish(int fteId, int stepId) {
        Hashtable hashtable = new Hashtable();
        int num1 = fteId / 100;
        hashtable.Add((object)"system", (object)num1);
        int num2 = fteId % 100;
        hashtable.Add((object)"branch", (object)num2);
        int num3 = fteId * 100 + stepId;
        hashtable.Add((object)"step", (object)num3);
        hashtable.Add((object)"act", (object)"progress");
        UnityNet.ReqNewFteData(hashtable, new CompilerGenerated.HashObjectHandler(this.ReqFteStepFinishOk), new CompilerGenerated.ErrorHandler(this.ReqFteStepFinishError));
    }

    private void ReqFteStepFinishOk(HashObject result) {
        bool flag = _Global.GetBoolean(result["succ"]);
    }

    private void ReqFteStepFinishError(string msg, string errorCode) {
    }

    /// <summary>
    /// Returns true when an active flow handles the request locally. The seed is the url text after
    /// the last '/', so "a/b/seed.php" gives "seed.php". If the current step of an active flow has
    /// a stored reply for that seed, okFunc gets it through UnityNet.okFuncWrapper and the reply is
    /// cleared, so it is served only once. Otherwise, a needSkipPhps entry that equals the seed or
    /// appears in the url also returns true. With a null okFunc, or no match in any active flow, it
    /// returns false.
    /// </summary>
    public virtual bool CheckNeedFteLocalServer(
        string url, 
        WWWForm form, 
        ICallable okFunc,
		ICallable errorFunc) {
		if (!RuntimeServices.EqualityOperator((object)null, (object)this.doingFteList)) {
            if (!RuntimeServices.EqualityOperator((object)null, (object)okFunc)) {
                for (int index = 0; index < this.doingFteList.Count; ++index) {
                    NewFte newFte = this.doingFteList[index];
                    if (newFte.IsActive) {
                        string szSeed = url.Substring(url.LastIndexOf("/") + 1);
                        HashObject result = newFte.CurrStepData.FindServerMsgReplay(szSeed);
                        if (!RuntimeServices.EqualityOperator((object)null, (object)result)) {
                            UnityNet.okFuncWrapper(url, form, result, okFunc, errorFunc);
                            newFte.CurrStepData.ClearServerMsgReplay(szSeed);
                            return true;
                        }
                        if ((object)newFte.CurrStepData.needSkipPhps != null) {
                            string szNeedSkipSeed = string.Empty;

                            HashObject skipSeedJson;
                            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)newFte.CurrStepData.needSkipPhps);
                            while (enumerator.MoveNext())
                            {
                                object obj = enumerator.Current;
                                if (!(obj is HashObject))
                                    obj = RuntimeServices.Coerce(obj, typeof(HashObject));
                                skipSeedJson = (HashObject)obj;
                                szNeedSkipSeed = _Global.GetString((object)skipSeedJson);
                                UnityRuntimeServices.Update(enumerator, (object)skipSeedJson);
                                if (!string.IsNullOrEmpty(szNeedSkipSeed) && (szNeedSkipSeed.Equals(szSeed) || url.Contains(szNeedSkipSeed)))
                                    return true;
                            }
                        }
                    }
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Array.Push appends, so callbacks run in registration order.
    /// </summary>
    public virtual void RegisterDragDropBegin(ICallable callbakc) {
        this.onDragDropBeginDels.Push((object)callbakc);
    }

    public virtual void UnregisterDragDropBegin(ICallable callbakc) {
        this.onDragDropBeginDels.Remove((object)callbakc);
    }

    /// <summary>
    /// Does nothing once all flows are completed. Otherwise calls every registered begin callback
    /// with the dragged member's name and its parent, after coercing each entry to ICallable.
    /// </summary>
    public virtual void OnTraceDragDropBegin(string dragObjMemName, object parent) {
        if (this.isAllFteCompleted)
            return;
        for (int index = 0; index < this.onDragDropBeginDels.Count; ++index) {
            object obj = this.onDragDropBeginDels[index];
            if (!(obj is ICallable))
                obj = RuntimeServices.Coerce(obj, typeof(ICallable));
            ICallable callable = (ICallable)obj;
            if (!RuntimeServices.EqualityOperator((object)null, (object)callable))
                callable.Call(new object[2]
        {
          (object) dragObjMemName,
          parent
        });
        }
    }

    public virtual void RegisterDragDropDone(CompilerGenerated.DragDropDoneHandler callbakc) {
        this.onDragDropDoneDels.Push((object)callbakc);
    }

    public virtual void UnregisterDragDropDone(CompilerGenerated.DragDropDoneHandler callbakc) {
        this.onDragDropDoneDels.Remove((object)callbakc);
    }

    /// <summary>
    /// The target position is passed to handlers as its ToString text. Entries that are not
    /// DragDropDoneHandler delegates are skipped.
    /// </summary>
    public virtual void OnTraceDragDropDone(UIObject dragingObj, object tgtPosition) {
        if (this.isAllFteCompleted)
            return;
        string str = tgtPosition.ToString();
        CompilerGenerated.DragDropDoneHandler doneHandler = (CompilerGenerated.DragDropDoneHandler)null;
        for (int index = 0; index < this.onDragDropDoneDels.Count; ++index) {
            doneHandler = this.onDragDropDoneDels[index] as CompilerGenerated.DragDropDoneHandler;
            if ((MulticastDelegate)null != (MulticastDelegate)doneHandler)
                doneHandler(dragingObj, str);
        }
    }

    /// <summary>
    /// Resolves a dot-separated path such as "Menu.member.arrayItem2". The first segment names a
    /// menu, and a missing menu throws. Each later segment is looked up on the previous object, and
    /// the last one is returned as a UIObject, or null if it is not one.
    /// </summary>
    public static UIObject GetMenuMemberObject(string hierarchyMemberName) {
        string[] hierarchyName = hierarchyMemberName.Split(".".ToCharArray());
        if (hierarchyName.Length == 0)
            return (UIObject)null;
        object parent = (object)UtilityTools.GetMenuObject(hierarchyName[0]);
        object obj1 = parent;
        if (RuntimeServices.EqualityOperator((object)null, parent))
            throw new ArgumentException("A wrong hierarchyMemberName: " + hierarchyMemberName);
        for (int index = 1; index < hierarchyName.Length; ++index) {
            parent = (object)NewFteMgr.GetClassMemberObject(obj1, hierarchyName[index]);
            obj1 = parent;
        }
        return parent as UIObject;
    }

    [Boo.Lang.DuckTyped]
    public static object GetClassMemberObject(object parent, string name) {
        if (name.Contains("arrayItem")) {
            int num = UtilityTools.GetNumberInt(name);
            object obj = (object)null;
            if (parent is object[])
                obj = (parent as object[]).GetValue(num);
            else if (parent is Array)
                obj = (parent as Array)[num];
            else if ((bool)((UnityEngine.Object)(parent as ScrollView))) {
                (parent as ScrollView).scrollAble = false;
                obj = (object)((ComposedUIObj)(parent as ScrollView)).getUIObjectAt(num);
            }
            else if ((bool)((UnityEngine.Object)(parent as ScrollList))) {
                (parent as ScrollList).updateable = false;
                obj = (parent as ScrollList).GetItem(num);
            }
            else if ((bool)((UnityEngine.Object)(parent as ToolBar)))
                obj = parent;
            return obj;
        }
        return UtilityTools.GetClassMemberObject(parent, name);
    }

    /// <summary>
    /// Registered by Instance(); clears all state and the singleton so the next Instance() call
    /// starts over.
    /// </summary>
    internal static void OnGameRestart() {
        instance.Free();
        instance = null;
    }
}
