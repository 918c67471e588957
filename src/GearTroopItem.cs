using System;
using UnityEngine;

/// <summary>
/// A row of the gear troop table: one unit type and what the gear adds to its life, attack, speed
/// and load (in that order; CenterX/Interval give the columns' x and width). In Compare mode the
/// values are differences and show their sign and colour.
/// </summary>
[Serializable]
public class GearTroopItem : UIObject
{
	public enum Mode
	{
		Normal,
		Compare
	}

	[Serializable]
	public class GearTroopItemData
	{
		// The unit type.
		public int id;
		// Life, attack, speed and load bonus as fractions (0.05 = 5%).
		public double[] values = new double[4];
	}

	public Label background;
	public Label nameLabel;
	public Label valueLabel;

	public Mode TheMode;
	public GearTroopItemData Data;
	public float[] CenterX;
	public float[] Interval;
	public bool HiLighted;

	public override void Init()
	{
		background.Init();
		nameLabel.Init();
		valueLabel.Init();
	}

	public override int Draw()
	{
		if (!visible || Data == null)
			return 0;
		GUI.BeginGroup(rect);
		if (HiLighted)
		{
			background.rect = new Rect(0, 0, rect.width, rect.height);
			background.Draw();
		}
		nameLabel.txt = Datas.getArString("unitName.u" + Data.id);
		nameLabel.Draw();
		for (int i = 0; i < Data.values.Length && CenterX != null && i < CenterX.Length; i++)
		{
			double v = Data.values[i];
			valueLabel.rect = new Rect(CenterX[i], 0, Interval[i], rect.height);
			valueLabel.txt = (v > 0 && TheMode == Mode.Compare ? "+" : string.Empty) + v.ToString("P1", System.Globalization.CultureInfo.InvariantCulture);
			if (TheMode == Mode.Compare)
				valueLabel.normalTxtColor = v > 0 ? FontColor.Green : (v < 0 ? FontColor.Red : FontColor.Light);
			valueLabel.Draw();
		}
		GUI.EndGroup();
		return -1;
	}

	public override void OnPopOver()
	{
		TryDestroy(this);
	}
}
