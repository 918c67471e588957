using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wheel game's wheel: layers of pictures (each layer one texture, AddLayer order = layer
/// number) placed on a ring of positions about the centre of its rect; position p of count sits at
/// angle Round + p * 2pi / count (radians, clockwise from the top) at the item's radius. Round
/// turns the whole wheel; a disabled layer is not drawn; SetColor tints a layer. Draw goes through
/// OrtMatrix * VSMatrix as RenderRectMaker does.
/// </summary>
[Serializable]
public class WindmillAnim
{
	public float Round;
	public Matrix4x4 VSMatrix = Matrix4x4.identity;
	public Matrix4x4 OrtMatrix = Matrix4x4.identity;
	protected Rect mRect;
	protected uint mCount;
	protected List<Layer> mLayers = new List<Layer>();

	protected class Layer
	{
		public Texture2D image;
		public bool enabled = true;
		public Color color = Color.white;
		public List<Item> items = new List<Item>();
	}

	protected class Item
	{
		public Tile tile;
		public Vector2 size;
		public uint position;
		public float radius;
		public float angle;
	}

	public WindmillAnim(Rect rect, uint count)
	{
		mRect = rect;
		mCount = count;
	}

	public void SetRect(Rect rect)
	{
		mRect = rect;
	}

	public void AddLayer(Texture2D image)
	{
		Layer layer = new Layer();
		layer.image = image;
		mLayers.Add(layer);
	}

	public void AddItem(Tile tile, uint layer, Vector2 size, uint position, float radius)
	{
		AddItem(tile, layer, size, position, radius, 0f);
	}

	/// <summary>
	/// angle: the item's own turn added to its place's (radians).
	/// </summary>
	public void AddItem(Tile tile, uint layer, Vector2 size, uint position, float radius, float angle)
	{
		if (layer >= mLayers.Count || tile == null)
			return;
		Item item = new Item();
		item.tile = tile;
		item.size = size;
		item.position = position;
		item.radius = radius;
		item.angle = (float)angle;
		mLayers[(int)layer].items.Add(item);
	}

	public void Clear(int layer)
	{
		if (layer >= 0 && layer < mLayers.Count)
			mLayers[layer].items.Clear();
	}

	public void EnableLayer(int layer)
	{
		if (layer >= 0 && layer < mLayers.Count)
			mLayers[layer].enabled = true;
	}

	public void DisableLayer(int layer)
	{
		if (layer >= 0 && layer < mLayers.Count)
			mLayers[layer].enabled = false;
	}

	public void SetColor(Color color, int layer)
	{
		if (layer >= 0 && layer < mLayers.Count)
			mLayers[layer].color = color;
	}

	public void Draw()
	{
		Matrix4x4 matrix = GUI.matrix;
		Color color = GUI.color;
		Matrix4x4 view = OrtMatrix * VSMatrix;
		Vector2 center = mRect.center;
		foreach (Layer layer in mLayers)
		{
			if (!layer.enabled || layer.image == null)
				continue;
			GUI.color = layer.color;
			foreach (Item item in layer.items)
			{
				float a = Round + item.position * 2 * Mathf.PI / Mathf.Max(1, mCount);
				Vector2 c = center + new Vector2(Mathf.Sin(a), -Mathf.Cos(a)) * item.radius;
				Quaternion q = Quaternion.AngleAxis((a + item.angle) * Mathf.Rad2Deg, Vector3.forward);
				GUI.matrix = view * Matrix4x4.TRS(c, q, Vector3.one);
				GUI.DrawTextureWithTexCoords(new Rect(-item.size.x / 2, -item.size.y / 2, item.size.x, item.size.y), layer.image, item.tile.prop.uvRect);
			}
		}
		GUI.matrix = matrix;
		GUI.color = color;
	}
}
