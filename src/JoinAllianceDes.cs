/*
 * Builds the join-alliance description block: a title, icon, intro text and a stack of tip rows
 * made from one localized string. SetLayout picks which parts appear and the side margin by host
 * menu name, then sizes them to the current width. It then rebuilds the tip rows and lets
 * composeObj lay everything out. The tip strings come from Init, so without it no tips are made.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class JoinAllianceDes : UIObject
{
	public Label title;

	public Label line;

	public Label icon;

	public Label infor;

	public Label bgLabel;

	public JoinAllianceTipItem tip;

	public ComposedUIObj composeObj;

	public ComposedUIObj tipCompose;

	private UnityScript.Lang.Array tipStrArr;

	private int borderX = 1;

	private int curWidth;

	public override void Init()
	{
		icon.Init();
		title.Init();
		line.Init();
		infor.Init();
		bgLabel.Init();
		tip.Init();
		composeObj.Init();
		tipCompose.Init();
		title.txt = Datas.getArString("AllianceJoiner.JoinAlliance");
		infor.txt = Datas.getArString("AllianceJoiner.IntroSentence");
		generateDesTips();
	}

	private void generateDesTips()
	{
		string text = Datas.getArString("AllianceJoiner.TipsList");
		tipStrArr = new UnityScript.Lang.Array();
		// Carriage returns become '@' and the text is split on '@', so any '@' already in the text
		// also starts a new tip.
		text = text.Replace("\r", "@");
		tipStrArr = (UnityScript.Lang.Array)(System.Array)text.Split("@"[0]);
	}

	public virtual void SetLayout(string menuName)
	{
		curWidth = (int)rect.width;
		composeObj.rect.width = curWidth;
		composeObj.clearUIObject(false, false);
		string text = menuName;
		if (!(text == "AllianceMenu"))
		{
			if (!(text == "ChatMenu"))
			{
				// An unknown menu name adds nothing and leaves borderX at its last value.
				if (text == "PopMenu")
				{
					composeObj.addUIObject(title);
					composeObj.addUIObject(line);
					composeObj.addUIObject(icon);
					composeObj.addUIObject(infor);
					composeObj.addUIObject(tipCompose);
					borderX = 40;
					title.SetNormalTxtColor(FontColor.Yellow1);
					title.SetFont(FontSize.Size4, FontType.Title);
				}
			}
			else
			{
				composeObj.addUIObject(icon);
				composeObj.addUIObject(tipCompose);
				borderX = 30;
			}
		}
		else
		{
			composeObj.addUIObject(title);
			composeObj.addUIObject(icon);
			composeObj.addUIObject(tipCompose);
			borderX = 30;
			title.SetNormalTxtColor(FontColor.Red1);
			title.SetFont(FontSize.Size2, FontType.Bold);
		}
		// Sizes are set before AutoLayout; for width 560 in PopMenu the tips sit at x 40 with
		// width 480.
		tipCompose.rect = new Rect(borderX, 0f, curWidth - 2 * borderX, tipCompose.rect.height);
		title.rect = new Rect(0f, 0f, curWidth, title.rect.height);
		infor.rect = new Rect(borderX, 0f, curWidth - 2 * borderX, infor.GetTxtHeight() + 20);
		icon.rect.x = (curWidth - icon.rect.width) / 2f;
		createTips(tipStrArr);
		composeObj.AutoLayout();
		// Copied after AutoLayout so the background matches the tips' laid-out position.
		bgLabel.rect = tipCompose.rect;
	}

	private void createTips(UnityScript.Lang.Array arr)
	{
		tipCompose.clearUIObject();
		// The template is sized before copying so every copy inherits the layout.
		tip.SetWidth((int)tipCompose.rect.width);
		if (!RuntimeServices.EqualityOperator(arr, null) && arr.length > 0)
		{
			for (int i = 0; i < arr.length; i++)
			{
				JoinAllianceTipItem joinAllianceTipItem = (JoinAllianceTipItem)UnityEngine.Object.Instantiate(tip);
				joinAllianceTipItem.resetDisplay((string)arr[i]);
				// The last tip hides its separator line.
				if (i == arr.length - 1)
				{
					joinAllianceTipItem.line.SetVisible(false);
				}
				tipCompose.addUIObject(joinAllianceTipItem);
			}
		}
		tipCompose.AutoLayout();
	}

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		bgLabel.Draw();
		composeObj.Draw();
		GUI.EndGroup();
		return 0;
	}

	public virtual void Clear()
	{
		tipCompose.clearUIObject();
	}
}
