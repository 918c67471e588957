/*
 * A list row for one Arm: icon, name, life, attack and troop figures, skill tiles, and lock and
 * reinforce buttons, or an empty-slot image and prompt when there is no Arm. SetRowData and
 * SetUIData run the Data setter to fill or empty the row, then the VisitSource setter to pick
 * which buttons show. Clicks reach handlerDelegate as named actions. The lock button flips the
 * local lock only after a successful server request, and reinforce opens ArmMenu with an arm list
 * and this arm's index. The row registers with GestureManager in Init and unregisters in OnClear.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class KnightInfoEquipItem : ListItem, ITouchable
{
	/// <summary>
	/// Where the row is shown; it decides which buttons appear and which arm list ArmMenu receives.
	/// </summary>
	[Serializable]
	public enum VisitSourceType
	{
		BlackSmith = 0,
		GeneralHouse = 1,
		Mount = 2
	}

	[Serializable]
	public class UIData
	{
		public Arm arm;

		public KnightInfoEquipItem.VisitSourceType source;

		public UIData(Arm arm, KnightInfoEquipItem.VisitSourceType source)
		{
			this.arm = arm;
			this.source = source;
		}
	}

	public Button backgroundBtn;

	public Label underLineLabel;

	public KnightItemIcon itemIcon;

	public Label itemName;

	public Label itemPropLife;

	public Label itemPropAttack;

	public Label itemPropTroopsLimit;

	public Label skillBGLabel;

	public ItemSkillProperty[] skillProps;

	public Button lockBtn;

	public Button reinforceBtn;

	public Button guideReinforceBtn;

	public Label nullItemPrompt;

	private Arm data;

	/// <summary>
	/// Slot position: picks the empty-slot image and prompt for GeneralHouse rows, and becomes the
	/// current index passed to ArmMenu for BlackSmith rows.
	/// </summary>
	private int indexInList;

	/// <summary>
	/// Stored by SetTouchableActiveFunction and called with this row by UpdateGestures.
	/// </summary>
	private ICallable touchableActivated;

	private KnightInfoEquipItem.VisitSourceType visitSource;

	public KnightInfoEquipItem()
	{
		visitSource = KnightInfoEquipItem.VisitSourceType.GeneralHouse;
	}

	public override void Init()
	{
		KnightInfoEquipItem knightInfoEquipItem = this;
		base.Init();

		itemIcon.Init();
		knightInfoEquipItem.InitBackground();
		knightInfoEquipItem.InitButton();
		knightInfoEquipItem.LocalizeWords();
		knightInfoEquipItem.RegisterGUIEvents();
		knightInfoEquipItem.InitVariables();
		knightInfoEquipItem.RegisterGesture();
		// Everything starts visible; the Data and VisitSource setters hide what does not apply.
		knightInfoEquipItem.ShowBaseData(true);
		knightInfoEquipItem.ShowSkillsData(true);
	}

	private void InitBackground()
	{
		// The background button starts 5 pixels right of the icon and spans the row height.
		backgroundBtn.rect.x = (itemIcon.rect.xMax + 5);
		backgroundBtn.rect.width = 300;
		backgroundBtn.rect.height = rect.height;
		underLineLabel.setBackground("between line_list_small", TextureType.DECORATION);
		skillBGLabel.setBackground("square_black", TextureType.DECORATION);
		skillBGLabel.txt = string.Empty;
	}

	private void InitButton()
	{
		guideReinforceBtn.setNorAndActBG("button_moreinfo_small2_normal", "button_moreinfo_small2_down");
		reinforceBtn.setNorAndActBG("Forging_button", "Forging_button_down");
	}

	private void LocalizeWords()
	{
	}

	private void InitVariables()
	{
		indexInList = 0;
		visitSource = KnightInfoEquipItem.VisitSourceType.GeneralHouse;
	}

	private void RegisterGUIEvents()
	{
		backgroundBtn.OnClick = DefaultOnClickBGBtn;
		lockBtn.OnClick = OnClickLockBtn;
		reinforceBtn.OnClick = OnClickReinforceBtn;
		// Both reinforce buttons share one handler, so either opens the same ArmMenu.
		guideReinforceBtn.OnClick = OnClickReinforceBtn;
		SetClickItemIcon(new CompilerGenerated.NoArgHandler(OnDefaultClickItemIcon));
	}

	private void RegisterGesture()
	{
		GestureManager.Instance().RegistTouchable(this);
	}

	private void UnregisterGesture()
	{
		GestureManager.Instance().RemoveTouchable(this);
	}

	public override int Draw()
	{
		KnightInfoEquipItem knightInfoEquipItem = this;
		if (!visible)
		{
			return 0;
		}
		prot_calcScreenRect();
		GUI.BeginGroup(rect);
		knightInfoEquipItem.Convert2ScreenRect(rect);
		// Children draw in this order, so the background button is drawn first, beneath the rest.
		backgroundBtn.Draw();
		underLineLabel.Draw();
		itemIcon.Draw();
		itemName.Draw();
		itemPropLife.Draw();
		itemPropAttack.Draw();
		itemPropTroopsLimit.Draw();
		if (null != skillBGLabel)
		{
			skillBGLabel.Draw();
		}
		if (null != skillProps)
		{
			for (int i = 0; i < skillProps.Length; i++)
			{
				skillProps[i].Draw();
			}
		}
		lockBtn.Draw();
		reinforceBtn.Draw();
		guideReinforceBtn.Draw();
		nullItemPrompt.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override void Update()
	{
		base.Update();
		if (null != itemIcon)
		{
			itemIcon.Update();
		}
	}

	public override void OnClear()
	{
		KnightInfoEquipItem knightInfoEquipItem = this;
		base.OnClear();
		knightInfoEquipItem.UnregisterGesture();
	}

	private void Convert2ScreenRect(Rect guiRect)
	{
		Vector2 vector = GUIUtility.GUIToScreenPoint(new Vector2(guiRect.xMin, guiRect.yMin));
		Vector2 vector2 = GUIUtility.GUIToScreenPoint(new Vector2(guiRect.xMax, guiRect.yMax));
	}

	/// <summary>
	/// GestureManager reads these ITouchable members; this row reports its screen rect and
	/// visibility, an empty name, no tag and z-order 0.
	/// </summary>
	public virtual Rect GetAbsoluteRect()
	{
		return ScreenRect;
	}

	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual bool IsVisible()
	{
		return visible;
	}

	public virtual object GetTag()
	{
		return null;
	}

	public virtual int GetZOrder()
	{
		return 0;
	}

	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		touchableActivated = activated;
	}

	private void UpdateGestures()
	{
		if (null != touchableActivated)
		{
			touchableActivated.Call(new object[]{this});
		}
	}

	public override void SetRowData(object @object)
	{
		// Rows filled from a list always use the GeneralHouse layout, and the handler is then told
		// through GearEquip_OnInit.
		Data = @object;
		VisitSource = KnightInfoEquipItem.VisitSourceType.GeneralHouse;

		if (handlerDelegate != null)
			handlerDelegate.handleItemAction("GearEquip_OnInit", this);
	}

	public virtual object Data
	{
		get
		{
			return data;
		}
		set
		{
			KnightInfoEquipItem knightInfoEquipItem = this;
			// Anything that is not an Arm becomes null and shows the empty slot.
			data = (value as Arm);
			if (null == data)
			{
				knightInfoEquipItem.NullEquipItemData();
			}
			else
			{
				knightInfoEquipItem.SetEquipItemData(data);
			}
		}
	}

	public virtual object IndexInList
	{
		set
		{
			// Set this before Data, since NullEquipItemData indexes the empty-slot tables with it.
			indexInList = RuntimeServices.UnboxInt32(value);
		}
	}

	public virtual void SetUIData(object data)
	{
		KnightInfoEquipItem.UIData uIData = data as KnightInfoEquipItem.UIData;
		if (null == uIData)
		{
			return;
		}
		// Data is set before VisitSource, so the source's button rules have the final say.
		Data = uIData.arm;
		VisitSource = uIData.source;
	}

	public virtual KnightInfoEquipItem.VisitSourceType VisitSource
	{
		get
		{
			return visitSource;
		}
		set
		{
			KnightInfoEquipItem knightInfoEquipItem = this;
			visitSource = value;

			// The skill background is hidden first, and only BlackSmith shows it again.
			if (skillBGLabel != null)
				skillBGLabel.SetVisible(false);
			KnightInfoEquipItem.VisitSourceType visitSourceType = visitSource;

			if (visitSourceType == KnightInfoEquipItem.VisitSourceType.BlackSmith)
			{
				lockBtn.SetVisible(true);

				if (skillBGLabel != null)
					skillBGLabel.SetVisible(true);
				reinforceBtn.SetVisible(true);
				guideReinforceBtn.SetVisible(false);
				// This replaces the SetVisible(true) above: the reinforce button shows only when
				// GearSysController allows arm operations.
				reinforceBtn.SetVisible(GearSysController.IsCanArmOperate());
			}
			else if (visitSourceType == KnightInfoEquipItem.VisitSourceType.GeneralHouse)
			{
				lockBtn.SetVisible(false);
				reinforceBtn.SetVisible(true);
				guideReinforceBtn.SetVisible(false);
				// GeneralHouse also needs an Arm, so an empty slot never shows reinforce.
				reinforceBtn.SetVisible(null != data && GearSysController.IsCanArmOperate());
			}
			else if (visitSourceType == KnightInfoEquipItem.VisitSourceType.Mount)
			{
				lockBtn.SetVisible(false);
				reinforceBtn.SetVisible(false);
				guideReinforceBtn.SetVisible(false);
				knightInfoEquipItem.ShowSkillsData(false);
			}
			// The in-knight marker on the icon shows only for BlackSmith rows.
			itemIcon.itemIsInKnight.SetVisible(visitSource == KnightInfoEquipItem.VisitSourceType.BlackSmith);
		}
	}

	public virtual void SetClickItemIcon(ICallable del)
	{
		itemIcon.SetOnClickDelegate(del);
		itemIcon.itemBackgroundBtn.clickParam = this;
	}

	private void OnDefaultClickItemIcon()
	{
		if (handlerDelegate != null)
			handlerDelegate.handleItemAction("GearEquip_OnClickItem", this);
	}

	private void NullEquipItemData()
	{
		KnightInfoEquipItem knightInfoEquipItem = this;
		itemIcon.Data = null;
		if (visitSource == KnightInfoEquipItem.VisitSourceType.GeneralHouse)
		{
			// Empty-slot art and prompt are looked up by indexInList, so it must lie within
			// GearSysHelpUtils.NullEquipImageNames and NullEquipPrompts; other sources keep
			// whatever art was there.
			itemIcon.SetNullItemIcon(GearSysHelpUtils.NullEquipImageNames[indexInList]);
			nullItemPrompt.txt = global::Datas.getArString(GearSysHelpUtils.NullEquipPrompts[indexInList]);
		}
		itemName.txt = string.Empty;
		knightInfoEquipItem.ShowBaseData(false);
		knightInfoEquipItem.ShowSkillsData(false);
		lockBtn.SetVisible(false);
		reinforceBtn.SetVisible(false);
		guideReinforceBtn.SetVisible(false);
		nullItemPrompt.SetVisible(true);
	}

	private void SetEquipItemData(Arm data)
	{
		KnightInfoEquipItem knightInfoEquipItem = this;
		itemIcon.Data = data;
		itemName.txt = global::Datas.getArString("gearName.g" + data.GDSID);
		knightInfoEquipItem.ShowBaseData(true);
		// Life and attack go through GetShowData before display, but troop limit does not; all
		// three are looked up by the arm's GDSID and StarLevel.
		double num = GearManager.Instance().GetArmLife(data.GDSID, data.StarLevel);
		num = GearManager.Instance().GetShowData(num);
		GearSysHelpUtils.SetItemProp(itemPropLife, 2, num);
		double num2 = GearManager.Instance().GetArmAttack(data.GDSID, data.StarLevel);
		num2 = GearManager.Instance().GetShowData(num2);
		GearSysHelpUtils.SetItemProp(itemPropAttack, 1, num2);
		int num3 = GearManager.Instance().GetArmTroop(data.GDSID, data.StarLevel);
		GearSysHelpUtils.SetItemProp(itemPropTroopsLimit, 3, num3);
		knightInfoEquipItem.ShowSkillsData(true);
		knightInfoEquipItem.SetSkillData(data);
		knightInfoEquipItem.SetItemLocked(data.Locked);
		nullItemPrompt.SetVisible(false);
		// Reapplying the current source refreshes button visibility now that data is non-null,
		// e.g. revealing reinforce in a GeneralHouse row.
		VisitSource = visitSource;
	}

	private void SetSkillData(Arm data)
	{
		if (null == skillProps)
		{
			return;
		}
		int num = 0;
		// Every slot is emptied first, so slots beyond the arm's skill count end up hidden.
		for (num = 0; num < skillProps.Length; num++)
		{
			skillProps[num].ArmData = null;
			skillProps[num].Data = null;
		}
		if (null != data)
		{
			num = 0;
			foreach (KeyValuePair<int, ArmSkill> keyValuePair in data.ArmSkills)
			{
				ArmSkill armSkill = keyValuePair.Value;
				if (num >= skillProps.Length)
				{
					return;
				}
				// ArmData goes in before Data so the slot can compute its value text.
				skillProps[num].ArmData = data;
				skillProps[num].Data = armSkill;
				// Skills are lit by position: with StarLevel 2, the first two skills in ArmSkills
				// order are light and the rest dark.
				skillProps[num].SetPropLabelLight(num < data.StarLevel);
				num++;
			}
		}
	}

	private void ShowBaseData(bool show)
	{
		itemPropLife.SetVisible(show);
		itemPropAttack.SetVisible(show);
		itemPropTroopsLimit.SetVisible(show);
	}

	private void ShowSkillsData(bool show)
	{
		if (null != skillProps)
		{
			for (int i = 0; i < skillProps.Length; i++)
			{
				skillProps[i].SetVisible(show);
			}
		}
		if (null != skillBGLabel)
		{
			skillBGLabel.SetVisible(show);
		}
	}

	private void SetItemLocked(bool locked)
	{
		string backGround = "Equipment_unlocked";
		if (locked)
		{
			backGround = "Equipment_lock";
		}
		lockBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture(backGround, TextureType.BUTTON);
	}

	public virtual void SetOnClickBGBtn(ICallable del)
	{
		// Replaces the default handler that forwards GearEquip_OnClickBGBtn.
		backgroundBtn.OnClick = del;
		backgroundBtn.clickParam = this;
	}

	private void DefaultOnClickBGBtn()
	{
		if (handlerDelegate == null)
			return;
		handlerDelegate.handleItemAction("GearEquip_OnClickBGBtn", this);
	}

	private void OnClickLockBtn()
	{
		KnightInfoEquipItem knightInfoEquipItem = this;
		if (null != data)
		{
			// Requests the opposite of the current lock state; the local state changes only when
			// the server reply succeeds.
			knightInfoEquipItem.UnityNetReqLockEquip(data.PlayerID, !data.Locked);
		}
	}

	public virtual void OnClickReinforceBtn()
	{
		if (!GearSysController.IsCanArmOperate())
		{
			return;
		}
		if (null == data)
		{
			return;
		}
		Hashtable hashtable = new Hashtable();
		if (visitSource == KnightInfoEquipItem.VisitSourceType.GeneralHouse)
		{
			// Null slots are dropped from the knight's arms, and this arm's position in the
			// compacted list becomes currentarm; for arms [A, null, B] with B shown, the list is
			// [A, B] and currentarm is 1. If the arm is not found, currentarm equals the list
			// length.
			Arm[] arms = GearData.Instance().CurrentKnight.Arms;
			UnityScript.Lang.Array array = new UnityScript.Lang.Array();
			int i;
			for (i = 0; i < arms.Length; i++)
			{
				if (null != arms[i])
				{
					array.Push(arms[i]);
				}
			}
			int num = 0;
			for (num = 0; num < array.Count; num++)
			{
				if (RuntimeServices.EqualityOperator(array[num], data))
				{
					break;
				}
			}
			hashtable["currentarm"] = num;
			hashtable["arms"] = array.ToBuiltin(typeof(Arm));
		}
		else if (visitSource == KnightInfoEquipItem.VisitSourceType.BlackSmith)
		{
			// BlackSmith rows take indexInList as the position within the arms of this category,
			// sorted by GearWeaponry.
			hashtable["currentarm"] = indexInList;
			var list = GearManager.Instance().GearWeaponry.GetSortArmsByType(data.Category);
			hashtable["arms"] = list.ToArray();
		}
		// For Mount rows the menu opens with an empty hashtable.
		MenuMgr.instance.PushMenu("ArmMenu", hashtable, string.Empty);
	}

	private void UnityNetReqLockEquip(int itemUniqId, bool locked)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("uniqId", itemUniqId);
		if (locked)
		{
			hashtable.Add("lock", 1);
		}
		else
		{
			hashtable.Add("lock", 0);
		}
		UnityNet.ReqGearLockEquip(hashtable, ReqLockEquipOk, ReqLockEquipError);
	}

	private void ReqLockEquipOk(HashObject result)
	{
		KnightInfoEquipItem knightInfoEquipItem = this;
		_Global.Log("ReqLockEquipOk");
		// The reply's content is not read; the lock state is simply toggled, and the handler
		// receives the new value.
		data.Locked = !data.Locked;
		knightInfoEquipItem.SetItemLocked(data.Locked);

		if (handlerDelegate != null)
			handlerDelegate.handleItemAction("GearEquip_OnReqLock", data.Locked);
	}

	private void ReqLockEquipError(string msg, string errorCode)
	{
		// A failed request only logs, leaving the lock icon and state unchanged.
		_Global.Log("ReqLockEquipError.errorCode:" + errorCode);
	}

	public override void OnPopOver()
	{
		backgroundBtn.OnPopOver();
		if (null != skillBGLabel)
		{
			skillBGLabel.OnPopOver();
		}
		underLineLabel.OnPopOver();
		itemIcon.OnPopOver();
		itemName.OnPopOver();
		lockBtn.OnPopOver();
		reinforceBtn.OnPopOver();
		guideReinforceBtn.OnPopOver();
		// Child controls are popped first, then this row is destroyed.
		UIObject.TryDestroy(this);
	}
}
