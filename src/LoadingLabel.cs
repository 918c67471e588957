using System;
using UnityEngine;

/// <summary>
/// The waiting spinner: the loading frames load_1..load_8, ten a second, in the layout rect.
/// </summary>
[Serializable]
public class LoadingLabel : Label
{
	public Rect layout;
	public int frameCount = 8;

	protected Texture2D[] m_frames;

	public override void Init()
	{
		rect = layout;
		m_frames = new Texture2D[frameCount];
		for (int i = 0; i < frameCount; i++)
			m_frames[i] = TextureMgr.instance().LoadTexture("load_" + (i + 1), TextureType.LOADING);
	}

	/// <summary>
	/// The frame follows the clock, so extra Update calls do not speed it up.
	/// </summary>
	public override void Update()
	{
		if (m_frames == null || m_frames.Length == 0)
			return;
		image = m_frames[(int)(Time.time * 10f) % m_frames.Length];
	}
}
