/*
 * Popup for asking the alliance for help, either with resources or with reinforcements, chosen by
 * a two-tab toolbar whose index is kept in RequestIndex. Each of the five resource rows pairs a
 * slider with a number field. Moving a slider shows a highlight label at a lightPos position for
 * two seconds, counted down in Update and checked in DrawItem. OnPush resets every slider to zero
 * and refreshes the city selector. submit sends the request for the selected city, and on success
 * closes the popup and posts the request to alliance chat.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AllianceRequestPopup : PopMenu
{
	public ResRequestItem barGold;

	public ResRequestItem barFood;

	public ResRequestItem barWood;

	public ResRequestItem barStone;

	public ResRequestItem barOre;

	public global::Label lblLight;

	public global::Label resTip;

	public global::Label citiesTip;

	public global::Label lbl0;

	public global::Label lbl1;

	public global::Label lbl2;

	public global::Label lbl3;

	public global::Label lbl4;

	public CitySelector selector;

	public ToolBar listBar;

	public global::Label lblFrame;

	public global::Label lblFTE;

	public global::Button btnSubmit;

	public global::Button btnCancel;

	private global::Label[] lblTitles;

	private ResRequestItem[] resourceItems;

	private global::Label[] reinforceItems;

	private int[] values = new int[5] { 0, 1, 2, 3, 4 };

	private int RequestIndex;

	private float timer;

	public int[] lightPos;

	/// <summary>
	/// Arrays built here hold whatever the fields reference at construction; Init rebuilds them so
	/// they point at the fields as set by then.
	/// </summary>
	public AllianceRequestPopup()
	{
		lblTitles = new global::Label[5]
		{
			lbl0,
			lbl1,
			lbl2,
			lbl3,
			lbl4
		};
		resourceItems = new ResRequestItem[5]
		{
			barGold,
			barFood,
			barWood,
			barStone,
			barOre
		};
		reinforceItems = new global::Label[2]
		{
			lblFrame,
			lblFTE
		};
	}

	public override void Init()
	{
		base.Init();
		resourceItems = new ResRequestItem[5]
		{
			barGold,
			barFood,
			barWood,
			barStone,
			barOre
		};
		reinforceItems = new global::Label[2]
		{
			lblFrame,
			lblFTE
		};
		lblTitles = new global::Label[5]
		{
			lbl0,
			lbl1,
			lbl2,
			lbl3,
			lbl4
		};
		// Each row's index doubles as its resource type and comes back through resourceBarChanging
		// as the slider step.
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(resourceItems); i++)
		{
			resourceItems[i].ResourceBarChangingFunc = new CompilerGenerated.IntHandler(resourceBarChanging);
			resourceItems[i].Init(i);
		}
		resTip.txt = Datas.getArString("Alliance.ReqResource");
		citiesTip.txt = Datas.getArString("Common.Destination");
		// These tick labels match the per-step amounts in ResRequestItem's value table.
		lbl0.txt = "0";
		lbl1.txt = "500k";
		lbl2.txt = "1m";
		lbl3.txt = "2m";
		lbl4.txt = "3m";
		selector.Init();
		listBar.Init();
		listBar.toolbarStrings = new string[2]
		{
			Datas.getArString("Common.Resources"),
			Datas.getArString("Common.Reinforce")
		};
		listBar.indexChangedFunc = SelectType;
		lblFTE.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_Morgause", TextureType.FTE);
		lblFrame.txt = Datas.getArString("FTE.NPC_Map_5");
		btnSubmit.OnClick = delegate()
		{
			submit();
		};
		btnSubmit.txt = Datas.getArString("Common.Send_button");
		btnCancel.txt = Datas.getArString("Common.Cancel");
		btnCancel.OnClick = delegate()
		{
			MenuMgr.instance.PopMenu(string.Empty);
		};
		Texture2D texture = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_paper_bottom");
		// The background tile is stretched to the popup's full width and keeps the tile's own
		// height.
		float width = rect.width - 0f;
		Rect tileRect = bgMiddleBodyPic.rect;
		tileRect.width = width;
		bgMiddleBodyPic.rect = tileRect;
		title.txt = Datas.getArString("Alliance.ReqHelpModal");
		listBar.SetDefaultNormalTxtColor(FontColor.RedBrown);
		listBar.SetDefaultOnNormalTxtColor(FontColor.RedBrown);
	}

	private void resourceBarChanging(int val)
	{
		lblLight.SetVisible(true);
		// val is the slider step, so lightPos needs an entry for each step a bar can report.
		lblLight.rect.x = lightPos[val];
		timer = 2f;
	}

	private void submit()
	{
		bool flag = true;
		CityInfo selected = selector.SelectedCity();
		long[] value = new long[5];
		// The callback captures value and selected, so the chat message reports the amounts and
		// city that were sent.
		Action<HashObject> function = delegate(HashObject result)
		{
			if (RuntimeServices.ToBool(result["ok"].Value))
			{
				MenuMgr.instance.PopMenu(string.Empty);
				MenuMgr.instance.PushMessage(Datas.getArString("Common.actionSucess"));
				AllianceRequest allianceRequest = new AllianceRequest();
				allianceRequest.city = selected;
				// Type is 1 for a resource request and 0 for reinforcements.
				if (RequestIndex == 0)
				{
					allianceRequest.Type = 1;
				}
				else
				{
					allianceRequest.Type = 0;
				}
				allianceRequest.Res = value;
				MenuMgr.instance.getChatMenu().sendAllianceChat(allianceRequest.ToString());
			}
		};
		if (RequestIndex == 0)
		{
			bool flag2 = false;
			for (int i = 0; i < UnityScript.Lang.Extensions.get_length(resourceItems); i++)
			{
				value[i] = resourceItems[i].GetValue();
				if (value[i] > 0)
				{
					flag2 = true;
				}
			}
			// flag is always true, so this sends only when at least one amount is positive; with
			// all five at 0 the error is shown instead.
			if (flag2 == flag)
			{
				UnityNet.AllianceResourceRequest(selected.Id, value, function);
			}
			else
			{
				ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_1408"));
			}
		}
		else
		{
			// Reinforcement requests send only the city id, and the resource array stays all zero.
			UnityNet.AllianceReinforceRequest(selected.Id, function);
		}
	}

	private void SelectType(int index)
	{
		RequestIndex = index;
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		selector.SetData();
		barGold.InitValue(0);
		barFood.InitValue(0);
		barWood.InitValue(0);
		barStone.InitValue(0);
		barOre.InitValue(0);
		lblLight.SetVisible(false);
	}

	public override void Start()
	{
	}

	public override void Update()
	{
		// Counts the highlight timer down while it is positive, so it stops at or just below zero.
		if (!((double)timer <= 0.0))
		{
			timer -= Time.deltaTime;
		}
	}

	public override void DrawItem()
	{
		if (RequestIndex == 0)
		{
			if (!((double)timer <= 0.0))
			{
				lblLight.Draw();
			}
			for (int i = 0; i < UnityScript.Lang.Extensions.get_length(resourceItems); i++)
			{
				resourceItems[i].Draw();
			}
			global::Label[] array = lblTitles;
			foreach (global::Label label in array)
			{
				label.Draw();
			}
			resTip.Draw();
		}
		else
		{
			for (int k = 0; k < UnityScript.Lang.Extensions.get_length(reinforceItems); k++)
			{
				reinforceItems[k].Draw();
			}
		}
		citiesTip.Draw();
		selector.Draw();
		// The toolbar's returned index overwrites RequestIndex every frame, so the tab drawn next
		// follows the toolbar even without indexChangedFunc.
		RequestIndex = listBar.Draw();
		btnSubmit.Draw();
		btnCancel.Draw();
	}

	public override void DrawMiddleBg()
	{
		// Stacks repeatTimes tiles 560 wide from bgStartY, and the last is drawn one pixel higher
		// with false passed. For repeatTimes 3 and tile height h the tiles start at bgStartY,
		// bgStartY + h and bgStartY + 2h - 1.
		for (int i = 0; i < repeatTimes - 1; i++)
		{
			bgMiddleBodyPic.Draw(new Rect(0f, (float)bgStartY + (float)i * bgMiddleBodyPic.rect.height, 560f, bgMiddleBodyPic.rect.height), true);
		}
		bgMiddleBodyPic.Draw(new Rect(0f, (float)bgStartY + (float)(repeatTimes - 1) * bgMiddleBodyPic.rect.height - 1f, 560f, bgMiddleBodyPic.rect.height), false);
	}
}
