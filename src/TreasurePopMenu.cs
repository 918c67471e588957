/*
 * Shows a popup for the current treasure chest and lets the player open it, either directly or by
 * using or buying a stake item first. Init builds a NavigatorController whose root is stakeC.
 * OnPush fills the chest icon and name from Treasure's chestId and resets the stake view. Child
 * content sends actions through handleItemAction. Each chest-opening path ends in a success
 * callback that loads the returned rows into boxC, sets the empty or contains text and pushes
 * boxC. OnPop returns the controller to its root, so the next push starts on stakeC.
 */
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class TreasurePopmenu : PopMenu, IEventHandler

{

	public Label devideLine;

	public Label l_Line2;
	
	public Label chestDes;

	public Label chestIcon;	

	public BoxContent boxC;

	public StakeContent stakeC;

	public static string USE_STAKE_OPEN_CHEST = "useStakeOpenChest";

	public static string BOX_ANIMATION_FINISH = "boxAnimationFinish";

	public static string OPEN_CHEST = "openChest";

	public static string BUY_STAKE = "buyStake";

	public static string UPDATE_STAKE_CONTENT = "updateStakeContent";

	/// <summary>
	/// Stacks stakeC and then boxC; Update, FixedUpdate and DrawItems are forwarded to it, under
	/// the fixed header labels.
	/// </summary>
	NavigatorController controller;

	int chestId;

	/// <summary>
	/// Keeps the buy request between buyStake and its asynchronous success callback, which reuses
	/// it to open the chest with the item just bought.
	/// </summary>
	Hashtable savedParam;



	override	public	void Init()

	{

		base.Init();

		chestIcon.Init();

		chestDes.Init();

		boxC.Init();

		// stakeC gets this menu so its buttons can send actions back through handleItemAction.
		stakeC.Init(this);

		devideLine.Init();

		devideLine.setBackground("between line", TextureType.DECORATION);

		l_Line2.Init();

		l_Line2.setBackground("between line_list_small",TextureType.DECORATION);



		controller = new NavigatorController();

		controller.Init();

		controller.push(stakeC);

	}



	void handleAnimationFinished()

	{

		controller.push(boxC);

	}



	void handleBack()

	{

		MenuMgr.getInstance().PopMenu("TreasurePopmenu");

	}



	override	public	void Update()

	{

		controller.u_Update();

	}



	override	public	void FixedUpdate()

	{

		controller.u_FixedUpdate();

	}



	override	public	void OnPush(object param)

	{

		// chestId is read again on each push, so later open calls use the chest that was current
		// when the menu opened.
		chestId = Treasure.getInstance().chestId;

		chestDes.txt = Datas.getArString("itemName.i"+ chestId);

		chestIcon.useTile = true;

		chestIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(chestId));

		title.txt = Datas.getArString("MessagesModal.CollectedTreasure");

		

		stakeC.resetDisplay();

	}



	override public void OnPop()

	{

		controller.pop2Root();

	}



	override 	public void OnPopOver()

	{

		stakeC.Clear();

	}

	override	public	void DrawItem()

	{

		devideLine.Draw();

		l_Line2.Draw();

		chestIcon.Draw();

		chestDes.Draw();

		controller.DrawItems();

	}



	/// <summary>
	/// Matches the action against four of the static strings; UPDATE_STAKE_CONTENT has no branch
	/// here, and any other string is ignored.
	/// </summary>
	override public void handleItemAction(string action ,object @params)

	{

		if(action == USE_STAKE_OPEN_CHEST)

		{

			useStake(@params);

		}

		else if(action == BOX_ANIMATION_FINISH)

		{

			animationFinish();

		}

		else if(action == OPEN_CHEST)

		{

			openChest(@params);

		}

		else if(action == BUY_STAKE)

		{

			buyStake(@params);

		}

	}



	void useStake(object param)

	{

		Hashtable paramDic = param as Hashtable;

		// paramDic must hold "itemId"; the chest is opened with that item as the stake, and
		// successUseStake receives the contents.
		Treasure.getInstance().openTreasureChest(chestId, _Global.INT32(paramDic["itemId"]), new CompilerGenerated.ObjectHandler(successUseStake));

	}



	void successUseStake(object result)

	{

		boxC.SetRowData(result);

		// result is treated as an Array of reward rows; a length of 0 selects the empty-chest
		// text.
		if((result as Array).length == 0)

			chestDes.txt = Datas.getArString("Common.TreasureChestEmpty");

		else

			chestDes.txt = Datas.getArString("Common.TreasureChestContains");

		title.txt = Datas.getArString("Common.Chest");

		controller.push(boxC);	

	}



	void buyStake(object param)

	{

		savedParam = param as Hashtable;

		// The unboxing cast needs "itemId" stored as an int; on purchase, successBuyStake runs.
		Shop.instance().swiftBuy((int)savedParam["itemId"],new CompilerGenerated.NoArgHandler(successBuyStake));

	}



	void successBuyStake()

	{

		stakeC.resetDisplay();

		// Reuses the saved param, so one action both buys the stake and opens the chest with it.
		useStake(savedParam);

	}



	void openChest(object param)

	{		

		// The overload without an item id opens the chest without a stake.
		Treasure.getInstance().openTreasureChest(chestId, new CompilerGenerated.ObjectHandler(successOpenChest));

	}



	void successOpenChest(object result)

	{

		boxC.SetRowData(result);

		if((result as Array).length == 0)

			chestDes.txt = Datas.getArString("Common.TreasureChestEmpty");

		else

			chestDes.txt = Datas.getArString("Common.TreasureChestContains");

		title.txt = Datas.getArString("Common.Chest");

		controller.push(boxC);	

	}



	void animationFinish()

	{

		controller.push(boxC);

	}

}
