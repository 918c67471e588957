using System;
using UnityEngine;

/// <summary>
/// A label that flashes after Begin: its alpha swings From -> To -> From, Times times (0: until
/// hidden), the phase growing by Accelerate radians a frame at 30 frames a second. Screenplay holds
/// the callbacks and values of the flash: OnBegin runs at Begin and OnPlayFinish at the end, both
/// with the screenplay.
/// </summary>
[Serializable]
public class FlashLabel : Label
{
	public float From = 0f;
	public float To = 1f;
	public int Times = 1;
	public float Accelerate = Mathf.PI / 16;
	[NonSerialized]
	public IScreenplay Screenplay = new IScreenplay();

	protected float m_beginTime = -1f;

	public override void Init()
	{
		m_beginTime = -1f;
		alphaEnable = true;
		alpha = To;
	}

	public void Begin()
	{
		m_beginTime = Time.time;
		alphaEnable = true;
		alpha = From;
		CallHandler(Screenplay.OnBegin, Screenplay);
	}

	/// <summary>
	/// Follows the clock, so extra Update calls do not speed the flash up.
	/// </summary>
	public override void Update()
	{
		if (m_beginTime < 0f)
			return;
		float phase = (Time.time - m_beginTime) * 30f * Accelerate;
		if (Times > 0 && phase >= 2 * Mathf.PI * Times)
		{
			m_beginTime = -1f;
			alpha = From;
			CallHandler(Screenplay.OnPlayFinish, Screenplay);
			return;
		}
		alpha = From + (To - From) * (1f - Mathf.Cos(phase)) / 2f;
	}

	public override void OnPopOver()
	{
		m_beginTime = -1f;
	}
}
