using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The alliance wall: the members' posts (allianceWall.php, action "get": posts, [{id, author,
/// content, time}...] newest first) over a bar to write one ("post", content). The bar rises over
/// the keyboard while it is open. Admins may clear the wall ("clear", from: the first post to go).
/// </summary>
[Serializable]
public class AllianceWallCon : UIObject
{
	public ScrollList postList;
	public MaintainanceChatItem ins_postItem;
	public Label bar;
	public InputBox input;
	public Button btn_send;
	public Button btn_clear;

	private const float LIST_HEIGHT = 690;
	private int clearFrom;

	public override void Init()
	{
		rect = new Rect(0, 0, 640, 800);
		postList.rect = new Rect(0, 0, 640, LIST_HEIGHT);
		postList.Init(ins_postItem);
		input.Guid = Constant.InputBoxGuid.ALLIANCEWALL_INPUT;
		input.ActiveClick = new CompilerGenerated.NoArgHandler(OnInputActive);
		input.SetInputBoxMaxChars(Constant.ChatMaxLength);
		input.Init();
		btn_send.txt = Datas.getArString("Common.Send_button");
		btn_send.OnClick = new Action(Send);
		btn_clear.txt = Datas.getArString("Common.Empty");
		btn_clear.OnClick = new Action(ClearWall);
		btn_clear.SetVisible(false);
		resetBottomOriginalPos();
	}

	// The bar sits lift above its place at the bottom; the posts end at it.
	private void Layout(float lift)
	{
		float y = LIST_HEIGHT - lift;
		postList.rect.height = y;
		bar.rect = new Rect(0, y, 640, 100);
		input.rect = new Rect(20, y + 20, 450, 60);
		btn_send.rect = new Rect(480, y + 20, 140, 60);
		btn_clear.rect = new Rect(480, 10, 140, 50);
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		postList.Draw();
		bar.Draw();
		input.Draw();
		btn_send.Draw();
		btn_clear.Draw();
		GUI.EndGroup();
		return -1;
	}

	public override void Update()
	{
		postList.Update();
	}

	public void SetAndroidChat(AndroidChat chat)
	{
		chat.sendChat = new CompilerGenerated.StringHandler(Post);
	}

	// Admins get the button that clears the wall from post index from on (0: all of it).
	public void setWallItemAdmin(int from, bool admin)
	{
		clearFrom = from;
		btn_clear.SetVisible(admin);
	}

	public void getWallContext()
	{
		Request("get", null);
	}

	private void Request(string action, string content)
	{
		WWWForm form = new WWWForm();
		form.AddField("action", action);
		if (content != null)
			form.AddField("content", content);
		form.AddField("from", clearFrom);
		UnityNet.DoRequest("allianceWall.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			Array posts = _Global.GetObjectValues(result["posts"]);
			postList.SetData(posts);
			postList.ResetPos();
		}), null);
	}

	private void Send()
	{
		string text = input.GetText();
		input.SetText(string.Empty);
		Post(text);
	}

	private void Post(string text)
	{
		if (text != null && text.Trim().Length > 0)
			Request("post", text.Trim());
	}

	private void ClearWall()
	{
		Request("clear", null);
	}

	private void OnInputActive()
	{
		InputBox.OnOutInputBox = new CompilerGenerated.NoArgHandler(InputBoxKeyboard_OnOut);
	}

	// The keyboard opened keyboardHeight high.
	public void setMoveSpeed(float keyboardHeight)
	{
		Layout(keyboardHeight);
	}

	public void resetBottomOriginalPos()
	{
		Layout(0);
	}

	public void InputBoxKeyboard_OnOut()
	{
		resetBottomOriginalPos();
		input.Done();
	}

	public void Hide()
	{
		resetBottomOriginalPos();
		input.Done();
	}

	public void Return()
	{
		input.Done();
	}

	public void Clear()
	{
		postList.Clear();
		resetBottomOriginalPos();
	}
}
