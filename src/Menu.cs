using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A screen on MenuMgr's stack. MenuMgr loads it (Init), pushes it (OnPush, then PushDone and
/// OnPushOver once the transition ends), pops it (OnPop, then OnPopOver), updates and draws the top
/// and relays notifications. Draw lays out background, title and items inside rect, scaled by
/// m_scale and tinted by m_color, which the transitions set.
/// </summary>
[Serializable]
public class Menu : UIObject
{
	public string menuName = "";
	[NonSerialized]
	public Transition transition;
	// MenuMgr draws the stack from the highest menu that can be the bottom one up to the top.
	public bool canBeBottom;
	public Label title;
	public Button btnClose;
	public Label frameTop;
	public Tile bgMiddleBodyPic;
	public int bgStartY;
	public int repeatTimes;
	public Texture2D background;
	public UIRotation rotation;
	public Color m_color = Color.white;
	public float m_scale = 1;

	public bool CanBeBottom
	{
		get { return canBeBottom; }
	}

	public override void Init()
	{
		// A missing prefab gives an empty rect: the menu then takes the whole screen.
		if (rect.width == 0 && rect.height == 0)
			rect = new Rect(0, 0, MenuMgr.SCREEN_WIDTH, MenuMgr.SCREEN_HEIGHT);
		btnClose.OnClick = new Action<object>(delegate(object param) { close(); });
		bgMiddleBodyPic = TileSprite.CreateTile(TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND), "ui_paper_bottom");
		repeatTimes = bgMiddleBodyPic.rect.height > 0 ? (int)((rect.height - bgStartY) / bgMiddleBodyPic.rect.height + 1) : 1;
		m_color = Color.white;
		m_scale = 1;
	}

	public virtual void OnPush(object param)
	{
	}

	/// <summary>
	/// The push transition has ended: the menu is shown whole and takes input.
	/// </summary>
	public virtual void PushDone()
	{
		m_scale = 1;
		m_color.a = 1;
		SetDisabled(false);
	}

	public virtual void OnPushOver()
	{
	}

	public virtual void OnPop()
	{
	}

	/// <summary>
	/// Android back key on the top menu: true when the menu handled it, else MenuMgr pops it.
	/// </summary>
	public virtual bool OnBackButton()
	{
		return false;
	}

	/// <summary>
	/// Closes this menu: pops it and whatever lies above it.
	/// </summary>
	public virtual void close()
	{
		MenuMgr.getInstance().PopMenu(menuName);
	}

	public void handleNotification(Hashtable note)
	{
		handleNotification(note["type"] as string, note["body"]);
	}

	public virtual void handleNotification(string type, object body)
	{
	}

	/// <summary>
	/// An item of the menu's lists reports an action (IEventHandler); StoreHouseMenu and
	/// PaymentMenuRS take this one as theirs.
	/// </summary>
	public virtual void handleItemAction(string action, object param)
	{
	}

	protected void sendNotification(string type, object body)
	{
		MenuMgr.getInstance().sendNotification(type, body);
	}

	protected virtual void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
	}

	public virtual void UpdateData()
	{
	}

	public virtual void UpdateData(object param)
	{
	}

	public virtual NavigatorController getmyNacigator()
	{
		return null;
	}

	public override void SetColor(Color c)
	{
		m_color = c;
	}

	public override Color GetColor()
	{
		return m_color;
	}

	public override void SetScale(float s)
	{
		m_scale = s;
	}

	/// <summary>
	/// Returns -1 when hidden. A disabled menu is painted but takes no input.
	/// </summary>
	public override int Draw()
	{
		if (!visible)
			return -1;
		if (disabled && Event.current.type != EventType.Repaint)
			return 0;
		Color orgColor = GUI.color;
		Matrix4x4 orgMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.Scale(new Vector3(m_scale, m_scale, 1f)) * orgMatrix;
		GUI.color = m_color;
		GUI.BeginGroup(rect);
		DrawBackground();
		DrawTitle();
		// A popup's close, whatever its DrawTitle draws (PopMenu's draws the title alone).
		if (this is PopMenu)
			btnClose.Draw();
		DrawItem();
		GUI.EndGroup();
		GUI.color = orgColor;
		GUI.matrix = orgMatrix;
		return 0;
	}

	public virtual void DrawBackground()
	{
		if (Event.current.type != EventType.Repaint)
			return;
		if (background)
			GUI.DrawTexture(new Rect(0, 0, rect.width, rect.height), background);
		DrawMiddleBg();
	}

	public virtual void DrawTitle()
	{
		title.Draw();
		btnClose.Draw();
	}

	public virtual void DrawItem()
	{
	}

	public virtual void DrawMiddleBg()
	{
		DrawMiddleBg((int)rect.width, 0);
	}

	public virtual void DrawMiddleBg(int width)
	{
		DrawMiddleBg(width, 0);
	}

	/// <summary>
	/// Tiles the paper background repeatTimes times downwards from bgStartY.
	/// </summary>
	public virtual void DrawMiddleBg(int width, int startx)
	{
		float h = bgMiddleBodyPic.rect.height;
		for (int i = 0; i < repeatTimes; i++)
			bgMiddleBodyPic.Draw(new Rect(startx, bgStartY + i * h, width, h), false);
	}

	/// <summary>
	/// Tiles the paper background from bgStartY down to height.
	/// </summary>
	public virtual void DrawMiddleBg(int width, int height, int startx)
	{
		float h = bgMiddleBodyPic.rect.height;
		for (float y = bgStartY; h > 0 && y < height; y += h)
			bgMiddleBodyPic.Draw(new Rect(startx, y, width, Mathf.Min(h, height - y)), false);
	}

	/// <summary>
	/// Draws the part src (texture pixels) of tex into dst, clipped to dst. UIRotation holds no
	/// angle, so rot changes nothing.
	/// </summary>
	protected void DrawTextureClipped(Texture tex, Rect src, Rect dst, UIRotation rot)
	{
		if (src.width <= 0 || src.height <= 0)
			return;
		float sx = dst.width / src.width;
		float sy = dst.height / src.height;
		GUI.BeginGroup(dst);
		GUI.DrawTexture(new Rect(-src.x * sx, -src.y * sy, tex.width * sx, tex.height * sy), tex);
		GUI.EndGroup();
	}
}
