using System;
using System.Reflection;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Base of everything the UI draws: the rect in the parent's GUI space, visibility, the text, the
/// style and its font and text color, and for the pressable ones the click handler and its
/// parameter. The font and color are applied to mystyle only once they were given, so a style
/// filled by hand keeps its values.
/// </summary>
[Serializable]
public class UIElement : MonoBehaviour
{
	public Rect rect;
	public bool visible = true;
	public bool disabled = false;
	public float alpha = 1f;
	public GUIStyle mystyle = new GUIStyle();
	public bool NeedScreenRect = false;
	public string txt = string.Empty;
	/// <summary>
	/// The click handler (OnClick): any delegate with no parameter or one, which gets clickParam,
	/// or an ICallable.
	/// </summary>
	public object m_onClick;
	public object clickParam;

	protected Rect m_screenRect;
	protected int m_screenRectFrame = int.MinValue;
	protected FontSize m_font;
	protected FontType m_fontType;
	protected FontColor m_normalTxtColor;
	protected bool m_hasFont = false;
	protected bool m_hasTxtColor = false;

	public virtual void Init()
	{
	}

	public virtual void Update()
	{
	}

	public virtual int Draw()
	{
		return 0;
	}

	public virtual void SetVisible(bool v)
	{
		visible = v;
	}

	public virtual bool isVisible()
	{
		return visible;
	}

	public virtual void SetDisabled(bool d)
	{
		disabled = d;
	}

	public void SetVisibleXYWidth(float x, float y, float width, bool v)
	{
		rect.x = x;
		rect.y = y;
		rect.width = width;
		SetVisible(v);
	}

	public object OnClick
	{
		get { return m_onClick; }
		set { m_onClick = value; }
	}

	public virtual void setBackground(string picPath, string textureType)
	{
		mystyle.normal.background = TextureMgr.instance().LoadTexture(picPath, textureType);
	}

	/// <summary>
	/// Normal and pressed backgrounds, both button textures.
	/// </summary>
	public virtual void setNorAndActBG(string normalPic, string activePic)
	{
		mystyle.normal.background = TextureMgr.instance().LoadTexture(normalPic, TextureType.BUTTON);
		mystyle.active.background = TextureMgr.instance().LoadTexture(activePic, TextureType.BUTTON);
	}

	//---------------- font and color ----------------//

	public FontSize font
	{
		get { return m_font; }
		set { m_font = value; m_hasFont = true; SetFont(); }
	}

	public FontType fontType
	{
		get { return m_fontType; }
		set { m_fontType = value; m_hasFont = true; SetFont(); }
	}

	public FontColor normalTxtColor
	{
		get { return m_normalTxtColor; }
		set { m_normalTxtColor = value; m_hasTxtColor = true; SetNormalTxtColor(); }
	}

	/// <summary>
	/// Applies the font given before (by SetFont or font/fontType) to mystyle.
	/// </summary>
	public virtual void SetFont()
	{
		if (m_hasFont)
			FontMgr.SetStyleFont(mystyle, m_font, m_fontType);
	}

	public virtual void SetFont(FontSize size)
	{
		SetFont(size, m_fontType);
	}

	public virtual void SetFont(FontSize size, FontType type)
	{
		m_font = size;
		m_fontType = type;
		m_hasFont = true;
		SetFont();
	}

	/// <summary>
	/// The text-mesh plug-in's font enums (StakeItem, TreasureItem): the size and face of the same names.
	/// </summary>
	public void SetFont(EasyFontTextMesh.FontSize size, EasyFontTextMesh.FontType type)
	{
		SetFont((FontSize)Enum.Parse(typeof(FontSize), size.ToString()), (FontType)Enum.Parse(typeof(FontType), type.ToString()));
	}

	public virtual void SetNormalTxtColor()
	{
		if (m_hasTxtColor)
			mystyle.normal.textColor = FontMgr.GetColorFromTextColorEnum(m_normalTxtColor);
	}

	public virtual void SetNormalTxtColor(FontColor color)
	{
		normalTxtColor = color;
	}

	/// <summary>
	/// The rect under another name.
	/// </summary>
	public Rect Region
	{
		get { return rect; }
		set { rect = value; }
	}

	//---------------- screen rect ----------------//

	/// <summary>
	/// The rect in screen space as of the last prot_calcScreenRect (called while drawing, where the
	/// enclosing groups and GUI.matrix are in force).
	/// </summary>
	public Rect ScreenRect
	{
		get { return m_screenRect; }
	}

	/// <summary>
	/// ScreenRect was worked out while drawing the last frame (or this one): the part is on the screen.
	/// </summary>
	public bool IsScreenRectCurrent
	{
		get { return m_screenRectFrame >= Time.frameCount - 1; }
	}

	public void prot_calcScreenRect()
	{
		m_screenRect = LocalToScreen(rect);
		m_screenRectFrame = Time.frameCount;
	}

	protected static Rect LocalToScreen(Rect r)
	{
		Vector2 a = GUIUtility.GUIToScreenPoint(new Vector2(r.xMin, r.yMin));
		Vector2 b = GUIUtility.GUIToScreenPoint(new Vector2(r.xMax, r.yMax));
		return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
	}

	//---------------- handlers ----------------//

	/// <summary>
	/// Calls a handler that the screens assign to a control: an ICallable, or a delegate of any type
	/// taking as many of the given arguments as it has parameters (the rest are dropped; missing ones
	/// are null). Arguments are coerced to the parameter types. Returns the handler's result.
	/// </summary>
	public static object CallHandler(object handler, params object[] args)
	{
		if (handler == null)
			return null;
		ICallable callable = handler as ICallable;
		if (callable != null)
			return callable.Call(args);
		Delegate del = handler as Delegate;
		if (del == null)
			return null;
		ParameterInfo[] ps = del.GetType().GetMethod("Invoke").GetParameters();
		object[] a = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			object v = (args != null && i < args.Length) ? args[i] : null;
			if (v == null && ps[i].ParameterType.IsValueType)
				v = Activator.CreateInstance(ps[i].ParameterType);
			a[i] = v == null ? null : RuntimeServices.Coerce(v, ps[i].ParameterType);
		}
		try
		{
			return del.DynamicInvoke(a);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			return null;
		}
	}
}
