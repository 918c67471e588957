/*
 * Draws one bookmark row: its name and coordinates, a selection toggle, and favourite, friendly
 * and hostile tag buttons. The static editMode flag, shared by every row, drives a slide in
 * Update. The toggle moves between x = -width and posMax, taken from the layout in Awake; the
 * title, description and attach label move with it, and Draw fades the toggle by its position.
 * SetRowData binds a BookmarkItemInfo and snaps the row straight to the current mode. Tag clicks
 * flip local flags, swap button textures and write all three flags back to the data. Renames are
 * checked in inputDoneFunc. Clicking a row outside renaming either hands its coordinates to the
 * march menu or searches the world map, then saves location changes and pops the menu.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BookmarkItem : ListItem
{
	public ToggleButton toggle;

	public Button bgButton;

	public Label divideline;

	public Button btnEdit;

	[NonSerialized]
	public static BookMarkMenuType Menutype;

	public Button btnFavorite;

	public Button btnFriendly;

	public Button btnHostile;

	public Label lblAttachInfo;

	public Label l_Flag;

	public Label l_remarkFlag1;

	public Label l_remarkFlag2;

	public Label l_remarkFlag3;

	public InputText inputTextTitle;

	/// <summary>
	/// The flag is static, so all rows slide together; reset clears it along with marchMode.
	/// </summary>
	[NonSerialized]
	public static bool editMode;

	/// <summary>
	/// The flag is used once only: onItemClick clears it after sending coordinates to MarchMenu.
	/// </summary>
	[NonSerialized]
	public static bool marchMode;

	/// <summary>
	/// This is the toggle's x as laid out, read in Awake before any slide. It is the resting place
	/// in edit mode and the full-opacity end in Draw.
	/// </summary>
	private int posMax;

	private Bookmark.BookmarkItemInfo itemData;

	private bool isFavorite;

	private bool isFriendly;

	private bool isHostile;

	/// <summary>
	/// SetRowData points m_data and itemData at the same object.
	/// </summary>
	private Bookmark.BookmarkItemInfo m_data;

	private bool canEdit;

	static BookmarkItem()
	{
		Menutype = BookMarkMenuType.All;
	}

	public static void reset()
	{
		editMode = false;
		marchMode = false;
	}

	public override void Awake()
	{
		base.Awake();
		posMax = (int)toggle.rect.x;
	}

	public override void Init()
	{
		// Pressed backgrounds always use the "2" textures; normal backgrounds follow the tag flags
		// in setButtonsOfTagDisplaySetting.
		btnFavorite.mystyle.active.background = TextureMgr.instance().LoadTexture("Type_xingdi2", TextureType.BUTTON);
		btnFriendly.mystyle.active.background = TextureMgr.instance().LoadTexture("Type_Peace2", TextureType.BUTTON);
		btnHostile.mystyle.active.background = TextureMgr.instance().LoadTexture("Type_Hostility2", TextureType.BUTTON);
	}

	public override void SetRowData(object data)
	{
		BookmarkItem bookmarkItem = this;
		m_data = (data as Bookmark.BookmarkItemInfo);
		inputTextTitle.hidInput = false;
		inputTextTitle.inputDoneFunc = inputDoneFunc;
		itemData = m_data;
		title.SetFont(FontSize.Font24, FontType.SYSTEM_BORDER);
		title.SetNormalTxtColor(FontColor.System);
		title.txt = m_data.name + " " + "(" + m_data.x + "," + m_data.y + ")";
		inputTextTitle.txt = m_data.name;
		canEdit = m_data.permitDel;
		toggle.SetVisible(m_data.permitDel);
		toggle.selected = m_data.selectedFlag;
		// The toggle writes selection straight into the bound data, and the previous line reads it
		// back when data is bound again.
		toggle.valueChangedFunc = delegate(bool v)
		{
			itemData.selectedFlag = v;
		};
		bgButton.clickParam = data;
		bgButton.OnClick = new Action<object>(onItemClick);
		btnFavorite.visible = canEdit;
		btnFriendly.visible = canEdit;
		btnHostile.visible = canEdit;
		// With attach info, the label shows it and the flag gets the yellow map-flag icon;
		// otherwise the label is hidden and the flag uses the labeled decoration.
		if (!string.IsNullOrEmpty(m_data.attachInfo) && m_data.attachInfo != string.Empty)
		{
			lblAttachInfo.visible = true;
			lblAttachInfo.txt = m_data.attachInfo;
			l_Flag.setBackground("icon_map_view_flag_yellow_0", TextureType.ICON_ELSE);
		}
		else
		{
			lblAttachInfo.visible = false;
			l_Flag.setBackground("Bookmark_labeled", TextureType.DECORATION);
		}
		btnFavorite.OnClick = (SimpleDelegate)btnFavoriteClick;
		btnFriendly.OnClick = (SimpleDelegate)btnFriendlyClick;
		btnHostile.OnClick = (SimpleDelegate)btnHostileClick;
		// The row snaps to the mode's target without animation. For example, with width 40, posMax
		// 10 and editMode false, the target is -40 and the shift is -50. That shift moves the
		// toggle, title, description and attach label, and the input box lines up with the title.
		int num = editMode ? posMax : ((int)(0f - toggle.rect.width));
		if (toggle.rect.x != (float)num)
		{
			int num2 = (int)((float)num - toggle.rect.x);
			toggle.rect.x += num2;
			title.rect.x += num2;
			inputTextTitle.rect.x = title.rect.x;
			description.rect.x += num2;
			lblAttachInfo.rect.x += num2;
		}
		btnEdit.OnClick = (SimpleDelegate)btnEditClick;
		inputTextTitle.visible = false;
		title.visible = true;
		isFavorite = m_data.isFavorite;
		isHostile = m_data.isHostile;
		isFriendly = m_data.isFriendly;
		bookmarkItem.setButtonsOfTagDisplaySetting();
	}

	public override void Update()
	{
		BookmarkItem bookmarkItem = this;
		// Each frame moves the toggle by LISTITEM_MOVE_SPEED toward its target and clamps any
		// overshoot by shrinking the step. For example, with speed 10, posMax 20 and the toggle at
		// 15: 25 overshoots by 5, so the step becomes 5, the toggle sits at 20, and the title
		// moves 3.
		int num = Constant.LISTITEM_MOVE_SPEED;
		int num2 = (int)(0f - toggle.rect.width);
		if (editMode)
		{
			if (!(toggle.rect.x >= (float)posMax))
			{
				toggle.rect.x += num;
				if (!(toggle.rect.x <= (float)posMax))
				{
					num -= (int)(toggle.rect.x - (float)posMax);
					toggle.rect.x = posMax;
				}
				title.rect.x += num - 2;
				description.rect.x += num - 2;
				inputTextTitle.rect.x = title.rect.x;
				lblAttachInfo.rect.x += num - 2;
			}
			if (canEdit)
			{
				btnEdit.visible = true;
			}
			// The name input shows only while the data's editing flag is set. Tag buttons appear
			// only for deletable bookmarks, and the display flags are hidden in edit mode.
			inputTextTitle.visible = m_data.editing;
			title.visible = !inputTextTitle.visible;
			btnFavorite.SetVisible(canEdit);
			btnFriendly.SetVisible(canEdit);
			btnHostile.SetVisible(canEdit);
			l_Flag.SetVisible(false);
			l_remarkFlag1.SetVisible(false);
			l_remarkFlag2.SetVisible(false);
			l_remarkFlag3.SetVisible(false);
		}
		else
		{
			if (!(toggle.rect.x <= (float)num2))
			{
				toggle.rect.x -= num;
				if (!(toggle.rect.x >= (float)num2))
				{
					num -= (int)((float)num2 - toggle.rect.x);
					toggle.rect.x = num2;
				}
				title.rect.x -= num - 2;
				inputTextTitle.rect.x -= num - 2;
				description.rect.x = title.rect.x;
				lblAttachInfo.rect.x -= num - 2;
				inputTextTitle.visible = false;
				title.visible = true;
			}
			btnEdit.visible = false;
			btnFavorite.SetVisible(false);
			btnFriendly.SetVisible(false);
			btnHostile.SetVisible(false);
			l_Flag.SetVisible(true);
			// Outside edit mode the tags show as small remark icons instead of buttons.
			bookmarkItem.setRemarkFlags();
			bookmarkItem.setButtonsOfTagDisplaySetting();
		}
	}

	private void btnEditClick()
	{
		// The handler may be unset; when present it gets BOOKMARK_EDIT_ITEM with the bound data.
		inputTextTitle.openKeyboard(true);
		if (handlerDelegate != null)
		{
			handlerDelegate.handleItemAction(Constant.Action.BOOKMARK_EDIT_ITEM, m_data);
		}
	}

	protected virtual string inputDoneFunc(string newStr)
	{
		string result2;
		// A comma, apostrophe or double quote rejects the name: the title shows the coordinates in
		// red markup, an error is pushed and the old name is returned. Names over 20 characters
		// are also rejected with the old name kept. A changed valid name goes through ChangeName;
		// an unchanged one is returned as is.
		if (newStr.Contains(",") || newStr.Contains("'") || newStr.Contains("\""))
		{
			title.txt = m_data.name + " " + "(" + "<color=#e4154bff>" + m_data.x + "," + m_data.y + "</color>" + ")";
			inputTextTitle.txt = m_data.name;
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("bookmark.BookmarkName1"));
			result2 = m_data.name;
		}
		else if (newStr.Length > 20)
		{
			title.txt = m_data.name;
			inputTextTitle.txt = m_data.name;
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("bookmark.BookmarkName2"));
			result2 = m_data.name;
		}
		else if (m_data.name != newStr)
		{
			m_data.ChangeName(newStr);
			title.txt = newStr;
			inputTextTitle.txt = newStr;
			result2 = newStr;
		}
		else
		{
			result2 = newStr;
		}
		return result2;
	}

	private void btnFavoriteClick()
	{
		BookmarkItem bookmarkItem = this;
		// Each tag click flips one flag, refreshes all three textures, then writes all three flags
		// to the data.
		isFavorite = !isFavorite;
		bookmarkItem.setButtonsOfTagDisplaySetting();
		bookmarkItem.setBookMarkTags();
	}

	private void btnFriendlyClick()
	{
		BookmarkItem bookmarkItem = this;
		isFriendly = !isFriendly;
		bookmarkItem.setButtonsOfTagDisplaySetting();
		bookmarkItem.setBookMarkTags();
	}

	private void btnHostileClick()
	{
		BookmarkItem bookmarkItem = this;
		isHostile = !isHostile;
		bookmarkItem.setButtonsOfTagDisplaySetting();
		bookmarkItem.setBookMarkTags();
	}

	private void setButtonsOfTagDisplaySetting()
	{
		btnFavorite.mystyle.normal.background = ((!isFavorite) ? TextureMgr.instance().LoadTexture("Type_xingdi", TextureType.BUTTON) : TextureMgr.instance().LoadTexture("Type_xingdi2", TextureType.BUTTON));
		btnFriendly.mystyle.normal.background = ((!isFriendly) ? TextureMgr.instance().LoadTexture("Type_Peace", TextureType.BUTTON) : TextureMgr.instance().LoadTexture("Type_Peace2", TextureType.BUTTON));
		btnHostile.mystyle.normal.background = ((!isHostile) ? TextureMgr.instance().LoadTexture("Type_Hostility", TextureType.BUTTON) : TextureMgr.instance().LoadTexture("Type_Hostility2", TextureType.BUTTON));
	}

	public override int Draw()
	{
		int x = (int)(0f - toggle.rect.width);
		// Alpha is the slide fraction: 0 at -width and 1 at posMax. For example, width 40, posMax
		// 20 and the toggle at 0 give 40/60 ≈ 0.67.
		float a = (toggle.rect.x - (float)x) / (float)((float)posMax - (float)x);
		// Child rects are drawn relative to the row's rect until the matching EndGroup.
		GUI.BeginGroup(rect);
		bgButton.Draw();
		Color color = GUI.color;
		Color color2 = GUI.color; float a2;
		color2.a = (a2 = a);
		GUI.color = color2;
		toggle.Draw();
		// Restoring GUI.color keeps the fade on the toggle alone.
		GUI.color = color;
		title.Draw();
		inputTextTitle.Draw();
		description.Draw();
		divideline.Draw();
		btnEdit.Draw();
		l_Flag.Draw();
		btnFavorite.Draw();
		btnFriendly.Draw();
		btnHostile.Draw();
		l_remarkFlag1.Draw();
		l_remarkFlag2.Draw();
		l_remarkFlag3.Draw();
		GUI.EndGroup();
		return 0;
	}

	private void onItemClick(object param)
	{
		// Clicks are ignored while the bookmark is being renamed.
		if (!m_data.editing)
		{
			Bookmark.BookmarkItemInfo bookmarkItemInfo = param as Bookmark.BookmarkItemInfo;
			if (marchMode)
			{
				marchMode = false;
				MarchMenu marchMenu = MenuMgr.getInstance().getMenu("MarchMenu") as MarchMenu;
				// The march menu may not be open; if it is not, the coordinates are dropped, but
				// marchMode is still cleared.
				if ((bool)marchMenu)
				{
					marchMenu.setXYfromBookMark(bookmarkItemInfo.x, bookmarkItemInfo.y);
				}
			}
			else
			{
				GameMain.instance().searchWorldMap(_Global.INT32(bookmarkItemInfo.x), _Global.INT32(bookmarkItemInfo.y));
			}
			// On both paths the location changes are saved next. Success pops the menu and shows a
			// saved message only if something changed; failure pushes a localised error and pops.
			Bookmark.instance().setLocationsChanged(delegate(bool changed)
			{
				MenuMgr.instance.PopMenu(string.Empty);
				if (changed)
				{
					MenuMgr.instance.PushMessage(Datas.getArString("bookmark.BookmarkSaved"));
				}
			}, delegate(string errorMsg, string errorCode)
			{
				ErrorMgr.instance().PushError(string.Empty, UnityNet.localError(errorCode, errorMsg, null));
				MenuMgr.instance.PopMenu(string.Empty);
			});
		}
	}

	private void setBookMarkTags()
	{
		m_data.ChangeFavorite(isFavorite);
		m_data.ChangeFriendly(isFriendly);
		m_data.ChangeHostile(isHostile);
	}

	private void setRemarkFlags()
	{
		l_remarkFlag1.SetVisible(false);
		l_remarkFlag2.SetVisible(false);
		l_remarkFlag3.SetVisible(false);
		// Active tags are collected in the fixed order friendly, hostile, favourite and fill the
		// three labels from the first. For example, hostile plus favourite gives label 1 the
		// Type_Hostility2 icon and label 2 the Type_xingdi2 icon, and leaves label 3 hidden.
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		UnityScript.Lang.Array array2 = new UnityScript.Lang.Array();
		array2.Push(l_remarkFlag1);
		array2.Push(l_remarkFlag2);
		array2.Push(l_remarkFlag3);
		if (isFriendly)
		{
			HashObject value = new HashObject(new Hashtable
			{
				{ "priority", 1 },
				{ "icon", "Type_Peace2" }
			});
			array.Push(value);
		}
		if (isHostile)
		{
			HashObject value2 = new HashObject(new Hashtable
			{
				{ "priority", 2 },
				{ "icon", "Type_Hostility2" }
			});
			array.Push(value2);
		}
		if (isFavorite)
		{
			HashObject value3 = new HashObject(new Hashtable
			{
				{ "priority", 3 },
				{ "icon", "Type_xingdi2" }
			});
			array.Push(value3);
		}
		for (int i = 0; i < array.length; i++)
		{
			if (i >= array2.length)
			{
				continue;
			}
			HashObject hashObject = array[i] as HashObject;
			Label label = array2[i] as Label;
			if (!RuntimeServices.EqualityOperator(hashObject, null) && label != null)
			{
				label.setBackground(_Global.GetString(hashObject["icon"]), TextureType.BUTTON);
				label.SetVisible(true);
			}
		}
	}
}
