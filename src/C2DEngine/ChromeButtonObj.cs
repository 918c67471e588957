using System.Collections;
using UnityEngine;

namespace C2DEngine
{
	/// <summary>
	/// A button of the chrome's strip: an icon over a caption, with a badge counting what waits behind
	/// it. The icon can bounce to draw the eye (PlayNoticeAnimation).
	/// </summary>
	[System.Serializable]
	public class ChromeButtonObj : UIObject
	{
		public Button btn;
		public Label lblIcon;
		public Label lblCnt;

		private bool m_bounce;
		private float m_time;
		private float m_iconY;

		/// <summary>
		/// The prefab's size: 150 wide (MainChrom counts how many fit across the strip by it), the icon
		/// above the caption.
		/// </summary>
		public override void Init()
		{
			rect = new Rect(0, 0, 150, 94);
			lblIcon.rect = new Rect(45, 4, 60, 60);
			lblCnt.rect = new Rect(110, 0, 40, 30);
		}

		public object OnClick
		{
			get { return btn.OnClick; }
			set { btn.OnClick = value; }
		}

		/// <summary>
		/// data holds "icon" (a button texture), "txt" (the caption) and "num" (the badge count).
		/// </summary>
		public void setData(Hashtable data)
		{
			setPicture(data["icon"] as string);
			btn.txt = data["txt"] as string;
			SetCnt(_Global.INT32(data["num"]));
		}

		public void setPicture(string icon)
		{
			lblIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture(icon, TextureType.BUTTON);
		}

		/// <summary>
		/// The badge shows only a count above 0.
		/// </summary>
		public void SetCnt(int cnt)
		{
			lblCnt.txt = cnt + "";
			lblCnt.SetVisible(cnt > 0);
		}

		public void Resize(float height, FontSize captionFont, FontSize countFont)
		{
			rect.height = height;
			btn.rect = new Rect(0, 0, rect.width, height);
			btn.SetFont(captionFont);
			lblCnt.SetFont(countFont);
		}

		public void PlayNoticeAnimation()
		{
			if (m_bounce)
				return;
			m_bounce = true;
			m_time = 0;
			m_iconY = lblIcon.rect.y;
		}

		public void StopNoticeAnimation()
		{
			if (!m_bounce)
				return;
			m_bounce = false;
			lblIcon.rect.y = m_iconY;
		}

		/// <summary>
		/// A bouncing icon hops 8 units up and back twice a second.
		/// </summary>
		public override void Update()
		{
			if (!m_bounce)
				return;
			m_time += Time.deltaTime;
			lblIcon.rect.y = m_iconY - 8 * Mathf.Abs(Mathf.Sin(m_time * 2 * Mathf.PI));
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			btn.Draw();
			lblIcon.Draw();
			lblCnt.Draw();
			GUI.EndGroup();
			return 0;
		}
	}
}
