using UnityEngine;

namespace C2DEngine
{
	/// <summary>
	/// The gem counter's image, which swells and settles back over its default rect for half a second
	/// whenever the player's gem count changes.
	/// </summary>
	[System.Serializable]
	public class GemsAnimation : Label
	{
		private const float PULSE_TIME = 0.5f;

		private Rect m_defaultRect;
		private long m_gems = -1;
		private float m_time = PULSE_TIME;

		public void UpdateGemsDefaultRect(Rect defaultRect)
		{
			m_defaultRect = defaultRect;
		}

		public override void Update()
		{
			// The engine updates it too, not only its head: hidden (a head without the player's gems,
			// as the maintenance chat's, which may come before any seed) it reads nothing.
			if (!visible)
				return;
			long gems = Payment.instance().DisplayGems;
			if (m_gems >= 0 && gems != m_gems)
			{
				if (m_time >= PULSE_TIME && m_defaultRect.width == 0)
					m_defaultRect = rect;
				m_time = 0;
			}
			m_gems = gems;
			if (m_time >= PULSE_TIME)
				return;
			m_time += Time.deltaTime;
			float scale = 1 + 0.3f * Mathf.Sin(Mathf.PI * Mathf.Clamp01(m_time / PULSE_TIME));
			Vector2 center = m_defaultRect.center;
			rect = new Rect(center.x - m_defaultRect.width * scale / 2, center.y - m_defaultRect.height * scale / 2, m_defaultRect.width * scale, m_defaultRect.height * scale);
		}
	}
}
