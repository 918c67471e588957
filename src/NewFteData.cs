/*
 * Holds one guide entry built from a hash object. The constructor that takes a hash object reads
 * its scalar fields, builds open and complete conditions, fake items and rewards, then loads a
 * separate steps text asset by name and turns its "Datas" table into step records sorted by id.
 * The query methods inspect only the AND list of openConditions. Most of them end in IsCanOpened,
 * which requires every open condition to be reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Boo.Lang.Runtime;
using KBN;

[Serializable()]
public class NewFteData {
	public int                  id;
	public string               type;
	public string               name;
	public string               updateMenu;
	public string               description;

	public bool                 isCanSkip;
	public NewFteConditions     openConditions;
	public NewFteConditions     completeConditions;
	public NewFteRewards        fakeItems;
	public NewFteRewards        rewards;
	
	public string               stepsFileName;
	/// <summary>
	/// Filled only from the steps file during parsing and kept sorted by ascending id. StepDatas
	/// returns this same list.
	/// </summary>
	private List<NewFteStepData>stepDatas;
	 
	public NewFteData() {
		InitVariables();
	}
	
	/// <summary>
	/// Parses at once, and ParseJson also loads the steps asset, so this constructor does asset
	/// loading as well as field reads.
	/// </summary>
	public NewFteData (HashObject jsonData) {
		InitVariables();
		ParseJson(jsonData);
	}

	/// <summary>
	/// Summarises only id, name, type and description; conditions, rewards and steps are left out.
	/// </summary>
	public override string ToString() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
		sb.Append("NewFteData:\n");
		sb.AppendFormat("id:{0}\n", id);
		sb.AppendFormat("name:{0}\n", name);
		sb.AppendFormat("type:{0}\n", type);
		sb.AppendFormat("description:{0}\n", description);

		return sb.ToString();
	}
	
	/// <summary>
	/// Returns null when the text does not parse to a hash object.
	/// </summary>
	static public NewFteData BuildFromJson(string jsonString)
	{
		HashObject jsonData = JSONParse.defaultInst().Parse(jsonString);
		return (null != jsonData) ? BuildFromJson(jsonData) : null;
	}
	
	static public NewFteData BuildFromJson (HashObject jsonData) {
		NewFteData returnValue = null;

		returnValue = new NewFteData();

		
		return returnValue;
	}
	
	/// <summary>
	/// Conditions and rewards start as null, so the condition queries below need ParseJson to have
	/// built openConditions before they are called.
	/// </summary>
	private void InitVariables(){
		id                  = -1;
		type                = string.Empty;
		name                = string.Empty;
		description         = string.Empty;
		openConditions      = null;
		completeConditions  = null;
		fakeItems           = null;
		rewards             = null;
		stepDatas           = new List<NewFteStepData>();

	}
	
	private void ParseJson(HashObject jsonData) {
		id                  = _Global.INT32(jsonData["Id"]);
		type                = _Global.GetString(jsonData["Type"]);
		name                = _Global.GetString(jsonData["Name"]);
		description         = _Global.GetString(jsonData["Description"]);
		
		isCanSkip           = _Global.GetBoolean(jsonData["IsCanSkip"]);
		string conditionString = _Global.GetString(jsonData["OpenConditions"]);
		HashObject conditionHashData = jsonData["OpenConditions"];
		openConditions = NewFteConditions.BuildFromJson(conditionHashData);
		conditionString = _Global.GetString(jsonData["CompleteConditions"]);
		conditionHashData = jsonData["CompleteConditions"];
		completeConditions = NewFteConditions.BuildFromJson(conditionHashData);
		HashObject fakeDatasHashData = jsonData["FakeDatas"];
		fakeItems = NewFteRewards.BuildFromJson(fakeDatasHashData);
		HashObject rewardsHashData = jsonData["Rewards"];
		rewards = NewFteRewards.BuildFromJson(rewardsHashData);
		stepsFileName       = _Global.GetString(jsonData["StepsFileName"]);

		// The steps file is looked up by name under the Data/Ftes/ folder. When it is not found,
		// stepDatas stays empty and parsing still completes.
		UnityEngine.TextAsset ta = TextureMgr.instance().LoadText(stepsFileName, "Data/Ftes/");
		updateMenu = _Global.GetString((jsonData["UpdateMenu"]));

		_Global.Log("Fte step fileName: " + stepsFileName);
		if (null != ta) {
			HashObject stepsHashData = JSONParse.defaultInst().Parse(ta.text);
			// Only the "Datas" table of the steps file is read, and each of its values becomes one
			// step.
			LoadStepDatasFromJson(stepsHashData["Datas"]);
		}
	}
	
	private void LoadStepDatasFromJson(HashObject jsonData){
		foreach(DictionaryEntry entry in jsonData.Table){
			NewFteStepData stepData = new NewFteStepData(entry.Value as HashObject);
			stepDatas.Add(stepData);
		}
		
		// Hashtable enumeration order is not defined, so steps are sorted by id ascending; ids 3,
		// 1, 2 come out as 1, 2, 3.
		stepDatas.Sort((lhs, rhs) => lhs.id - rhs.id);
	}
	
	public virtual void MergeFromServer(HashObject seed){
		
	}
	
	public virtual List<NewFteStepData> StepDatas
	{
		get {return stepDatas;}
	}

	public virtual bool IsCompleted
	{
		get {return true;}
	}

	/// <summary>
	/// Returns true when some AND open condition has exactly the given runtime type. A subclass of
	/// type does not match, because GetType is compared with ==.
	/// </summary>
	public virtual bool HasConditionType(Type type) {
		bool not_has = false;
		for (int i=0; i<openConditions.AndConditions.Count; ++i) {
			if (openConditions.AndConditions[i].GetType() == type) {
				not_has = true;
				break;
			}
		}
		return not_has;
	}
	
	/// <summary>
	/// Only a building condition with both the same id and the same level qualifies. It then defers
	/// to IsCanOpened, so every other open condition must also be reached. No match gives false.
	/// </summary>
	public virtual bool IsReachConditions(int buildingId, int buildingLevel){
		NewFteConditionBuilding condition = null;
		for (int i=0; i<openConditions.AndConditions.Count; ++i) {
			if (openConditions.AndConditions[i] is NewFteConditionBuilding) {
				condition = openConditions.AndConditions[i] as NewFteConditionBuilding;
				if (condition.buildingId == buildingId && condition.buildingLevel == buildingLevel) {
					return IsCanOpened();
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// The presence of any menu condition is enough to defer to IsCanOpened; IsEqualCondition is
	/// the check that compares menu names.
	/// </summary>
	public virtual bool IsReachConditions(Menu menu){
		NewFteConditionMenu condition = null;
		for (int i=0; i<openConditions.AndConditions.Count; ++i) {
			if (openConditions.AndConditions[i] is NewFteConditionMenu) {
				return IsCanOpened();
			}
		}
		
		return false;	
	}

	/// <summary>
	/// Matches on menuName string equality only and does not check whether any condition is
	/// reached.
	/// </summary>
	public virtual bool IsEqualCondition(Menu menu) {
		NewFteConditionMenu condition = null;
		for (int i=0; i<openConditions.AndConditions.Count; ++i) {
			if (openConditions.AndConditions[i] is NewFteConditionMenu) {
				condition = openConditions.AndConditions[i] as NewFteConditionMenu;
				if (condition.menuName.Equals(menu.menuName)) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Looks for a tab-index condition rather than a menu condition before deferring to
	/// IsCanOpened.
	/// </summary>
	public virtual bool IsReachConditions(ToolBar toolbar) {
		NewFteConditionMenu condition = null;
		for (int i=0; i<openConditions.AndConditions.Count; ++i) {
			if (openConditions.AndConditions[i] is NewFteConditionTabIndex) {
				return IsCanOpened();
			}
		}
		
		return false;	
	}
	
	public virtual bool IsReachConditions(int prevFteId){
		NewFteConditionMenu condition = null;
		for (int i=0; i<openConditions.AndConditions.Count; ++i) {
			if (openConditions.AndConditions[i] is NewFteConditionMenu) {
				return IsCanOpened();
			}
		}
		
		return false;	
	}

	/// <summary>
	/// Combines with &amp;=, which does not short-circuit, so IsReached runs on every condition. An
	/// empty AND list yields true.
	/// </summary>
	public virtual bool IsCanOpened(){
		bool return_value = true;
		for (int i=0; i<openConditions.AndConditions.Count; ++i) {
			NewFteCondition condition = openConditions.AndConditions[i] as NewFteCondition;
			return_value &= (condition.IsReached());
		}
		
		return return_value;
	}

}
