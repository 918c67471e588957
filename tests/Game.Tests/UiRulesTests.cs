using System;
using CompilerGeneratedNamespace;
using UnityEngine;
using Xunit;

// The UI framework's rules that the screens rest on, driven as the engine drives them: a screen draws
// its controls in OnGUI each frame and a player taps and types (Input); the menu stack as the game
// moves through it.
public class UiRulesTests
{
	// What a screen does for its controls each frame: the navigator's slide in FixedUpdate, drawing in OnGUI.
	class Screen : MonoBehaviour
	{
		public Action fixedUpdate, gui;
		void FixedUpdate() { if (fixedUpdate != null) fixedUpdate(); }
		void OnGUI() { if (gui != null) gui(); }
	}

	public UiRulesTests()
	{
		// A GameMain a model test left behind is restarted before its object goes: the singletons that
		// registered their restart hooks with it (the newer tutorials' manager...) do not carry over.
		if (GameMain.instance())
			GameMain.instance().restartGame();
		PlayerLoop.Reset();
		InputText.closeActiveInput();
	}

	// A control as a screen's prefab gives it: a component on an object, its rect and text set.
	static T Make<T>(Rect rect = default(Rect), string text = null) where T : UIElement
	{
		T made = (T)new GameObject(typeof(T).Name).AddComponent(typeof(T));
		made.rect = rect;
		if (text != null)
			made.txt = text;
		return made;
	}

	static Screen Show(Action gui)
	{
		Screen screen = new GameObject("Screen").AddComponent<Screen>();
		screen.gui = gui;
		PlayerLoop.RunFrame();
		return screen;
	}

	static void Tap(Vector2 at)
	{
		Tap(at.x, at.y);
	}

	static void Tap(float x, float y)
	{
		Input.Click(x, y);
		PlayerLoop.RunFrames(3);
	}

	static void Type(string text)
	{
		Input.TypeText(text);
		PlayerLoop.RunFrames(2);
	}

	// The texts drawn in the last frame, blank ones left out.
	static string Shown()
	{
		return string.Join(" ", PlayerLoop.DrawnTexts().FindAll(t => t != ""));
	}

	[Fact]
	public void AButtonFiresOnATapOnlyWhileShownAndEnabled()
	{
		Button button = Make<Button>(new Rect(100, 100, 200, 60), "Go");
		int taps = 0;
		button.OnClick = new Action(delegate { taps++; });
		Show(delegate { button.Draw(); });
		Tap(150, 120);
		Assert.Equal(1, taps);

		button.SetDisabled(true);
		Tap(150, 120);
		Assert.Equal(1, taps);
		Assert.Contains("Go", PlayerLoop.DrawnTexts());
		button.SetDisabled(false);
		button.SetVisible(false);
		Tap(150, 120);
		Assert.Equal(1, taps);
		Assert.DoesNotContain("Go", PlayerLoop.DrawnTexts());

		// The screens' compiled handlers take the button's clickParam.
		button.SetVisible(true);
		object got = null;
		button.OnClick = new CompilerGenerated.ObjectHandler(delegate(object p) { got = p; });
		button.clickParam = 7;
		Tap(150, 120);
		Assert.Equal(7, got);
	}

	[Fact]
	public void TogglesCheckBoxesAndTabsFlipOnATapAndReportTheirValue()
	{
		ToggleButton toggle = Make<ToggleButton>(new Rect(0, 0, 100, 50));
		bool? toggled = null;
		toggle.valueChangedFunc = delegate(bool v) { toggled = v; };
		CheckBox box = Make<CheckBox>(new Rect(0, 100, 100, 50));
		bool? checkedValue = null;
		box.OnSelectChanged = delegate(CheckBox b, bool v) { checkedValue = v; };
		ToolBar tabs = Make<ToolBar>(new Rect(0, 200, 300, 50));
		tabs.toolbarStrings = new string[] { "A", "B", "C" };
		int tab = -1, shown = 0;
		tabs.indexChangedFunc = new CompilerGenerated.IntHandler(delegate(int i) { tab = i; });
		Show(delegate { toggle.Draw(); box.Draw(); shown = tabs.Draw(); });

		Tap(50, 25);
		Assert.True(toggle.selected && toggled == true);
		Tap(50, 25);
		Assert.True(!toggle.selected && toggled == false);
		// A screen setting the value (a list row each frame) is no press: nothing reported.
		toggled = null;
		toggle.selected = true;
		PlayerLoop.RunFrames(2);
		Assert.Null(toggled);
		toggle.SetDisabled(true);
		Tap(50, 25);
		Assert.True(toggle.selected && toggled == null);

		Tap(50, 125);
		Assert.True(box.IsSelect && checkedValue == true);
		box.LockState = true;
		Tap(50, 125);
		Assert.True(box.IsSelect);

		Tap(250, 225);
		Assert.Equal(2, tab);
		Assert.Equal(2, shown);
		tab = -1;
		Tap(250, 225);
		Assert.Equal(-1, tab);
	}

