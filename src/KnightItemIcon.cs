using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// The picture of a piece of gear on its background button: Data is the Arm shown (null shows the
/// empty slot's picture from SetNullItemIcon). Hilighten marks it selected (the button's pressed
/// background over it), Darken unmarks it.
/// </summary>
[Serializable]
public class KnightItemIcon : UIObject
{
	public Button itemBackgroundBtn;
	public Label itemIcon;
	public Label itemIsInKnight;

	protected Arm m_arm;
	protected bool m_hilighted = false;

	public override void Init()
	{
		itemBackgroundBtn.Init();
		itemIcon.Init();
		itemIsInKnight.Init();
		itemIsInKnight.SetVisible(false);
		m_hilighted = false;
	}

	public object Data
	{
		get { return m_arm; }
		set
		{
			m_arm = value as Arm;
			if (m_arm != null)
				GearSysHelpUtils.SetEquipItemIcon(itemIcon, m_arm.GDSID);
			else
				itemIcon.useTile = false;
		}
	}

	/// <summary>
	/// The picture of an empty slot.
	/// </summary>
	public void SetNullItemIcon(string imageName)
	{
		itemIcon.useTile = true;
		itemIcon.tile = TextureMgr.instance().GetGearIcon(imageName);
	}

	public void SetOnClickDelegate(ICallable del)
	{
		itemBackgroundBtn.OnClick = del;
	}

	public void Hilighten()
	{
		m_hilighted = true;
	}

	public void Darken()
	{
		m_hilighted = false;
	}

	public override void Update()
	{
		itemIcon.Update();
	}

	public override void OnPopOver()
	{
		itemIcon.OnPopOver();
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		GUI.BeginGroup(rect);
		itemBackgroundBtn.Draw();
		itemIcon.Draw();
		// Selected: the button's pressed background over the picture.
		if (m_hilighted && itemBackgroundBtn.mystyle.active.background != null)
			GUI.DrawTexture(itemBackgroundBtn.rect, itemBackgroundBtn.mystyle.active.background);
		itemIsInKnight.Draw();
		GUI.EndGroup();
		return -1;
	}
}
