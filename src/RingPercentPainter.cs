using System;
using UnityEngine;

/// <summary>
/// Paints the share Percent (0..1) of a ring picture Tex, clockwise from the top: the rect is cut
/// into quarters about its centre; full quarters are drawn whole, the quarter being filled is drawn
/// turned back about the centre by its unfilled share.
/// </summary>
[Serializable]
public class RingPercentPainter
{
	public float Percent;
	public Texture2D Tex;

	public virtual void DrawTexture(Rect rect)
	{
		float percent = Mathf.Clamp01(Percent);
		if (Tex == null || percent <= 0)
			return;
		Vector2 half = new Vector2(rect.width / 2, rect.height / 2);
		Rect[] quarters = new Rect[] {
			new Rect(rect.center.x, rect.y, half.x, half.y),
			new Rect(rect.center.x, rect.center.y, half.x, half.y),
			new Rect(rect.x, rect.center.y, half.x, half.y),
			new Rect(rect.x, rect.y, half.x, half.y) };
		Rect[] coords = new Rect[] { new Rect(0.5f, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.5f), new Rect(0, 0, 0.5f, 0.5f), new Rect(0, 0.5f, 0.5f, 0.5f) };
		for (int i = 0; i < 4; i++)
		{
			float share = Mathf.Clamp01(percent * 4 - i);
			if (share <= 0)
				break;
			if (share >= 1)
			{
				GUI.DrawTextureWithTexCoords(quarters[i], Tex, coords[i]);
				continue;
			}
			Vector2 pivot = GUIUtility.GUIToScreenPoint(rect.center);
			Matrix4x4 matrix = GUI.matrix;
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.AngleAxis((share - 1) * 90, Vector3.forward), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * matrix;
			GUI.DrawTextureWithTexCoords(quarters[i], Tex, coords[i]);
			GUI.matrix = matrix;
		}
	}
}
