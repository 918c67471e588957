/// <summary>
/// A toolbar over a set of tab pages (Items). The page shown is Items[MappingIndex], which follows
/// the selected tab; OnTabChanged may map a tab to another page by setting MappingIndex. Pages get
/// the push and pop of the menu that holds the control, and set its title through OnSetTitle.
/// </summary>
[System.Serializable]
public class TabControl : UIObject
{
	public ToolBar toolBar;
	public TabContentUIObject[] Items = new TabContentUIObject[0];
	public int MappingIndex;
	public System.Action<string> OnSetTitle;
	public System.Action<int> OnTabChanged;

	public string[] ToolBarNames
	{
		get { return toolBar.toolbarStrings; }
		set { toolBar.toolbarStrings = value; }
	}

	/// <summary>
	/// OnSetTitle must be set before Init for the pages to get it.
	/// </summary>
	public override void Init()
	{
		toolBar.Init();
		toolBar.indexChangedFunc = new System.Action<int>(priv_tabChanged);
		for (int i = 0; i < Items.Length; i++)
		{
			Items[i].Init();
			if (OnSetTitle != null)
				Items[i].OnSetTitle = new CallableDelegate(OnSetTitle);
		}
	}

	private void priv_tabChanged(int index)
	{
		TabContentUIObject page = CurrentItem;
		if (page)
			page.OnInActive();
		MappingIndex = index;
		if (OnTabChanged != null)
			OnTabChanged(index);
		page = CurrentItem;
		if (page)
			page.OnSelect();
	}

	private TabContentUIObject CurrentItem
	{
		get { return MappingIndex >= 0 && MappingIndex < Items.Length ? Items[MappingIndex] : null; }
	}

	public void OnPush(object param)
	{
		for (int i = 0; i < Items.Length; i++)
			Items[i].OnPush(param);
		if (CurrentItem)
			CurrentItem.OnSelect();
	}

	public void OnPop()
	{
		for (int i = 0; i < Items.Length; i++)
			Items[i].OnPop();
	}

	public override void OnPopOver()
	{
		for (int i = 0; i < Items.Length; i++)
			Items[i].OnPopOver();
	}

	public override void Update()
	{
		toolBar.Update();
		if (CurrentItem)
			CurrentItem.Update();
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		toolBar.Draw();
		if (CurrentItem)
			CurrentItem.Draw();
		return 0;
	}
}