	[Fact]
	public void InputFieldsFilterWhatIsTypedAndEndWhenAnotherTakesTheKeyboard()
	{
		// The coordinate bar's pair: digits only, at most 9, an empty field ends as 1.
		InputText x = Make<InputText>(new Rect(0, 0, 200, 50), "");
		x.filterInputFunc = InputText.FilterInputForNumber;
		x.maxChar = 9;
		x.inputDoneFunc = delegate(string s) { return s == "" ? "1" : s; };
		string ended = null;
		x.endInput = delegate(string s) { ended = s; };
		InputText y = Make<InputText>(new Rect(0, 100, 200, 50), "");
		y.filterInputFunc = InputText.FilterInputForNumber;
		Show(delegate { x.Draw(); y.Draw(); });

		Tap(100, 25);
		Assert.True(TouchScreenKeyboard.visible);
		Type("12a");
		Assert.Equal("12", x.txt);
		Type("34567890");
		Assert.Equal("123456789", x.txt);

		Tap(100, 125);
		Assert.Equal("123456789", ended);
		Assert.Same(y, InputText.activeTarget);
		Type("5");
		Assert.Equal("5", y.txt);
		Assert.Equal("123456789", x.txt);

		Tap(100, 25);
		Type(new string('\b', 9));
		Assert.Equal("", x.txt);
		Type("\n");
		Assert.False(TouchScreenKeyboard.visible);
		Assert.Equal("1", x.txt);
		Assert.Equal("1", ended);
	}

	[Fact]
	public void AScrollListMakesRowsFromDataAndTurnsPages()
	{
		// The language picker's list: a row per language, its radio reporting the pick to the picker.
		LanguageItem template = Make<LanguageItem>(new Rect(0, 0, 400, 100));
		template.radioBtn.rect = new Rect(0, 0, 100, 100);
		template.title.rect = new Rect(100, 0, 300, 100);
		ScrollList list = Make<ScrollList>(new Rect(0, 0, 500, 200));
		list.btnPrevPage.rect = new Rect(400, 0, 100, 100);
		list.btnPrevPage.txt = "<";
		list.btnNextPage.rect = new Rect(400, 100, 100, 100);
		list.btnNextPage.txt = ">";
		list.itemDelegate = Make<ChooseLanguage>();
		list.Init(template);
		UnityScript.Lang.Array langs = new UnityScript.Lang.Array();
		for (int i = 0; i < 5; i++)
		{
			ChooseLanguage.Lang lang = new ChooseLanguage.Lang();
			lang.name = "L" + i;
			langs.Push(lang);
		}
		list.SetData(langs);
		Show(delegate { list.Draw(); });

		Assert.Equal(5, list.numUIObject);
		Assert.Equal("L0 L1 >", Shown());
		Tap(450, 150);
		Assert.Equal("L2 L3 < >", Shown());
		// The last page, one row: the list ends with it, and no page comes after.
		list.SetToPage(2);
		PlayerLoop.RunFrame();
		Assert.Equal("L3 L4 <", Shown());
		Tap(50, 150);
		Assert.True(((ChooseLanguage.Lang)langs[4]).selected);
		Tap(450, 50);
		Assert.Equal("L2 L3 < >", Shown());

		// New data rebinds the rows made and drops the rest; none empties the list.
		list.SetData(new UnityScript.Lang.Array(langs[2], langs[3], langs[4]));
		Assert.Equal(3, list.numUIObject);
		Assert.Equal("L2", list.GetItem(0).title.txt);
		list.Clear();
		PlayerLoop.RunFrame();
		Assert.Equal(0, list.numUIObject);
		Assert.Equal("", Shown());
	}

