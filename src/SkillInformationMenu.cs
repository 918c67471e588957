/*
 * A pop-up menu that shows the base gear skill ids from GearManager in a scrolling list, under a
 * help text and three column header labels. Init builds the parts once and registers the menu for
 * touches. OnPush takes a MenuType, reloads the list and then lays out the page. AutoLayout picks
 * the help text for that type and stacks the labels and list below the text's measured height.
 * DrawItem paints the parts each frame, and OnPopOver clears the list and destroys the cloned
 * header.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class SkillInformationMenu : Menu, ITouchable
{
	[System.Serializable]
	public enum MenuType
	{
		Knight = 0,
		Grade = 1,
		Strenthen = 2
	}

	public ScrollList view;

	public MenuHead baseMenuHead;

	public Button close;

	public SkillInformationItem item;

	public Label attribute;

	public Label benifit;

	public Label type;

	private MenuType menuType;

	public Label description;

	private MenuHead mMenuHead;

	private Rect mAbsoluteRect;

	private ICallable mActivated;

	private ICallable receiverActivated;

	public SkillInformationMenu()
	{
	}

	public override void Init()
	{
		// SetTitle must run after InitMenuHead, because it writes into mMenuHead, which is null
		// until then.
		SkillInformationMenu skillInformationMenu = this;
		base.Init();
		view.Init(item);
		skillInformationMenu.InitBackground();
		skillInformationMenu.InitMenuHead();
		attribute.Init();
		benifit.Init();
		type.Init();
		attribute.txt = Datas.getArString("Gear.AttributeIcon");
		benifit.txt = Datas.getArString("Gear.BenefitTroops");
		type.txt = Datas.getArString("Gear.AttributeType");
		SetTitle(Datas.getArString("Gear.EquipmentAttributeTitle"));
		skillInformationMenu.InitAbsoluteRect();
		description.Init();
		GestureManager.Instance().RegistTouchable(this);
	}

	private void InitBackground()
	{
		m_color = new Color(1f, 1f, 1f, 1f);
		bgMiddleBodyPic = TextureMgr.instance().BackgroundSpt().GetTile("ui_bg_wood");
	}

	private void InitMenuHead()
	{
		// The header is a clone of baseMenuHead, so moving its back tile leaves the shared
		// template unchanged; OnPopOver destroys this clone.
		mMenuHead = (MenuHead)UnityEngine.Object.Instantiate(baseMenuHead);
		mMenuHead.Init();
		// Rect is a value type, so the code edits a copy and writes it back; setting rect.y on the
		// property directly would not compile.
		Rect rect = mMenuHead.backTile.rect;
		rect.y = -52f;
		mMenuHead.backTile.rect = rect;
		mMenuHead.leftHandler = new Action(this.menuLeftHandler);
	}

	private void menuLeftHandler()
	{
		MenuMgr.instance.PopMenu(string.Empty);
	}

	public virtual void SetTitle(string title)
	{
		mMenuHead.l_title.txt = title;
	}

	public override void Update()
	{
		view.Update();
		description.Update();
	}

	public override int Draw()
	{
		base.Draw();
		return 0;
	}

	public override void DrawItem()
	{
		SkillInformationMenu skillInformationMenu = this;
		mMenuHead.Draw();
		description.Draw();
		view.Draw();
		attribute.Draw();
		benifit.Draw();
		type.Draw();
		frameTop.Draw();
		skillInformationMenu.DrawInterface();
	}

	public override void OnPush(object hash)
	{
		SkillInformationMenu skillInformationMenu = this;
		base.OnPush(hash);
		// hash must be a boxed MenuType or its underlying int; any other boxed type throws
		// InvalidCastException on unboxing.
		menuType = (MenuType)hash;
		description.txt = string.Empty;
		skillInformationMenu.Read();
		view.AutoLayout();
		AutoLayout();
	}

	private void Read()
	{
		SkillInformationMenu skillInformationMenu = this;
		// When GearManager returns null, Read exits before clearing, so the list keeps whatever
		// data it already had.
		System.Collections.Generic.List<int> baseSkills = GearManager.Instance().GetBaseSkills();
		if (baseSkills == null)
		{
			return;
		}
		skillInformationMenu.DestroyResources();
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		for (int i = 0; i < baseSkills.Count; i++)
		{
			array[i] = baseSkills[i];
		}
		view.SetData(array);
	}

	public virtual void AutoLayout()
	{
		switch (menuType)
		{
			case MenuType.Knight:
				description.txt = Datas.getArString("IngameHelp.Gear_Text1") + "\n" + "\n" + Datas.getArString("IngameHelp.Gear_Text2");
				break;
			case MenuType.Grade:
				description.txt = Datas.getArString("IngameHelp.Gear_Text3");
				break;
			case MenuType.Strenthen:
				description.txt = Datas.getArString("IngameHelp.Gear_Text4");
				break;
		}
		// For example, if the description starts at y 100 and its text is 200 high, the labels go
		// to y 330; with 30-high label text the list starts at y 370 and is 590 high.
		int txtHeight = description.GetTxtHeight();
		attribute.rect.y = description.rect.y + txtHeight + 30f;
		benifit.rect.y = attribute.rect.y;
		type.rect.y = attribute.rect.y;
		txtHeight = attribute.GetTxtHeight();
		view.rect.y = attribute.rect.y + (float)txtHeight + 10f;
		// The list stretches to the bottom of the 960-high area that InitAbsoluteRect also uses.
		view.rect.height = 960f - view.rect.y;
	}

	public override void OnPopOver()
	{
		SkillInformationMenu skillInformationMenu = this;
		skillInformationMenu.DestroyResources();
		UIObject.TryDestroy(mMenuHead);
	}

	private void DestroyResources()
	{
		view.Clear();
	}

	public override void OnPop()
	{
	}

	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual bool IsVisible()
	{
		return visible;
	}

	private void InitAbsoluteRect()
	{
		mAbsoluteRect = new Rect(0f, 0f, 640f, 960f);
	}

	public virtual Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}

	public virtual int GetZOrder()
	{
		// The fixed z order of 1000 ranks this menu against other touchables registered with
		// GestureManager.
		return 1000;
	}

	public virtual void SetTouchableActiveFunction(ICallable Activated)
	{
		mActivated = Activated;
	}

	/// <summary>
	/// Runs last in DrawItem, so the activation callback sees the menu after every part has been
	/// drawn.
	/// </summary>
	private void DrawInterface()
	{
		if (mActivated != null)
		{
			mActivated.Call(new object[] { this });
		}
		if (receiverActivated != null)
		{
			receiverActivated.Call(new object[] { this });
		}
	}
}
