/*
 * Builds each screen as a component on a new GameObject, feeds it data, presses its buttons or
 * calls its handlers, and checks what it shows, returns or passes to its callbacks.
 */
using System;
using UnityEngine;
using Xunit;

// Screens, each made as MenuMgr makes it (a component on an object) and fed its data.
public class ScreenTests
{
	static T Make<T>() where T : Component
	{
		return (T)new GameObject(typeof(T).Name).AddComponent(typeof(T));
	}

	[Fact]
	public void InventoryMenuKeepsTheTurnedShopRowsAndOwnRowsApart()
	{
		InventoryMenu menu = Make<InventoryMenu>();
		menu.addSelectedId(true, 101);
		// The same id added twice is held once: a single delete removes it.
		menu.addSelectedId(true, 101);
		menu.addSelectedId(false, 202);
		Assert.True(menu.hasSelectedId(true, 101));
		// The shop list (true) and the owned list (false) are kept apart, so 101 is in only one of
		// them.
		Assert.False(menu.hasSelectedId(false, 101));
		Assert.True(menu.hasSelectedId(false, 202));
		menu.delSelectedId(true, 101);
		Assert.False(menu.hasSelectedId(true, 101));
	}

	[Fact]
	public void AllianceMemberRightsMenuHandsTheMemberAndThePostPicked()
	{
		AllianceMemberRightsMenu menu = Make<AllianceMemberRightsMenu>();
		menu.Init();
		int[] got = null;
		menu.SetData(7, Constant.Alliance.Officer, false, new CallableDelegate(new Action<int, int>(delegate(int user, int post) { got = new int[] { user, post }; })));
		menu.btnViceChancellor.Click();
		menu.btnConfirm.Click();
		// The callback gets the member's id and the post picked, and only when Confirm is pressed.
		Assert.Equal(new int[] { 7, Constant.Alliance.ViceChancellor }, got);
		menu.SetData(-1, Constant.Alliance.Member, true, null);
		// With these arguments and no callback, the Confirm button is hidden.
		Assert.False(menu.btnConfirm.isVisible());
	}

	[Fact]
	public void LotteryPopupMenuStaysOpenWhileTheReelsTurn()
	{
		LotteryPopupMenu menu = Make<LotteryPopupMenu>();
		menu.slotMachine.mCanShowExit = false;
		// True means the back press is taken and the popup stays open while exiting is not
		// allowed.
		Assert.True(menu.OnBackButton());
		menu.slotMachine.mCanShowExit = true;
		Assert.False(menu.OnBackButton());
	}

	[Fact]
	public void PlayerSettingRunsItsCloseCallbackOnce()
	{
		PlayerSetting menu = Make<PlayerSetting>();
		int calls = 0;
		menu.CloseCallback = new CallableDelegate(new Action(delegate() { calls++; }));
		menu.OnPop();
		// The second OnPop does not run the callback again.
		menu.OnPop();
		Assert.Equal(1, calls);
	}

	[Fact]
	public void TileInfoPopUpHasOnePageAndHides()
	{
		TileInfoPopUp popup = Make<TileInfoPopUp>();
		popup.Init();
		Assert.Equal(1, popup.getmyNacigator().uiNumbers);
		popup.dismiss();
		Assert.False(popup.IsDisplaying());
	}

	[Fact]
	public void MapViewNamesABlockAfterItsFirstTile()
	{
		Assert.Equal("bl_1_bt_1", MapView.BlockName(1, 5));
		Assert.Equal("bl_6_bt_11", MapView.BlockName(7, 13));
		// The expected names fit blocks five tiles wide that start at tile 1: 13 gives (13 − 1) /
		// 5 · 5 + 1 = 11, and 800 gives 796.
		Assert.Equal("bl_796_bt_796", MapView.BlockName(800, 800));
	}
}
