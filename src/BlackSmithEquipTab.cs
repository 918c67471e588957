/*
 * Shows the blacksmith's gear in five tabs, one scroll list per gear kind, along with a storage
 * counter, a locked-state prompt, a gear detail tip and a short toast. Init must run first: it
 * builds the tab labels, binds every scroll list to the item prefab with this object as item
 * delegate, and marks each list for rebuild. OnMenuTabChanged asks the gear controller whether the
 * feature is unlocked; if it is, the lists are shown and the selected one is filled, and otherwise
 * the callback it passes hides them and fills the locked prompt. Item events arrive through
 * handleItemAction, while Update and OnClickEquipItem share counters that decide when a touch may
 * close an open tip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

using UnityEngine;

[System.Serializable]
public class BlackSmithEquipTab : UIObject, IEventHandler
{
	public KnightInfoEquipItem prefabEquipItem;

	public Label lockedPrompt;

	public Label toastText;

	public Button storageCnt;

	public Button storageCntAddBtn;

	public ToolBar equipKindsToolbar;

	/// <summary>
	/// Localization keys in tab order; GetArmTypeByTabIndex compares against them by position, so
	/// reordering them changes which gear kind each tab shows.
	/// </summary>
	private readonly string[] ToolbarStrings;

	public ScrollList[] equipScrollLists;

	/// <summary>
	/// One flag per scroll list; true means the list's arms must be fetched again the next time
	/// UpdateScrollList runs for it.
	/// </summary>
	private bool[] needRebuildEquips;

	public GearInformationTip tip;

	private GearArmTip gearTip;

	/// <summary>
	/// Set when a touch closes the tip; while true, tipShowTimeCounter runs, and after 0.6 seconds
	/// lastIsTipShow is cleared.
	/// </summary>
	private bool isCanTimeCounter;

	private float tipShowTimeCounter;

	/// <summary>
	/// Seconds since the tip was marked shown; a touch may close the tip only once this reaches
	/// 0.55.
	/// </summary>
	private float tipCanHideCounter;

	/// <summary>
	/// True from showing a tip until a click consumes it or the close timer ends; while true, item
	/// clicks and background presses do not act.
	/// </summary>
	private bool lastIsTipShow;

	private KnightInfoEquipItem selectItem;

	private float toastTiming;

	public BlackSmithEquipTab()
	{
		ToolbarStrings = new string[]
		{
			"Gear.BlacksmithWeaponTab",
			"Gear.BlacksmithShieldTab",
			"Gear.BlacksmithHelmetTab",
			"Gear.BlacksmithArmorTab",
			"Gear.BlacksmithPantsTab"
		};
	}

	public override void Init()
	{
		base.Init();
		prefabEquipItem.Init();
		InitTabControl();
		InitScrollLists();
		InitTip();
		InitButton();
		InitLabel();
		RegisterGUIEvents();
		LocalizeWords();
		InitVariables();
		tip.CompareRequire = false;
		toastText.SetVisible(false);
	}

	private void InitLabel()
	{
		lockedPrompt.setBackground("square_black", TextureType.DECORATION);
		toastText.setBackground("black_Translucent", TextureType.DECORATION);
	}

	private void InitButton()
	{
		storageCntAddBtn.setNorAndActBG("add_Golden", "add_blue");
	}

	private void InitTabControl()
	{
		equipKindsToolbar.Init();
		equipKindsToolbar.indexChangedFunc = this.OnEquipKindsTabChanged;
		// The size 5 matches the five entries of ToolbarStrings.
		string[] array = new string[5];
		for (int i = 0; i < 5; i++)
		{
			array[i] = Datas.getArString(ToolbarStrings[i]);
		}
		equipKindsToolbar.toolbarStrings = array;
		equipKindsToolbar.selectedIndex = 0;
	}

	private void InitScrollLists()
	{
		// Sized by the number of scroll lists, which the tab count does not set; tab indexes are
		// used directly as indexes here.
		needRebuildEquips = new bool[equipScrollLists.Length];
		for (int i = 0; i < equipScrollLists.Length; i++)
		{
			equipScrollLists[i].Init(prefabEquipItem);
			equipScrollLists[i].Clear();
			equipScrollLists[i].itemDelegate = this;
			needRebuildEquips[i] = true;
		}
	}

	private void InitTip()
	{
		gearTip = new GearArmTip();
		gearTip.tip = tip;
		gearTip.Init();
	}

	private void RegisterGUIEvents()
	{
		// Both the counter and its add button open the same dialog explaining the storage limit,
		// because they share one delegate.
		storageCnt.OnClick = new Action(() => GearSysHelpUtils.PopupDefaultDialog(string.Empty, Datas.getArString("Gear.IncreaseStorageLimitDesc"), false));
		storageCntAddBtn.OnClick = storageCnt.OnClick;
	}

	private void LocalizeWords()
	{
		lockedPrompt.txt = Datas.getArString("Locked");
	}

	private void InitVariables()
	{
		isCanTimeCounter = false;
		tipShowTimeCounter = 0;
		lastIsTipShow = false;
		selectItem = null;
	}

	public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}
		equipKindsToolbar.Draw();
		for (int i = 0; i < equipScrollLists.Length; i++)
		{
			equipScrollLists[i].Draw();
		}
		lockedPrompt.Draw();
		storageCnt.Draw();
		storageCntAddBtn.Draw();
		// The tip is drawn after the lists and the toast last, so each appears over what came
		// before.
		DrawTip();
		toastText.Draw();
		return 0;
	}

	private void DrawTip()
	{
		if (!RuntimeServices.EqualityOperator(null, gearTip))
		{
			gearTip.Draw();
		}
	}

	public override void Update()
	{
		equipKindsToolbar.Update();
		for (int i = 0; i < equipScrollLists.Length; i++)
		{
			if (equipScrollLists[i].isVisible())
			{
				equipScrollLists[i].Update();
			}
		}
		// Example: a tip is shown at t=0. A touch at 0.3s is ignored because tipCanHideCounter is
		// below 0.55. A touch at 0.7s closes the tip and starts the 0.6s timer, and lastIsTipShow
		// stays true until the timer ends. A click from that same touch landing on an item
		// therefore only clears the flag and does not open a new tip.
		if (lastIsTipShow)
		{
			tipCanHideCounter += Time.deltaTime;
		}
		if (isCanTimeCounter)
		{
			tipShowTimeCounter += Time.deltaTime;
			if (tipShowTimeCounter >= 0.6f)
			{
				lastIsTipShow = false;
				tipCanHideCounter = 0;
				isCanTimeCounter = false;
			}
		}
		if (IsTouched() && !RuntimeServices.EqualityOperator(null, gearTip) && gearTip.IsShowTip() && !(tipCanHideCounter < 0.55f))
		{
			isCanTimeCounter = true;
			tipShowTimeCounter = 0;
			ClearSelectEquipItem();
		}
	}

	public override void OnClear()
	{
		if (!RuntimeServices.EqualityOperator(null, gearTip))
		{
			gearTip.OnPopOver();
		}
		for (int i = 0; i < equipScrollLists.Length; i++)
		{
			equipScrollLists[i].Clear();
		}
	}

	/// <summary>
	/// Called when this tab is shown; the returned flag picks the unlocked path, and the callback
	/// fills the locked prompt from the unlock conditions.
	/// </summary>
	public virtual void OnMenuTabChanged(int index)
	{
		if (GearSysController.CheckIsGearSysUnlocked(null, new CallableDelegate(delegate(UnityScript.Lang.Array resultDatas)
		{
			ShowEquipmentTab(false);
			storageCnt.SetVisible(false);
			storageCntAddBtn.SetVisible(false);
			lockedPrompt.SetVisible(true);
			if (!RuntimeServices.EqualityOperator(null, resultDatas))
			{
				UnityScript.Lang.Array array = new UnityScript.Lang.Array();
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(resultDatas);
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					SystemCfgCondition systemCfgCondition = ((!(current is SystemCfgCondition)) ? ((SystemCfgCondition)RuntimeServices.Coerce(current, typeof(SystemCfgCondition))) : ((SystemCfgCondition)current));
					// Only type 1 conditions are used; each pushes its level and then its building
					// name, so two such conditions give the four format arguments in the order
					// level, name, level, name.
					int num = _Global.INT32(systemCfgCondition.type);
					UnityRuntimeServices.Update(enumerator, systemCfgCondition);
					if (num == 1)
					{
						int num2 = _Global.INT32(systemCfgCondition.key);
						UnityRuntimeServices.Update(enumerator, systemCfgCondition);
						int num3 = _Global.INT32(systemCfgCondition.val);
						UnityRuntimeServices.Update(enumerator, systemCfgCondition);
						// Builds a key such as "buildingName.b5" for condition key 5.
						string text = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("buildingName.", "b"), num2));
						array.Push(num3);
						array.Push(text);
					}
				}
				// A count mismatch is only logged; the format below still reads four entries.
				if (array.Count != 4)
				{
					_Global.Log("Not match the Gear.BlacksmithUnlockDesc paramters!!!");
				}
				string text2 = string.Format(Datas.getArString("Gear.BlacksmithUnlockDesc"), array[0], array[1], array[2], array[3]);
				lockedPrompt.txt = text2;
			}
		})))
		{
			lockedPrompt.SetVisible(false);
			ShowEquipmentTab(true);
			SetStorageData();
			// Reuses the selected index, so returning to this tab shows the gear kind that was
			// last viewed.
			OnEquipKindsTabChanged(equipKindsToolbar.selectedIndex);
		}
	}

	private void SetStorageData()
	{
		storageCnt.SetVisible(true);
		storageCntAddBtn.SetVisible(true);
		Weaponry gearWeaponry = GearManager.Instance().GearWeaponry;
		List<Arm> arms = gearWeaponry.GetArms();
		int storageCount = GearManager.Instance().GetStorageCount();
		string arString = Datas.getArString("Gear.StorageLimit");
		// For example, 12 arms and a limit of 50 give the localized label followed by ":12/50".
		string format = RuntimeServices.op_Addition(arString, ":{0}/{1}");
		storageCnt.txt = string.Format(format, arms.Count, storageCount);
	}

	/// <summary>
	/// Only sets the flag; the list is refilled the next time its tab is selected.
	/// </summary>
	public virtual void MarkNeedRebuild(int index)
	{
		needRebuildEquips[index] = true;
	}

	/// <summary>
	/// Rebuilds every flagged list, counting tabs by the toolbar labels rather than by the scroll
	/// lists.
	/// </summary>
	private void FillAllEquipLists()
	{
		for (int i = 0; i < equipKindsToolbar.toolbarStrings.Length; i++)
		{
			UpdateScrollList(i, GetArmTypeByTabIndex(i));
		}
	}

	private void UpdateScrollList(int index, int kind)
	{
		if (!needRebuildEquips[index])
		{
			return;
		}
		Weaponry gearWeaponry = GearManager.Instance().GearWeaponry;
		List<Arm> sortArmsByType = gearWeaponry.GetSortArmsByType(kind);
		// An empty result clears the list but keeps the flag set, so an empty gear kind is fetched
		// again on every visit.
		if (sortArmsByType.Count != 0)
		{
			needRebuildEquips[index] = false;
			ScrollList scrollList = equipScrollLists[index];
			scrollList.Clear();
			scrollList.SetData((UnityScript.Lang.Array)sortArmsByType.ToArray());
			scrollList.ResetPos();
			scrollList.UpdateData();
			sortArmsByType.Clear();
		}
		else
		{
			equipScrollLists[index].Clear();
		}
	}

	/// <summary>
	/// Finds the gear kind by comparing the tab's label text with freshly localized strings, not by
	/// index; it returns -1 if no label matches, and the first match wins if two keys localize to
	/// the same text.
	/// </summary>
	private int GetArmTypeByTabIndex(int tabIndex)
	{
		int result = -1;
		string text = equipKindsToolbar.toolbarStrings[tabIndex];
		string text2 = text;
		if (!(text2 == Datas.getArString(ToolbarStrings[0])))
		{
			if (!(text2 == Datas.getArString(ToolbarStrings[1])))
			{
				if (!(text2 == Datas.getArString(ToolbarStrings[2])))
				{
					if (!(text2 == Datas.getArString(ToolbarStrings[3])))
					{
						if (text2 == Datas.getArString(ToolbarStrings[4]))
						{
							result = Constant.ArmType.Pants;
						}
					}
					else
					{
						result = Constant.ArmType.Armer;
					}
				}
				else
				{
					result = Constant.ArmType.Helmet;
				}
			}
			else
			{
				result = Constant.ArmType.Shield;
			}
		}
		else
		{
			result = Constant.ArmType.Sword;
		}
		return result;
	}

	private void ShowEquipmentTab(bool show)
	{
		equipKindsToolbar.SetVisible(show);
		for (int i = 0; i < equipScrollLists.Length; i++)
		{
			equipScrollLists[i].SetVisible(show);
		}
	}

	public virtual void SelectEquipKindsTabIndex(int index)
	{
		OnEquipKindsTabChanged(index);
	}

	private void OnEquipKindsTabChanged(int index)
	{
		// Only the upper bound is checked.
		if (index >= equipScrollLists.Length)
		{
			Debug.LogWarning("Array out of range!!!");
			return;
		}
		UpdateScrollList(index, GetArmTypeByTabIndex(index));
		for (int i = 0; i < equipScrollLists.Length; i++)
		{
			// Only the selected kind's list stays visible.
			equipScrollLists[i].SetVisible(i == index);
		}
	}

	/// <summary>
	/// Dispatches item events by action name; unknown names are ignored.
	/// </summary>
	public virtual void handleItemAction(string action, object param)
	{
		string text = action;
		if (!(text == "GearEquip_OnInit"))
		{
			if (!(text == "GearEquip_OnClickItem"))
			{
				if (!(text == "GearEquip_OnReqLock"))
				{
					if (text == "GearEquip_OnClickBGBtn")
					{
						OnClickEquipItemBGBtn(param);
					}
				}
				else
				{
					OnEquipItemReqLock(param);
				}
			}
			else
			{
				OnClickEquipItem(param);
			}
		}
		else
		{
			OnInitEquipItem(param);
		}
	}

	private void OnClickEquipItemBGBtn(object param)
	{
		KnightInfoEquipItem knightInfoEquipItem = param as KnightInfoEquipItem;
		// A background press opens reinforcement only for an item with data and while no tip is
		// marked shown.
		if (!((UnityEngine.Object)null == (UnityEngine.Object)knightInfoEquipItem) && !RuntimeServices.EqualityOperator(null, knightInfoEquipItem.Data) && !lastIsTipShow)
		{
			knightInfoEquipItem.OnClickReinforceBtn();
		}
	}

	private void OnInitEquipItem(object param)
	{
		KnightInfoEquipItem knightInfoEquipItem = param as KnightInfoEquipItem;
		if (!((UnityEngine.Object)null == (UnityEngine.Object)knightInfoEquipItem) && !RuntimeServices.EqualityOperator(null, knightInfoEquipItem.Data))
		{
			knightInfoEquipItem.VisitSource = KnightInfoEquipItem.VisitSourceType.BlackSmith;
		}
	}

	private void OnClickEquipItem(object param)
	{
		KnightInfoEquipItem knightInfoEquipItem = param as KnightInfoEquipItem;
		// A press on an empty slot or an item without data closes the tip and clears the
		// selection.
		if ((UnityEngine.Object)null == (UnityEngine.Object)knightInfoEquipItem || RuntimeServices.EqualityOperator(null, knightInfoEquipItem.Data))
		{
			ClearSelectEquipItem();
			return;
		}
		// Stops the close timer; if a tip was marked shown, this click only clears that mark
		// instead of selecting.
		isCanTimeCounter = false;
		if (lastIsTipShow)
		{
			lastIsTipShow = false;
			tipCanHideCounter = 0;
		}
		else
		{
			SelectEquipItem(knightInfoEquipItem);
		}
	}

	private void SelectEquipItem(KnightInfoEquipItem uiObject)
	{
		if (!RuntimeServices.EqualityOperator(null, gearTip))
		{
			gearTip.SetIsShowCompare(false);
			gearTip.ShowTip(uiObject.Data as Arm);
			lastIsTipShow = true;
			tipCanHideCounter = 0;
		}
		selectItem = uiObject;
		selectItem.itemIcon.Hilighten();
	}

	private void ClearSelectEquipItem()
	{
		if (!RuntimeServices.EqualityOperator(null, gearTip))
		{
			gearTip.CloseTip();
		}
		// Uses Unity's object-to-bool conversion, so a destroyed item counts as absent.
		if ((bool)selectItem)
		{
			selectItem.itemIcon.Darken();
		}
		selectItem = null;
	}

	private void OnEquipItemReqLock(object param)
	{
		// param is a boxed bool; true shows the locked message and false the unlocked one.
		if (RuntimeServices.UnboxBoolean(param))
		{
			ShowToastText(Datas.getArString("Gear.GearLockedDesc"));
		}
		else
		{
			ShowToastText(Datas.getArString("Gear.GearUnlockDesc"));
		}
	}

	private void ShowToastText(string text)
	{
		toastText.rect.x = 0f;
		toastText.rect.y = 420f;
		toastText.rect.width = 640f;
		// Text that fits on one line gets a 70-pixel box, and anything taller gets 80.
		float num = toastText.mystyle.CalcHeight(new GUIContent(text), Screen.width);
		if ((double)num <= toastText.mystyle.lineHeight)
		{
			toastText.rect.height = 70f;
		}
		else
		{
			toastText.rect.height = 80f;
		}
		toastText.SetVisible(true);
		toastText.txt = text;
		toastTiming = 0f;
		// toastTiming adds 1.2 after the extend and 1 after the stay, reaching 2.2 before the
		// toast hides. A new toast resets it to 0, so if the old chain's stay finishes afterward,
		// the total is only 1 and the new toast stays visible.
		BothwayExtendAnim.StartAnim(toastText, BothwayExtendAnim.ExtendStyle.UpDown, 1.2f, delegate
		{
			toastTiming += 1.2f;
			TimeStayAnimation.StartAnim(toastText, 1f, delegate
			{
				toastTiming += 1f;
				if (!(toastTiming < 2.2f))
				{
					toastText.SetVisible(false);
				}
			});
		});
	}

	/// <summary>
	/// Forces the current kind's list to refetch, because the gear may have changed elsewhere.
	/// </summary>
	public virtual void OnTopMenuChanged()
	{
		SetStorageData();
		needRebuildEquips[equipKindsToolbar.selectedIndex] = true;
		OnEquipKindsTabChanged(equipKindsToolbar.selectedIndex);
	}

	/// <summary>
	/// Only the first touch counts, and only in its Began phase; mouse input is not read.
	/// </summary>
	private bool IsTouched()
	{
		bool result = false;
		if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			if (touch.phase == TouchPhase.Began)
			{
				result = true;
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				result = false;
			}
		}
		return result;
	}
}
