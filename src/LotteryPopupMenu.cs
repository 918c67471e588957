using System;
using UnityEngine;

/// <summary>
/// The event's random prize (EventInfo.RandomPrize): a popup holding the slot machine, which spins
/// the event SlotMachineProvider names as long as it has spins left. It cannot be closed while the
/// reels or the win animation run.
/// </summary>
[Serializable]
public class LotteryPopupMenu : PopMenu
{
	public SlotMachine slotMachine;

	// The slot machine's parts stand where SlotMachineConstance puts them on the 640 x 960 screen (the
	// lever's strip is read from the touch's screen position): the popup covers the screen.
	public override void Init()
	{
		rect = new Rect(0, 0, 640, 960);
		base.Init();
		title.rect = new Rect(0, 100, rect.width, 50);
		title.txt = Datas.getArString("EventCenter.PlaySlot");
		btnClose.rect = new Rect(rect.width - 70, 90, 60, 60);
		slotMachine.rect = new Rect(0, 0, rect.width, rect.height);
		slotMachine.Init();
	}

	public override void Update()
	{
		slotMachine.Update();
	}

	public override void DrawTitle()
	{
		title.Draw();
		btnClose.SetVisible(slotMachine.mCanShowExit);
	}

	public override void DrawItem()
	{
		slotMachine.Draw();
	}

	public override bool OnBackButton()
	{
		return !slotMachine.mCanShowExit || slotMachine.OnBackButton();
	}
}
