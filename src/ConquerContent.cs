/*
 * Shows the current city's conquered wilderness tiles as a scrolling list, with a survey-count
 * line and an owned-versus-maximum tile line. setData lays out the survey labels and resets the
 * panel to its empty-tip state. It then asks Castle for the city's wilds, passing resetDisplay as
 * the callback that fills wildArr and the list. updateConquerItem later refreshes one tile's
 * cooldown from the seed. Draw picks between the list and the tip through g_hasConquer.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ConquerContent : UIObject
{
	public Label labelTip;
	public ScrollList scrolList;
	public ConquertItem listItem;
	public Label maxNumWilds;
	
	public Label surveyLabel;
	public Label surveyDes;
	public Label surveynum;
	public Label devideLine;
	public Tile bottomDec;
	public Button btnHelp;
	/// <summary>
	/// Set only when setData receives a non-null info, so setData(null) keeps the previous building
	/// and the maximum tile count can still be computed.
	/// </summary>
	private Building.BuildingInfo buildInfor;
	/// <summary>
	/// Chooses list or tip in Draw; setData clears it and only resetDisplay with a non-empty array
	/// sets it.
	/// </summary>
	private bool g_hasConquer;
	public UnityScript.Lang.Array wildArr;
	[System.NonSerializedAttribute()]
	public static string CONQUESTHELP = "Conquests";
	
	public override void  Init ()
	{
		maxNumWilds.Init();
		bottomDec = TextureMgr.instance().BackgroundSpt().GetTile("tool bar_bottom");
		// Pins the 105-pixel bar to the panel bottom, so a 700-high panel places it at y 595.
		bottomDec.rect = new Rect(0, this.rect.height - 105, 640, 105);
		surveyLabel.Init();
		surveyDes.Init();
		surveynum.Init();
		devideLine.Init();
		devideLine.setBackground("between line", TextureType.DECORATION);
		labelTip.Init();
		labelTip.setBackground("square_black", TextureType.DECORATION);
		listItem.Init();
		scrolList.Init(listItem);
		
		btnHelp.OnClick = delegate(object param) {
			InGameHelpSetting h = new InGameHelpSetting();
			h.type = "building";
			h.key = ConquerContent.CONQUESTHELP;
			h.name = Datas.getArString("Common.Conquests");
			MenuMgr.instance.PushMenu("InGameHelp", h, "trans_horiz");
		};

		
	}
	
	/// <summary>
	/// Changes only the cooldown of the entry whose id matches, read from freezeEndTime under
	/// city&lt;id&gt;/t&lt;targetId&gt; in the seed. It then rebinds the whole array so rows show
	/// the new time, which needs wildArr already filled by resetDisplay.
	/// </summary>
	public virtual void updateConquerItem (int targetId)
	{
		Castle.ConquerItem item=null;
		HashObject seed = GameMain.instance().getSeed();
		int cityId = GameMain.instance().getCurCityId();
		for (int i=0; i<wildArr.length; i++)
		{
			item = (Castle.ConquerItem)wildArr[i];
			if (item.id == targetId)
			{
				item.coldDownTime = _Global.INT64(seed["wilderness"]["city" + cityId]["t" + targetId]["freezeEndTime"].Value);
			}
		}
		
		scrolList.SetData(wildArr);	
		scrolList.ResetPos();
	}
	
	public override int  Draw ()
	{
		surveyLabel.Draw();
		surveyDes.Draw();
		surveynum.Draw();
		devideLine.Draw();
		if (g_hasConquer)
		{
			scrolList.Draw();
		}
		else
		{
			labelTip.Draw();	
		}
		btnHelp.Draw();
		bottomDec.Draw();
		
		maxNumWilds.Draw();
		return 0;
	}
	
	public override void  Update ()
	{
		scrolList.Update();
	}
	
	/// <summary>
	/// Callback for getCityWilds; an empty array leaves g_hasConquer false, so Draw keeps showing
	/// the tip.
	/// </summary>
	void resetDisplay (object data)
	{
		wildArr = data as UnityScript.Lang.Array;
		// Count and limit come from Castle when the reply is handled, giving text such as "2/5".
		surveynum.txt = Castle.instance().SurveyCount + "/" + Castle.instance().SurveyLimit;
		if (wildArr.length > 0)
		{
			if (buildInfor != null)
			{
				int maxWilds1 = GDS_Building.instance().getBuildingEffect(buildInfor.typeId, buildInfor.curLevel, 
						Constant.BuildingEffectType.EFFECT_TYPE_CONQUER_TILE_COUNT);
				maxNumWilds.txt = Datas.getArString("Common.youOwn") + ": " + wildArr.length 
						+ " (" + Datas.getArString("Common.Maximum") + " " + maxWilds1 + ")";
				
			}
			g_hasConquer = true;
			scrolList.SetData(wildArr);
			scrolList.ResetPos();
		}
	}
	
	
	public virtual void  setData (object _infor)
	{
		if (_infor != null)
		{
			buildInfor = _infor as Building.BuildingInfo;
		}
		surveyLabel.txt = Datas.getArString("OpenPalace.SuveryLimit") + ": ";
		surveyDes.txt = Datas.getArString("OpenPalace.SurveyLimitDesc");
		surveynum.txt = string.Empty;
		// Sizes the description to its wrapped height, then stacks the divider and the list 10
		// pixels apart below it, so a longer text pushes the list down.
		float heightNeeded = surveyDes.mystyle.CalcHeight(new GUIContent(surveyDes.txt), surveyDes.rect.width);
		surveyDes.rect.height = heightNeeded;
		devideLine.rect.y = surveyDes.rect.y + surveyDes.rect.height + 10;
		scrolList.rect.y = devideLine.rect.y + devideLine.rect.height + 10;
		// The count is placed 15 pixels after the measured width of the caption.
		Vector2 size = surveyLabel.mystyle.CalcSize(new GUIContent(surveyLabel.txt));
		surveyLabel.rect.width = size.x;
		surveynum.rect.x = surveyLabel.rect.x + surveyLabel.rect.width + 15;
		labelTip.txt = Datas.getArString("ShowMyWilderness.ConquestDes");
		g_hasConquer = false;
		Castle.instance().getCityWilds(new CompilerGenerated.ObjectHandler(resetDisplay));
		
		if (buildInfor != null)
		{
			int maxWilds1 = GDS_Building.instance().getBuildingEffect(buildInfor.typeId, buildInfor.curLevel, 
					Constant.BuildingEffectType.EFFECT_TYPE_CONQUER_TILE_COUNT);
			maxNumWilds.txt = Datas.getArString("Common.youOwn") + ": " + 0 
					+ " (" + Datas.getArString("Common.Maximum") + " " + maxWilds1 + ")";
		}
		
	}
	
	public virtual void  Clear ()
	{
		scrolList.Clear();
	}
}
