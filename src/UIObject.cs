using System;
using UnityEngine;

/// <summary>
/// Base of every part of a screen (labels, buttons, lists, containers, menus). The parent calls
/// Init once, then Update and Draw each frame; OnPopOver when its menu is back on top and OnClear
/// before the part is dropped.
/// </summary>
[Serializable]
public class UIObject : UIElement
{
	/// <summary>
	/// A name the screens give a part to tell which one a navigator shows.
	/// </summary>
	public string uiName = string.Empty;

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void OnPopOver()
	{
	}

	public virtual void OnClear()
	{
	}

	/// <summary>
	/// Tint and zoom that transitions give the parts they move. A plain part is drawn untinted and
	/// unscaled; Menu keeps and applies both.
	/// </summary>
	public virtual void SetColor(Color color)
	{
	}

	public virtual Color GetColor()
	{
		return Color.white;
	}

	public virtual void SetScale(float scale)
	{
	}

	/// <summary>
	/// Clears and destroys a part made with Instantiate; null (or already destroyed) is ignored.
	/// </summary>
	public static void TryDestroy(UIObject obj)
	{
		if (obj == null)
			return;
		obj.OnClear();
		if (obj.gameObject != null)
			Destroy(obj.gameObject);
		else
			Destroy(obj);
	}

	public void drawTexture(Texture2D tex, float x, float y)
	{
		if (tex != null)
			drawTexture(tex, x, y, tex.width, tex.height);
	}

	public void drawTexture(Texture2D tex, float x, float y, float width, float height)
	{
		if (tex != null)
			GUI.DrawTexture(new Rect(x, y, width, height), tex);
	}
}
