namespace UILayout
{
	/// <summary>
	/// A value a panel registers under a name (RegistProperty); the layout reader sets it from the
	/// object given under that name when it reads the file.
	/// </summary>
	[System.Serializable]
	public class ModifyProperty<T>
	{
		public T Value;
	}
}
