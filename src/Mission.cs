/*
 * Shows the quest menu: a header for the recommended quest, a scroll list of the other quests
 * grouped by category, and a detail panel (missionItemObj) that slides sideways over the list.
 * Init builds the widgets and must run before OnPush, because it creates menuHead and the list
 * array. OnPush and the claim callback call resetDataArray. It asks Quests to rebuild its display
 * data, flattens each category into a title row plus quest rows, and sets which recommended-quest
 * widgets are visible. pushSubMenu and popSubMenu only set a slide's start, target and elapsed
 * time. Update advances the slide, and DrawItem places the panel and trims the list's width to it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Mission : Menu
{
	[Serializable]
	public class MissionItem
	{
		[Serializable]
		public enum MissionType
		{
			Economy,
			City,
			Research,
			Army,
			Unkown
		}

		public MissionType missionType;
		public bool isTitle;
		public string name;
		public bool isFinished;
		public bool needDivideLine;
		public int id;

		public string title;

		public MissionItem()
		{
			// Quest rows built by resetDataArray never set missionType, so they keep this default.
			missionType = MissionType.Unkown;
		}
	}

	public ScrollList scrollList;
	public MIssionItemObj missionItemObj;
	public QuestListItem listItem;
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	public Label titleRec;
	public Label titleBg;
	public Label titleStar;
	public Label finishDescription;
	public Label iconWomen;
	public Label itemGoto;
	public Label itemTitle;
	public Button btnAchievement;
	public Label itemBg;
	public ComposedUIObj componentRec;
	public Button btnGoto;
	public Button btnClaim;
	public Button btnClaimArea;

	/// <summary>
	/// Set only by resetDataArray. While it is false, g_displayRec is null, which is why
	/// handleClick checks it first.
	/// </summary>
	private bool hasRecomandQuest = false;

	private Dictionary<string, Array> g_displayQuests;
	private Quests.QuestItem g_displayRec = null;

	/// <summary>
	/// Slide length in seconds. At 100 the detail panel is open over the list; at 610 it is parked
	/// at the right.
	/// </summary>
	[NonSerialized]
	private static float g_moveTime = 0.5f;
	[NonSerialized]
	private static int g_startXPos = 100;
	[NonSerialized]
	private static int g_endXPos = 610;

    private object questlist;
    private object arStrings;
    /// <summary>
    /// Reused across rebuilds: resetDataArray clears and refills it, then it is handed to
    /// scrollList.SetData.
    /// </summary>
    private Array g_listDataArray;
    private bool g_isGetItems = false;

    public Mission()
    {
        // Elapsed time starts equal to the move time, so the SmoothStep fraction is 1 and the
        // panel rests at 610 with no animation.
        m_curXPos = g_endXPos;
        m_curStart = g_endXPos;
        m_curTarget = g_endXPos;
        m_totalEscapeTime = g_moveTime;
    }

    public override void Init()
    {
        // With start and target both 610, moveToRight sets start 100, target 610 and elapsed 0.
        // The next line sets elapsed back to g_moveTime, so the first Update gives SmoothStep(100,
        // 610, 1) = 610 and no visible slide.
        this.priv_moveToRight();
        m_totalEscapeTime = g_moveTime;
        m_curXPos = g_endXPos;
        // -1 means no quest is selected; popSubMenu restores this value.
        QuestListItem.g_curSelectedId = -1;
        // A fresh copy of the template each time; OnPopOver destroys it and nulls the field, so
        // Init has to run again before the next OnPush uses it.
        menuHead = (MenuHead)Object.Instantiate(clone_menuHead);
        missionItemObj.Init();
        missionItemObj.setBtnBackVisible(false);
        missionItemObj.rect.x = this.priv_getCurrentPos();

        g_displayQuests = new Dictionary<string, Array>();

        g_listDataArray = new Array();

        menuHead.Init();

        titleRec.Init();
        titleBg.Init();
        titleStar.Init();
        iconWomen.Init();
        iconWomen.setBackground("Quest_Morgause", TextureType.DECORATION);

        itemGoto.Init();
        itemTitle.Init();
        btnAchievement.Init();

        finishDescription.Init();

        TextureMgr tm = TextureMgr.instance();
        btnClaim.Init();
        btnClaim.OnClick = new Action(handleClaim);
        btnClaim.mystyle.normal.background = tm.LoadTexture("claim_normal", TextureType.BUTTON);
        btnClaim.mystyle.active.background = tm.LoadTexture("claim_down", TextureType.BUTTON);
        btnClaim.txt = Datas.getArString("fortuna_gamble.win_claimButton");

        btnClaimArea.Init();
        // It has no background or text but calls the same handler, so it acts as an invisible
        // extra hit area for claiming.
        btnClaimArea.OnClick = new Action(handleClaim);
        btnClaimArea.mystyle.normal.background = null;
        btnClaimArea.mystyle.active.background = null;
        btnClaimArea.txt = null;

        scrollList.Init(listItem);
        // The active rect is detached from the layout rect so DrawItem can narrow input width each
        // frame without moving the list.
        scrollList.bindActRectToRect = false;
        scrollList.actRect = new Rect(scrollList.rect);

        btnGoto.OnClick = new Action(handleClick);
        titleBg.useTile = true;
        titleBg.tile = TextureMgr.instance().BackgroundSpt().GetTile("title bar");

        // componentRec.Draw and componentRec.Update in DrawItem and Update drive all of these
        // together.
        componentRec.component = new UIObject[] { scrollList, itemBg, titleBg,
            titleStar, itemTitle, iconWomen, btnClaim, btnClaimArea, itemGoto, btnAchievement,
            titleRec, finishDescription, btnGoto };
    }

    private void clickAchievement()
    {
    }

    private void handleClaim()
    {
		// A claim is only possible while a recommended quest exists; successClaim reads its
		// questId again.
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(g_displayRec, null))
			Quests.instance().getReward(g_displayRec.questId, new CompilerGenerated.HashObjectHandler(successClaim));
    }

    private void successClaim(HashObject param)
    {
        this.resetDisplayInfor(g_displayRec.questId);
    }

    void playClaimMusic()
    {
        SoundMgr.instance().PlayEffect("quest_complete", false);
    }

    public virtual void resetDisplayInfor(int _id)
    {
        // Unity Invoke looks up the method by name and plays the sound after one second; renaming
        // playClaimMusic would silently stop it.
        Invoke("playClaimMusic", 1);
        // The list is rebuilt before the message so the claimed quest's new state shows at once.
        resetDataArray();
        {
			scrollList.SetData(g_listDataArray);
			string messages = Datas.getArString("QuestsModal.ClaimReward");
			messages = Boo.Lang.Runtime.RuntimeServices.op_Addition(messages, "\n");
			Array rewards = Quests.instance().rewards(_id);
			int itemCountInOneLine = 0;
			Quests.DataReward data = null;
			// Two rewards go on each line. For example, A×5, B×2 and C×1 give "…\nA: 5  B: 2  \nC:
			// 1  ".
			for (var i = 0; i < rewards.length; ++i)
			{
				data = rewards[i] as Quests.DataReward;
				messages = Boo.Lang.Runtime.RuntimeServices.op_Addition(messages, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(data.name, ": "), data.count), "  "));
				itemCountInOneLine++;
				if (itemCountInOneLine == 2)
				{
					itemCountInOneLine = 0;
					messages = Boo.Lang.Runtime.RuntimeServices.op_Addition(messages, "\n");
				}
			}
			MenuMgr.instance.PushMessage(messages);
		}
    }

    private void handleClick()
    {
        // Guard: with no recommended quest, g_displayRec is null.
        if (!hasRecomandQuest) return;

        var missionItem = new MissionItem();
        missionItem.id = g_displayRec.questId;
        missionItem.isFinished = g_displayRec.isFinish;
        pushSubMenu(missionItem);
    }

    protected virtual void pushedFunc(NavigatorController nc)
    {
        FTEMgr.getInstance().showFTENext(FTEConstant.Step.TASK_2_CLICK_REWARD);
    }

    public virtual void pushSubMenu(MissionItem _data)
    {
        missionItemObj.setData(_data);
        // Slides the panel in. g_curSelectedId is static and records which quest the list items
        // treat as selected.
        this.priv_moveToLeft();
        QuestListItem.g_curSelectedId = _data.id;
    }

    public virtual void popSubMenu(bool isBack)
    {
        this.priv_moveToRight();
        // With isBack the list is kept as is; otherwise it is rebuilt from Quests, in case the
        // quest state changed in the sub menu.
        if (!isBack) { resetDataArray(); scrollList.SetData(g_listDataArray); }
        QuestListItem.g_curSelectedId = -1;
    }

    public override void DrawItem()
    {
        if (!g_isGetItems) g_isGetItems = true;
        missionItemObj.rect.x = this.priv_getCurrentPos();
        // List input stops at the panel's left edge. With the list at x 20 and the panel at 100,
        // the active width is 80.
        scrollList.actRect.width = missionItemObj.rect.x - scrollList.rect.x;

        // On repaint the list is drawn first and the panel on top. For input events the panel is
        // handled first, and the list and goto button are briefly narrowed to the panel edge plus
        // 5, so clicks over the panel don't reach them.
        if (Event.current.type == EventType.Repaint)
        {
            componentRec.Draw();
            missionItemObj.Draw();
        }
        else
        {
            float scwidth = scrollList.rect.width;
            scrollList.rect.width = missionItemObj.rect.x - scrollList.rect.x + 5;

            float btn_width = btnGoto.rect.width;
            btnGoto.rect.width = missionItemObj.rect.x - btnGoto.rect.x + 5;

            missionItemObj.Draw();
            componentRec.Draw();

            // Restoring the saved widths keeps the narrowing from building up over frames.
            scrollList.rect.width = scwidth;
            btnGoto.rect.width = btn_width;
        }
        frameTop.Draw();
    }

    public override void Update()
    {
        // The slide is advanced before the child updates, so they see this frame's panel position.
        this.priv_updateCurrentPos();
        menuHead.Update();
        componentRec.Update();
    }

    private void resetDataArray()
    {
        // createDisplayInfor has to run before nonRecommandQuests and recommandQuest are read.
        Quests.instance().createDisplayInfor();
        g_displayQuests = Quests.instance().nonRecommandQuests;

        g_displayRec = Quests.instance().recommandQuest;

        // Clearing first keeps repeated rebuilds from duplicating rows.
        g_listDataArray.clear();
        Quests.QuestItem questItem = null;
        MissionItem missionItem = null;

        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(g_displayRec, null))
        {
            hasRecomandQuest = true;
			btnGoto.visible = true;
			// The claim buttons appear only once the recommended quest is finished.
			if (g_displayRec.isFinish)
			{
				btnClaim.visible = true;
				btnClaimArea.visible = true;
			}
			else
			{
				btnClaim.visible = false;
				btnClaimArea.visible = false;
			}
			// The title is the localized "questName.q" plus the id; id 1005 looks up
			// "questName.q1005".
			itemTitle.txt = Boo.Lang.Runtime.RuntimeServices.op_Addition(Datas.getArString(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("questName.", "q"), g_displayRec.questId)), string.Empty);
        }
        else
        {
            // With no recommended quest, the header widgets are hidden and the finished text is
            // shown. The other branch does not turn these back on; OnPush resets them before each
            // rebuild.
            hasRecomandQuest = false;
            btnGoto.visible = false;
            btnClaim.visible = false;
            btnClaimArea.visible = false;
            itemGoto.visible = false;
            itemTitle.visible = false;

            finishDescription.visible = true;
            titleRec.visible = false;
            titleStar.visible = false;
        }

		// Localized category names in a fixed order. The category keys of nonRecommandQuests are
		// compared with these strings.
		string[] questCategoryString = new string[] { Datas.getArString("questCategory.q1000"), Datas.getArString("questCategory.q1013"), Datas.getArString("questCategory.q1052"), Datas.getArString("questCategory.q1091"), Datas.getArString("questCategory.q11002"), Datas.getArString("questCategory.q1112") };

        // Maps a category key to a type by matching it against the localized names; a key that
        // matches none gives Unkown.
        MissionItem.MissionType getType(string strData)
        {
            if (strData == questCategoryString[0])
                return MissionItem.MissionType.City;
            if (strData == questCategoryString[1])
                return MissionItem.MissionType.Economy;
            if (strData == questCategoryString[2])
                return MissionItem.MissionType.City;
            if (strData == questCategoryString[3])
                return MissionItem.MissionType.Army;
            if (strData == questCategoryString[4])
                return MissionItem.MissionType.Unkown;
            if (strData == questCategoryString[5])
                return MissionItem.MissionType.Research;

            return MissionItem.MissionType.Unkown;
        }

        // Each category adds one title row and then its quest rows. A category with 3 quests adds
        // 4 rows; the first two quest rows get divider lines, the last does not.
        foreach (string item in g_displayQuests.Keys)
        {
            Array currentQuests;
            currentQuests = g_displayQuests[item];
			// title
			missionItem = new MissionItem();
            missionItem.isTitle = true;
            missionItem.title = item;
            missionItem.missionType = getType(missionItem.title);
            g_listDataArray.push(missionItem);
            for (var i = 0; i < currentQuests.length; ++i)
            {
                missionItem = new MissionItem();

                questItem = currentQuests[i] as Quests.QuestItem;

                // The last quest in a category draws no divider line.
                if (i == currentQuests.length - 1)
                {
                    missionItem.isTitle = false;
					missionItem.name = Datas.getArString(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("questName.", "q"), questItem.questId));
					missionItem.isFinished = questItem.isFinish;
					missionItem.needDivideLine = false;
					missionItem.id = questItem.questId;
				}
				else
				{
					missionItem.isTitle = false;
					missionItem.name = Datas.getArString(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("questName.", "q"), questItem.questId));
					missionItem.isFinished = questItem.isFinish;
					missionItem.needDivideLine = true;
					missionItem.id = questItem.questId;
				}
                g_listDataArray.push(missionItem);
            }

        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnPop()
    {
        // Stops the quest animation on the main chrome when the menu leaves.
        MenuMgr.getInstance().MainChrom.StopQuestAnimation();
        base.OnPop();
    }

    public override void OnPopOver()
    {
        // Frees the list and panel data and destroys menuHead, which is why Init must recreate it.
        scrollList.Clear();
        missionItemObj.clear();
        UIObject.TryDestroy(menuHead);
        menuHead = null;
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);

        // Resets the widgets to their defaults before resetDataArray may hide some of them.
        bgStartY = 80;
        MenuMgr.getInstance().MainChrom.StopQuestAnimation();
        var texBottomBg = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
        this.bgMiddleBodyPic = TileSprite.CreateTile(texBottomBg, "ui_paper_bottom");

        iconWomen.visible = true;
        itemGoto.visible = true;
        itemTitle.visible = true;

        titleRec.visible = true;
        finishDescription.visible = false;
        titleStar.visible = true;
        btnGoto.visible = false;

		finishDescription.txt = Datas.getArString("QuestsModal.QuestsFinish");

		menuHead.setTitle(Datas.getArString("ModalTitle.Quest"));

		titleRec.txt = Datas.getArString("Common.Recommended");

		btnAchievement.SetVisible(false);
        this.questlist = Datas.instance().questlist();
        this.resetDataArray();
        // The list is only set when the rebuild produced rows.
        if (g_listDataArray.length != 0)
            scrollList.SetData(g_listDataArray);
    }

    public override void DrawBackground()
    {
        menuHead.Draw();
        DrawMiddleBg();
    }

    private float priv_getCurrentPos()
    {
        return m_curXPos;
    }

    private void priv_updateCurrentPos()
    {
        m_totalEscapeTime += Time.deltaTime;
        var dis = g_endXPos - g_startXPos;
        // Mathf.SmoothStep clamps the fraction to [0, 1]. Sliding left, at 0.25 s the fraction is
        // 0.5, which gives SmoothStep(610, 100, 0.5) = 355.
        m_curXPos = Mathf.SmoothStep(m_curStart, m_curTarget, m_totalEscapeTime / g_moveTime);
    }
    private void priv_moveToLeft()
    {
        // No restart if the panel is already heading left. Otherwise the slide always begins from
        // the full right end.
        if (m_curStart > m_curTarget)
            return;
        missionItemObj.setBtnBackVisible(true);
        m_curStart = g_endXPos;
        m_curTarget = g_startXPos;
        m_totalEscapeTime = 0;
    }
    private void priv_moveToRight()
    {
        // No restart if the panel is already heading right. Otherwise the slide always begins from
        // the full left end.
        if (m_curStart < m_curTarget)
            return;
        missionItemObj.setBtnBackVisible(false);
        m_curStart = g_startXPos;
        m_curTarget = g_endXPos;
        m_totalEscapeTime = 0;
    }

    private float m_curXPos;
    /// <summary>
    /// These initial values match the constructor, so the panel starts parked at the right.
    /// </summary>
    private int m_curStart = g_endXPos;
    private int m_curTarget = g_endXPos;
    private float m_totalEscapeTime;
}