	[Fact]
	public void ANavigatorSlidesPagesInAndOutAndKeepsItsRoot()
	{
		NavigatorController nav = new NavigatorController();
		nav.soundOn = false;
		nav.Init();
		int pushed = 0, popped = 0;
		nav.pushedFunc = new PopFunction(delegate(NavigatorController n) { pushed++; });
		nav.popedFunc = new PopFunction(delegate(NavigatorController n) { popped++; });
		Button[] pages = { Make<Button>(new Rect(0, 0, 640, 100), "Root"), Make<Button>(new Rect(0, 0, 640, 100), "List"), Make<Button>(new Rect(0, 0, 640, 100), "Detail") };
		int taps = 0;
		pages[1].OnClick = new Action(delegate { taps++; });
		Screen screen = Show(nav.DrawItems);
		screen.fixedUpdate = nav.u_FixedUpdate;

		nav.push(pages[0]);
		nav.push(pages[1]);
		nav.push(pages[1]);
		Assert.Equal(2, nav.uiNumbers);
		PlayerLoop.RunFrame();
		Assert.Equal("Root List", Shown());
		PlayerLoop.RunFrames(10);
		Assert.Equal("List", Shown());
		Assert.Equal(1, pushed);
		Tap(320, 50);
		Assert.Equal(1, taps);

		nav.push(pages[2]);
		PlayerLoop.RunFrames(10);
		nav.pop(pages[1]);
		Assert.Same(pages[2], nav.topUI);
		nav.pop2Root();
		PlayerLoop.RunFrames(10);
		Assert.Same(pages[0], nav.topUI);
		Assert.Equal(1, popped);
		nav.pop();
		Assert.Equal(1, nav.uiNumbers);

		// The troop menu opens on another first page: it becomes the only one.
		nav.switchRootUI(pages[2]);
		PlayerLoop.RunFrame();
		Assert.Equal(1, nav.uiNumbers);
		Assert.Equal("Detail", Shown());
	}

	// The stack from the bottom, a menu that takes no input marked "(off)".
	static string Stack()
	{
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
		foreach (object m in MenuMgr.getInstance().menuStack)
			names.Add(((Menu)m).menuName + (((Menu)m).disabled ? "(off)" : ""));
		return string.Join(" ", names);
	}

	[Fact]
	public void TheMenuStackPushesPopsSwitchesAndGoesBack()
	{
		using (GameRun run = new GameRun())
		{
			MenuMgr menus = MenuMgr.getInstance();
			Tap(menus.MainChrom.btnRes.GetAbsoluteRect().center);
			Player.Ready(run);
			Assert.Equal("MainChrom(off) ResourceMenu", Stack());

			// A popup over a menu: the menu shows under it but takes no tap (its head's back button).
			ResourceMenu resources = (ResourceMenu)menus.getMenu("ResourceMenu");
			Vector2 back = resources.menuHead.btn_back.GetAbsoluteRect().center;
			run.Click("Boost");
			Player.Ready(run);
			Assert.Equal("MainChrom(off) ResourceMenu(off) BoostResource", Stack());
			Assert.Contains("Food", PlayerLoop.DrawnTexts());
			Tap(back);
			Player.Ready(run);
			Assert.Equal("MainChrom(off) ResourceMenu(off) BoostResource", Stack());

			// The back key takes the top away and gives the menu under it the input again.
			Input.PressKey(KeyCode.Escape);
			PlayerLoop.RunFrame();
			Player.Ready(run);
			Assert.Equal("MainChrom(off) ResourceMenu", Stack());

			// A switch pushes a menu not on the stack, and goes down to one on it.
			menus.SwitchMenu("PlayerSetting", null, "trans_pop");
			Player.Ready(run);
			Assert.Equal("MainChrom(off) ResourceMenu(off) PlayerSetting", Stack());
			menus.SwitchMenu("ResourceMenu", null);
			Player.Ready(run);
			Assert.Equal("MainChrom(off) ResourceMenu", Stack());

			// Closing a menu closes what lies above it.
			run.Click("Boost");
			Player.Ready(run);
			resources.close();
			Player.Ready(run);
			Assert.Equal("MainChrom", Stack());
		}
	}
}
