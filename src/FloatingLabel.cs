using System;
using UnityEngine;

/// <summary>
/// A text that rises from BackRect and fades out once Begin is called, then hides.
/// </summary>
[Serializable]
public class FloatingLabel : Label
{
	public Rect BackRect;
	public float duration = 1f;
	public float distance = 40f;

	protected float m_beginTime = -1f;

	public override void Init()
	{
		m_beginTime = -1f;
		visible = false;
	}

	public void Begin()
	{
		m_beginTime = Time.time;
		rect = BackRect;
		alpha = 1f;
		alphaEnable = true;
		visible = true;
	}

	public override void Update()
	{
		if (m_beginTime < 0f)
			return;
		float t = (Time.time - m_beginTime) / duration;
		if (t >= 1f)
		{
			m_beginTime = -1f;
			visible = false;
			return;
		}
		rect = new Rect(BackRect.x, BackRect.y - distance * t, BackRect.width, BackRect.height);
		alpha = 1f - t;
	}
}
