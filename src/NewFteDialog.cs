/*
 * Shows a guide dialog whose text appears character by character. Assigning Data places the dialog
 * vertically from a layout name, sets the avatar, stores the text and restarts the reveal. Each
 * Update then advances the reveal by elapsed time. A touch during the reveal completes it, and a
 * touch afterwards calls OnDoneDelegate. Init must run first, because it wires the buttons and
 * fills the layout height table.
 */
using System;

using KBN;
using CompilerGenerated = KBN._CompilerGenerated;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable()]
public class NewFteDialog : UIObject {
	[Serializable]
	public enum Layout {
		Top,
		TopCenter,
		Center,
		BottomCenter,
		Bottom
	};
	
	public Label      backgroundLabel;
	public Label      frameLabel;
	public Label      guiderAvatar;
	public Label      guiderTitleBG;
	public Label      guiderTitle;
	public Label      guiderContent;
	public Button     nextTextPageBtn;
	public Button     prevTextPageBtn;
	public Button     bgEventBtn;

	public Layout     layout = Layout.Top;
	public float      posScale = 0.1f;
	/// <summary>
	/// Fraction of SCREEN_HEIGHT used as the dialog's top edge for each layout, indexed in enum
	/// order from Top to Bottom.
	/// </summary>
	private float[]   layoutHeights;

	public Boo.Lang.ICallable OnDoneDelegate;

	/// <summary>
	/// Reveal speed in characters per second.
	/// </summary>
	private readonly int   showCountPerSecond = 20;
	private string         allContentText  = string.Empty;
	private bool           isTextAnimPlaying = false;
	private int            textPageIndex   = 0;
	private string         showContentText = string.Empty;
	/// <summary>
	/// Count of leading characters of allContentText currently shown; reaching its length ends the
	/// reveal.
	/// </summary>
	private int            currTextIndex   = 0;
	private float          textTiming      = 0.0f;
	

	public override void Init() {
		base.Init();
		RegisterGUIEvents();
		InitVariables();
		prevTextPageBtn.SetVisible(false);
	}
	
	private void InitVariables() {
		textPageIndex    = 0;
		allContentText = string.Empty;
		showContentText  = string.Empty;
		
		// Keeps an existing five-entry table, so values tuned in the editor survive a re-init.
		if (null == layoutHeights || layoutHeights.Length != 5) {
			layoutHeights = new float[5];
			layoutHeights[0] = 0.1f;
			layoutHeights[1] = 0.2f;
			layoutHeights[2] = 0.4f;
			layoutHeights[3] = 0.5f;
			layoutHeights[4] = 0.7f;
		}
	}

	private void RegisterGUIEvents() {
		nextTextPageBtn.OnClick = new CompilerGenerated.NoArgHandler(OnClickNextPageBtn);
		prevTextPageBtn.OnClick = new CompilerGenerated.NoArgHandler(OnClickPrevPageBtn);
		bgEventBtn.OnClick = new CompilerGenerated.NoArgHandler(OnClickBGEventBtn);
	}
	
	public override int Draw() {
		if (!visible) {
			return 0;
		}
		
		// Children are drawn inside a group at rect, so their rects are relative to the dialog,
		// and later children paint over earlier ones.
		GUI.BeginGroup(rect);
		
		backgroundLabel.Draw();
		frameLabel.Draw();
		guiderAvatar.Draw();
		guiderContent.Draw();
		nextTextPageBtn.Draw();
		prevTextPageBtn.Draw();
		bgEventBtn.Draw();
		
		GUI.EndGroup();
		
		return 0;
	}
	
