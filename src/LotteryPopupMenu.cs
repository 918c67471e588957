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

	public override void Init()
	{
		rect = new Rect(0, 80, 640, 800);
		base.Init();
		title.rect = new Rect(0, 20, rect.width, 50);
		title.txt = Datas.getArString("EventCenter.PlaySlot");
		btnClose.rect = new Rect(rect.width - 70, 10, 60, 60);
		slotMachine.rect = new Rect(0, 80, rect.width, rect.height - 80);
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
		btnClose.Draw();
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
