using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A batch of pictures cut from one texture (Cache.SourceImage), each a rect (the screen's logic
/// units), the part of the texture (uv, 0..1; a negative width mirrors), a turn about the rect's
/// centre and a tint. Cache.Draw draws them all through OrtMatrix * VSMatrix (the GUI matrix of
/// the screen and the view's own move).
/// </summary>
[Serializable]
public class RenderRectMaker
{
	public class RenderCache
	{
		public Texture2D SourceImage;
		public Matrix4x4 VSMatrix = Matrix4x4.identity;
		public Matrix4x4 OrtMatrix = Matrix4x4.identity;
		private List<Rect> mRects = new List<Rect>();
		private List<Rect> mUVs = new List<Rect>();
		private List<Quaternion> mTurns = new List<Quaternion>();
		private List<Color> mColors = new List<Color>();

		public void Add(Rect rect, Rect uv, Quaternion q, Color color)
		{
			mRects.Add(rect);
			mUVs.Add(uv);
			mTurns.Add(q);
			mColors.Add(color);
		}

		public void Clear()
		{
			mRects.Clear();
			mUVs.Clear();
			mTurns.Clear();
			mColors.Clear();
		}

		public void Draw()
		{
			if (SourceImage == null)
				return;
			Matrix4x4 matrix = GUI.matrix;
			Color color = GUI.color;
			Matrix4x4 view = OrtMatrix * VSMatrix;
			for (int i = 0; i < mRects.Count; i++)
			{
				Vector2 c = mRects[i].center;
				GUI.matrix = view * Matrix4x4.TRS(c, mTurns[i], Vector3.one) * Matrix4x4.TRS(-c, Quaternion.identity, Vector3.one);
				GUI.color = mColors[i];
				GUI.DrawTextureWithTexCoords(mRects[i], SourceImage, mUVs[i]);
			}
			GUI.matrix = matrix;
			GUI.color = color;
		}
	}

	public RenderCache Cache = new RenderCache();

	public void Add(Rect rect, Rect uv)
	{
		Cache.Add(rect, uv, Quaternion.identity, Color.white);
	}

	public void Add(Vector2 pos, Tile tile)
	{
		Add(new Rect(pos.x, pos.y, tile.rect.width, tile.rect.height), Quaternion.identity, tile, Color.white);
	}

	public void Add(Rect rect, Tile tile)
	{
		Add(rect, Quaternion.identity, tile, Color.white);
	}

	public void Add(Rect rect, Tile tile, Color color)
	{
		Add(rect, Quaternion.identity, tile, color);
	}

	public void Add(Rect rect, Quaternion q, Tile tile)
	{
		Add(rect, q, tile, Color.white);
	}

	public void Add(Rect rect, Quaternion q, Tile tile, Color color)
	{
		if (tile == null)
			return;
		Cache.Add(rect, tile.prop.uvRect, q, color);
	}
}