	public override void Update() {
		if (!visible) {
			return ;
		}
		
		// In the editor, posScale overwrites the height for the selected layout and moves the
		// dialog every frame; posScale 0.3 with SCREEN_HEIGHT 960 puts rect.y at 288.
		if (UnityEngine.Application.isEditor) {
			switch (layout) {
				case Layout.Top:
					layoutHeights[0] = posScale;
					break;
				case Layout.TopCenter:
					layoutHeights[1] = posScale;
					break;
				case Layout.Center:
					layoutHeights[2] = posScale;
					break;
				case Layout.BottomCenter:
					layoutHeights[3] = posScale;
					break;
				case Layout.Bottom:
					layoutHeights[4] = posScale;
					break;
			}

			rect.y = posScale * MenuMgr.SCREEN_HEIGHT;
		}
		
		// Checked before the reveal step, so text completed by a touch is not advanced again this
		// frame. With empty content neither branch runs, so only bgEventBtn can finish such a
		// dialog.
		if (NewFteDisplayMgr.IsTouched() && !string.IsNullOrEmpty(allContentText) ) {
			if(currTextIndex < allContentText.Length){
				SkipTextAdvancedAnim();
			}else{
				OnClickBGEventBtn();
			}
		}
		
		if (isTextAnimPlaying && !string.IsNullOrEmpty(allContentText) && currTextIndex < allContentText.Length) {
			textTiming += Time.deltaTime;
			// Derived from total elapsed time rather than incremented, so frame-rate changes do
			// not alter speed; after 0.5 s, (int)(0.5 × 20) gives 10 characters.
			currTextIndex = (int)(textTiming *showCountPerSecond);
			
			if (currTextIndex >= allContentText.Length) {
				// Clamped so Substring never exceeds the text; an 8-character text at 0.5 s stops
				// at 8 and ends the reveal.
				currTextIndex = allContentText.Length;
				TextAdvancedAnimEnd();
			}
			
			showContentText = allContentText.Substring(0, currTextIndex);
			
			guiderContent.txt = showContentText;
		}
	}
	
	/// <summary>
	/// Null is ignored. Any other value must be a NewFteDisplayData, since the cast result is used
	/// without a check. The next button stays hidden until the new reveal ends.
	/// </summary>
	public virtual object Data {
		set{
			if (null == value)
				return ;
			nextTextPageBtn.SetVisible(false);
			
			guiderTitle.txt = string.Empty;
			guiderContent.txt = string.Empty;
			
			NewFteDisplayData dialogData = value as NewFteDisplayData;
			SetLayout(dialogData.dialogLayout);
			SetNpcAvatar(dialogData.dialogAvatar);
			SetDialogueContent(dialogData.dialogContent);
			StartTextAdvancedAnim();
		}
	}

	/// <summary>
	/// An unrecognised name leaves rect.y at its previous value.
	/// </summary>
	private void SetLayout(string layoutString) {
		switch (layoutString) {
			case "Top":
				rect.y = layoutHeights[0] * MenuMgr.SCREEN_HEIGHT;
				break;
			case "TopCenter":
				rect.y = layoutHeights[1] * MenuMgr.SCREEN_HEIGHT;
				break;
			case "Center":
				rect.y = layoutHeights[2] * MenuMgr.SCREEN_HEIGHT;
				break;
			case "BottomCenter":
				rect.y = layoutHeights[3] * MenuMgr.SCREEN_HEIGHT;
				break;
			case "Bottom":
				rect.y = layoutHeights[4] * MenuMgr.SCREEN_HEIGHT;
				break;
		}
	}

	private void SetNpcAvatar(string layoutString) {
		// Loads the same avatar texture for every dialog, whatever the argument.
		guiderAvatar.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_Morgause", TextureType.FTE);
	}

	private void SetDialogueContent(string content) {
		allContentText = content;
	}
	
	/// <summary>
	/// Clears the text before notifying, so the old content is not shown while the next entry is
	/// prepared.
	/// </summary>
	private void OnClickNextPageBtn(){
		guiderTitle.txt = string.Empty;
		guiderContent.txt = string.Empty;
		
		if (null != OnDoneDelegate) {
			OnDoneDelegate.Call(new object[0]);
		}
	}
	
	private void OnClickPrevPageBtn(){
	}

	private void OnClickBGEventBtn() {
		if (null != OnDoneDelegate) {
			OnDoneDelegate.Call(new object[0]);
		}
	}

	private void CalculateTextPage() {
	}

	/// <summary>
	/// Restarts timing from zero; Update does the actual reveal while isTextAnimPlaying is true.
	/// </summary>
	public virtual void StartTextAdvancedAnim() {
		currTextIndex = 0;
		textPageIndex = 0;
		textTiming = 0;
		isTextAnimPlaying = true;
	}
	
	public virtual void SkipTextAdvancedAnim() {
		currTextIndex = allContentText.Length;
		showContentText = allContentText.Substring(0, currTextIndex);
		guiderContent.txt = showContentText;
		TextAdvancedAnimEnd();
	}
	
	private void TextAdvancedAnimEnd() {
		isTextAnimPlaying = false;
		nextTextPageBtn.SetVisible(true);
	}
}
