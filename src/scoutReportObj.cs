/*
 * Renders one section of a scout report from a HashObject. initInfor picks the section by which
 * key is present and fills a title plus either parallel arrays of icon tiles and counts or a block
 * of text, and it places the info and time labels. setData runs initInfor, sizes the info label
 * and sets rect.height to the section's total height. Draw then paints either the icon grid or the
 * labels inside rect, so setData must run before Draw. The tile check is separate from the other
 * keys, so a later matching key replaces its title.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable()]
public class ScoutReportObj : UIObject {
	public Label divideLine ;
	public Label titleLable;
	public Label inforLabel ;
	public Label timeLabel;
	public GUIStyle mystyle;
	
	public FontSize font = FontSize.size24;

	/// <summary>
	/// Grid layout in pixels: left margin, square icon size, height of the count row under each
	/// icon, and icons per row.
	/// </summary>
	private int startX = 35;
	private int intervalPic = 10;
	private  int picHeight = 110;
	private  int numHeight = 27;
	private  int numPicCol = 5;
	/// <summary>
	/// Parallel arrays: entry i of unitPicArray is drawn with the count at entry i of unitNumArray.
	/// </summary>
	private Array unitNumArray = null;
	private Array unitPicArray = null;
	private string pathUnit="ui_";
	private string pathRes="icon_rec";
    private int g_heightData;

    /// <summary>
    /// Holds a boxed bool; Draw and setData compare it with true.Equals, so anything other than a
    /// boxed true selects the text layout.
    /// </summary>
    private object g_isPic;
    private int g_countForText = 0;
    private string g_title;
    private string g_txt;
    private int g_chaHeight = 15;  //间隔(图片间隔)
    private int g_distanceTitleAndInfor = 5; //间隔(标题和内容之间)
    private int g_txtWidth = 60; //间隔(图片数字间隔)
    private int g_distanceColBetweenPics = 10; //横向间隔
    private int g_distanceRowBwtweenPics = 6;  //纵向间隔
    /// <summary>
    /// Y where content starts, just below the title; initInfor sets it from the title label's rect.
    /// </summary>
    private int g_inforStartY;
    private int g_totalHeight;

	
	override public void Init(){
		divideLine.setBackground("between line", TextureType.DECORATION);
	}

	override public int Draw(){

		GUI.BeginGroup(rect);
		divideLine.Draw();
		titleLable.Draw();
		if(true.Equals(g_isPic)){
			int intervalY ;
			int intervalX;
			int numRow;
			for (int i = 0; i < unitNumArray.length; i++) {
				// Column from i % numPicCol, row from i / numPicCol; e.g. i=6 gives column 1, x =
				// 1*(110+6)+35 = 151, and row 1, y = 1*(110+27+6)+g_inforStartY =
				// 143+g_inforStartY.
				intervalX = (i% numPicCol) * (picHeight + g_distanceRowBwtweenPics) + startX;
				numRow = (i/numPicCol) * (picHeight + numHeight+ g_distanceRowBwtweenPics) + g_inforStartY;
				intervalY = numRow + picHeight;
				(unitPicArray[i] as Tile).Draw ( new Rect(intervalX ,numRow, picHeight, picHeight ));
				//if y axis need numbers
				if( unitNumArray[i] != null )
					GUI.Label(new Rect(intervalX,intervalY,picHeight,numHeight), unitNumArray[i] + string.Empty, mystyle);
			}	
		}else{
            inforLabel.Draw();
            timeLabel.Draw();
		}
        GUI.EndGroup();
        return 0;
	}

	/// <summary>
	/// Colours the grid counts, the title and the info text; timeLabel keeps its own colour.
	/// </summary>
	virtual public void setColor(Color _color){
		mystyle.normal.textColor = _color;
        titleLable.mystyle.normal.textColor = _color;
        inforLabel.mystyle.normal.textColor = _color;
	}

	virtual public void setData( object data){
		// initInfor must come first because it sets g_title, g_txt, g_isPic and the arrays read
		// below.
		initInfor(data);
		divideLine.setBackground("between line", TextureType.DECORATION);
        titleLable.txt = g_title;
		if (true.Equals(g_isPic)) {
			// Ceiling of count/5 rows; 7 icons give (6/5)+1 = 2 rows, so height is
			// 2*143+g_inforStartY. An empty array gives (-1)/5 = 0 with C# truncation, plus 1, so
			// one row is still reserved.
			g_totalHeight = ((unitNumArray.length-1)/numPicCol+1) * (picHeight+ numHeight+ g_distanceRowBwtweenPics ) + g_inforStartY;
		}else{
            // Height is measured with the text wrapped at the label's width, so long multi-line
            // text grows the section.
            inforLabel.rect.height = inforLabel.mystyle.CalcHeight(new GUIContent(g_txt),inforLabel.rect.width);
            inforLabel.txt = g_txt;
			//计算g_totalHeight
			g_totalHeight = (int) (g_inforStartY + inforLabel.rect.height);
		}
		rect.height = g_totalHeight;
	}

	virtual public void initInfor( object data ){
        HashObject v_data = data as HashObject;
        //初始化
        object v_dataVal = null;
        string v_dataKey = null;
        int v_id = 0;
        Tile v_tile = null;
        // Arrays and text are rebuilt on every call, so reused objects don't carry entries from
        // the previous report.
        unitNumArray = new Array() ;
        unitPicArray = new Array();
        g_isPic = false;
        g_countForText = 0;
        g_txt = string.Empty;

        //间隔
        g_inforStartY = (int) (titleLable.rect.y + titleLable.rect.height + g_distanceTitleAndInfor);
        timeLabel.SetVisible(false);


        // Full-width text area: 640 minus a 35 px margin on each side, giving 570 px.
        inforLabel.rect = new Rect(startX, g_inforStartY, 640-startX*2, 30);
        inforLabel.mystyle.alignment = TextAnchor.UpperLeft;

        //tile infor
        if (v_data["tile"] != null)
        {
            inforLabel.mystyle.normal.textColor = new Color(0.7137255f, 0.32156864f, 0.03137255f, 1f);
            g_title = Datas.getArString("ModalMessagesViewReports.SurveyStatus");
            // canSurveyType of 0 means the "cannot survey" message; otherwise inSurvey and then
            // the freeze time choose the message.
            if (_Global.INT32(v_data["tile"]["canSurveyType"]) != 0)
            {
                if (_Global.INT32(v_data["tile"]["inSurvey"]) != 0)
                {
                    g_txt = Datas.getArString("ModalMeessagesViewReport.TileOwnerSurveying");
                    inforLabel.mystyle.alignment = TextAnchor.UpperCenter;
                }
                else
                {
                    // Remaining freeze time, from freezeEndTime minus the current unix time.
                    long v_time = _Global.INT64(v_data["tile"]["freezeEndTime"]) - GameMain.unixtime();
                    if (v_time > 0L)
                    {
                        timeLabel.SetVisible(true);
                        g_txt = Datas.getArString("OpenPalace.TileRecovering") + ": ";
                        // Width is measured with this object's mystyle, not inforLabel's style, so
                        // that the timer can sit right after the text.
                        Vector2 mTemSize = mystyle.CalcSize(new GUIContent(g_txt));
                        inforLabel.rect.x = 220;
                        inforLabel.rect.width = mTemSize.x;
                        inforLabel.mystyle.normal.textColor = new Color(0.2509804f, 0.16470589f, 0.07450981f, 1f);

                        timeLabel.rect.y = g_inforStartY;
                        // Timer starts 5 px to the right of the shrunk info label on the same
                        // line.
                        timeLabel.rect.x = inforLabel.rect.x + inforLabel.rect.width + 5;
                        timeLabel.txt = _Global.timeFormatStr(v_time);
                    }
                    else
                    {
                        g_txt = Datas.getArString("March.ReadytoSurvey");
                        inforLabel.mystyle.alignment = TextAnchor.UpperCenter;
                    }

                }

            }
            else
            {
                g_txt = Datas.getArString("Common.CannotSurvey");
                inforLabel.mystyle.alignment = TextAnchor.UpperCenter;

            }
        }

        if ((v_data["unts"] != null))
        {
            g_title = Datas.getArString("Common.Troops");
            foreach (DictionaryEntry v_item in v_data["unts"].Table)
            {
                v_dataVal = (v_item.Value as HashObject).Value;
                v_dataKey = v_item.Key as string;

                // The number after the 'u' in the key is the unit id, e.g. "u12" gives 12.
                v_id = _Global.INT32(v_dataKey.Split(new char[] { 'u' })[1]);
                // Skips counts that are empty, "0" or 0, and units Barracks does not include, so
                // the grid shows only present, known units.
                if (!object.Equals(v_dataVal, string.Empty) && !object.Equals(v_dataVal, "0") && !object.Equals(v_dataVal, 0) && Barracks.instance().isIncludedUnit(v_id))
                {
                    v_tile = TextureMgr.instance().UnitSpt().GetTile(pathUnit + v_id);

                    unitPicArray.push(v_tile);
                    unitNumArray.push(v_dataVal);
                }
            }
            g_isPic = true;
        }

        else if ((v_data["frt"] != null))
        {
            g_title = Datas.getArString("Common.Fortification");
            foreach (DictionaryEntry v_item in v_data["frt"].Table)
            {
                v_dataVal = (v_item.Value as HashObject).Value;
                v_dataKey = (string)v_item.Key;

                // Key is split on 't' to get the fortification id. g_countForText below increments
                // even for entries Walls excludes.
                v_id = _Global.INT32((v_dataKey as string).Split(new char[] { 't' })[1]);
                if (Walls.instance().isIncludedUnit(v_id))
                {
                    g_txt += Datas.getArString("fortName.f" + v_id)+ ": " + v_dataVal + "\n";
                }
                g_countForText++;
            }
        }

        else if ((v_data["lstlgn"] != null))
        {
            g_title = Datas.getArString("ModalMessagesViewReports.LastLogin");
            // The lstlgn value is multiplied by 1000 before formatting.
            g_txt = _Global.timeFormatStr(_Global.INT64(v_data["lstlgn"]) * 1000L);

            g_countForText++;
        }

        else if ((v_data["knght"] != null))     //武将战斗力
        {
            g_title = Datas.getArString("ModalMessagesViewReports.KnightCombatLevel");
            g_txt = (string)v_data["knght"]["cbt"].Value;
            g_countForText++;
        }
        else if (v_data["pop"] != null || v_data["gld"] != null || v_data["hap"] != null)
        {

            g_title = Datas.getArString("Common.CityOverview");

            if (v_data["hap"] != null)
            { //民情(士气)
                g_txt += Datas.getArString("Common.Happiness") + ": " + v_data["hap"].Value + "\n";
                g_countForText++;
            }

            if (v_data["pop"] != null)
            {
                g_txt += Datas.getArString("Common.Population") + ": " + v_data["pop"].Value + "\n";
                g_countForText++;
            }
            if (v_data["gld"] != null)
            { //银币(银币)
                g_txt += Datas.getArString("Common.Silver") + ": " + v_data["gld"].Value + "\n";
                g_countForText++;
            }
        }

        else if ((v_data["blds"] != null))
        { //建筑等级信息
            g_title = Datas.getArString("Common.Building") + " " + Datas.getArString("Common.Levels");
            foreach (DictionaryEntry v_item in v_data["blds"].Table)
            {
                // parseObject turns the nested levels into a comma-separated string such as
                // "3,12", which is split again below.
                v_dataVal = this.parseObject(v_item.Value as HashObject);
                v_dataKey = (string)v_item.Key;
                v_id = _Global.INT32(v_dataKey.Split(new char[] { 'b' })[1]);

                string data1 = _Global.GetString(v_dataVal);
                Array data2 = data1.Split(new char[] { ',' });
                string lv = null;
                // Buildings with no localized name are skipped entirely.
                if (string.IsNullOrEmpty(Datas.getArString("buildingName.b" + v_id)) == false)
                {
                    for (int i = 0; i < data2.length; i++)
                    {
                        // Each raw level is mapped to a prestige tier and a displayed level.
                        int level = _Global.INT32(data2[i]);
                        HashObject temp = GDS_Building.instance().getPrestigeDataFromRealLv(v_id, level);
                        int pre = _Global.INT32(temp["prestige"]);
                        int realLevel = _Global.INT32(temp["level"]);
                        // Tiers 1–3 prefix one to three stars. Any other tier appends nothing, but
                        // the comma still follows. lv starts null, which C# concatenation treats
                        // as empty.
                        switch (pre)
                        {
                            case 0:
                                lv += realLevel;
                                break;
                            case 1:
                                lv += "* " + realLevel;
                                break;
                            case 2:
                                lv += "** " + realLevel;
                                break;
                            case 3:
                                lv += "*** " + realLevel;
                                break;
                        }
                        if (i != data2.length - 1)
							lv += ",";
                    }
                    g_txt += Datas.getArString("buildingName.b" + v_id) + ": " + lv + "\n";
                    g_countForText++;
                }
            }
        }

        else if ((v_data["rsc"] != null))
        { //资源
            g_title = Datas.getArString("Common.Resource");
            foreach (DictionaryEntry v_item in v_data["rsc"].Table)
            {
                v_dataVal = (v_item.Value as HashObject).Value;
                v_dataKey = (string)v_item.Key;
                v_id = _Global.INT32((v_dataKey as string).Split(new char[] { 'r' })[1]);
                v_tile = TextureMgr.instance().ElseIconSpt().GetTile(pathRes + v_id);

                unitPicArray.push(v_tile);
                unitNumArray.push(v_dataVal);
            }
            g_isPic = true;
        }

        else if ((v_data["tch"] != null))
        { //科技
            // The research title ends with a newline, unlike the other titles.
            g_title = Datas.getArString("Common.Research") + "\n";

            foreach (DictionaryEntry v_item in v_data["tch"].Table)
            {
                v_dataVal = (v_item.Value as HashObject).Value;
                v_dataKey = (string)v_item.Key;
                v_id = _Global.INT32((v_dataKey as string).Split(new char[] { 't' })[1]);
                if (string.IsNullOrEmpty(Datas.getArString("techName.t" + v_id)) == false)
                {
                    g_txt += Datas.getArString("techName.t" + v_id) + ": " + v_dataVal + "\n";
                    g_countForText++;
                }
            }
        }
	}

      /// <summary>
      /// Reads values by the keys _Global.ap + 0, 1, … up to the entry count, so the output follows
      /// that index order rather than the table's enumeration order.
      /// </summary>
      private string parseObject(HashObject data) {
        int length = 0;
        Array result = new Array();
        foreach (DictionaryEntry item in data.Table)
        {
            result.push(data[_Global.ap + length].Value);
            length++;
        }
        return result.join(",");
    }
	
}
