namespace UILayout
{
	/// <summary>
	/// The size of a grid row or column, or of a frame: Value units, or with Star a share of what the
	/// fixed sizes leave. Min is the size the last layout gave it.
	/// </summary>
	[System.Serializable]
	public class UISize
	{
		public uint Value;
		public uint Min;
		public bool Star;

		/// <summary>
		/// "*" is a share of the rest; anything else a number of units.
		/// </summary>
		public static UISize Parse(string text)
		{
			UISize size = new UISize();
			if (text == "*")
				size.Star = true;
			else
				size.Value = (uint)_Global.INT32(text);
			return size;
		}
	}
}
