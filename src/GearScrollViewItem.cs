using System;
using UnityEngine;
using Boo.Lang;

/// <summary>
/// One arm as the gear screens show it: a row of the arm lists (Scroll), a piece on the knight
/// (Knight), an empty slot (Blank) or the copy that follows the finger (Move). It draws its own
/// icon over the shared parts of GearItems (background, stars, highlight) and takes gestures
/// itself: it registers with GestureManager in Init and leaves in OnClear/OnPopOver.
/// </summary>
[Serializable]
public class GearScrollViewItem : ListItem, ITouchable
{
	public enum ItemType
	{
		Blank,
		Knight,
		Scroll,
		Move
	}

	/// <summary>
	/// type: where the item is shown; sourceType: where a dragged copy comes from. isRed (on an
	/// arm's Tag): the current knight cannot wear it.
	/// </summary>
	[Serializable]
	public class Tag
	{
		public ItemType type;
		public ItemType sourceType;
		public bool isRed;
	}

	public Tag tagItem = new Tag();
	public Label lblIcon;
	// Where touches count (the parent's coordinates), empty for the item's rect.
	public Rect SensingArea;

	private Arm arm;
	private bool hilighted;
	private bool iconFitted;
	private ICallable activated;

	public override void Init()
	{
		lblIcon.Init();
		GestureManager.Instance().RegistTouchable(this);
	}

	public virtual Arm TheArm
	{
		get { return arm; }
		set
		{
			arm = value;
			lblIcon.useTile = false;
			lblIcon.mystyle.normal.background = arm == null ? null : TextureMgr.instance().LoadTexture(GearManager.Instance().GetImageName(arm), TextureType.GEAR);
		}
	}

	/// <summary>
	/// A list row: data is the Arm.
	/// </summary>
	public override void SetRowData(object data)
	{
		TheArm = data as Arm;
	}

	/// <summary>
	/// An empty slot of the knight showing the outline of its category (1..5).
	/// </summary>
	public virtual void SetBlank(int category)
	{
		arm = null;
		tagItem.type = ItemType.Blank;
		lblIcon.useTile = true;
		lblIcon.tile = TextureMgr.instance().GetGearIcon(GearSysHelpUtils.NullEquipImageNames[category - 1]);
	}

	public virtual void SetRect(Rect r)
	{
		rect = r;
		iconFitted = false;
	}

	/// <summary>
	/// Fits the icon into r (the parent's coordinates) keeping the picture's proportions.
	/// </summary>
	public virtual void WithinRect(Rect r)
	{
		Texture2D tex = lblIcon.mystyle.normal.background;
		float w = tex != null && tex.width > 0 ? tex.width : r.width;
		float h = tex != null && tex.height > 0 ? tex.height : r.height;
		float scale = Mathf.Min(r.width / w, r.height / h);
		lblIcon.rect = new Rect(r.x - rect.x + (r.width - w * scale) / 2, r.y - rect.y + (r.height - h * scale) / 2, w * scale, h * scale);
		iconFitted = true;
	}

	public virtual void Hilighten()
	{
		hilighted = true;
	}

	public virtual void Darken()
	{
		hilighted = false;
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		m_screenRect = LocalToScreen(SensingArea.width > 0 ? SensingArea : rect);
		GearItems parts = GearItems.Instance();
		GUI.BeginGroup(rect);
		Rect local = new Rect(0, 0, rect.width, rect.height);
		if (parts.backgroundButton != null && tagItem.type == ItemType.Scroll)
		{
			parts.backgroundButton.rect = local;
			parts.backgroundButton.Draw();
		}
		if (!iconFitted)
			lblIcon.rect = local;
		Color color = GUI.color;
		if (arm != null && arm.Tag.isRed && tagItem.type == ItemType.Scroll)
			GUI.color = new Color(1f, 0.35f, 0.35f, color.a);
		lblIcon.Draw();
		GUI.color = color;
		if (arm != null && parts.star != null)
		{
			parts.star.Level = arm.StarLevel;
			parts.star.rect = new Rect(0, rect.height - 24, rect.width, 24);
			parts.star.Draw();
		}
		if (hilighted && parts.flash != null)
		{
			parts.flash.rect = local;
			parts.flash.Draw();
		}
		GUI.EndGroup();
		if (activated != null)
			activated.Call(new object[] { this });
		return -1;
	}

	public override void OnClear()
	{
		base.OnClear();
		GestureManager.Instance().RemoveTouchable(this);
	}

	public override void OnPopOver()
	{
		TryDestroy(this);
	}

	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual bool IsVisible()
	{
		return visible;
	}

	public virtual Rect GetAbsoluteRect()
	{
		return ScreenRect;
	}

	public virtual int GetZOrder()
	{
		return 2;
	}

	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		this.activated = activated;
	}
}
