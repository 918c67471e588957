using UnityEngine;

//密碼格式的文字輸入框
[System.Serializable]
public class PasswordField : TextField {
	
	private string star = "";//密碼的小星星
	
	//=======================================================
	//function for draw or process event
	//=  繪製 或 處理事件 的 函數
	//=======================================================
	
	override public int Draw(){
		FontMgr.SetStyleFont(mystyle, font, FontType.OUTLINE);
		
		// The keyboard text is copied and the stars are drawn only on Repaint. Other events go to
		// base.Draw so input handling still runs.
		if(Event.current.type == EventType.Repaint){//delegate for native keyboard
			if(InputText.keyboard != null && TouchScreenKeyboard.visible && InputText.activeTarget == this){
				txt = InputText.keyboard.text;
				// The stars are rebuilt after every copy so their number always matches
				// txt.Length.
				UpdateString();
				done = false;
				lastVisible = true;
			}
			GUI.Label(rect, star, mystyle);//draw text
		}else{
			base.Draw();//draw text
		}
		
		// The keyboard closed while this field was active and unfinished. lastVisible makes sure
		// it was seen open first, so this counts as a hide and not a field that never opened.
		if(TouchScreenKeyboard.visible == false && InputText.activeTarget == this && lastVisible == true && done == false){
			finishInput(InputText.DT_HIDE);//user hit "hide" key on keyboard
			return -1;
		}else{
			if(InputText.activeTarget == this && InputText.keyboard != null && InputText.keyboard.done == true && done == false){
				finishInput(InputText.DT_DONE);//user hit "done" key on keyboard
			}
			return -1;
		}
	}
	
	protected virtual void UpdateString()
	{
		// One star per character, so "abc" shows as "***".
		star = "";
		for( int i = 0; i < txt.Length; i ++ )
		{
			star += "*";
		}
	}
	
	protected override void inner_Click(bool _bool){
		mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box2",TextureType.DECORATION);//change background image
		// Any other field that still owns the shared keyboard is finished first, so two fields
		// never edit at once.
		if(InputText.activeTarget != this && InputText.activeTarget as InputText != null){
			(InputText.activeTarget as InputText).finishInput(InputText.DT_FOCUSOUT);//inform last user done
		}
		// A new keyboard opens only when none is open or another field owned it; otherwise the
		// open one is reused and just gets this field's text.
		if(InputText.keyboard == null || InputText.keyboard.active == false || InputText.activeTarget != this){//generate new keyboard if necessary
			txt = filterInput(txt);
			TouchScreenKeyboard.hideInput = hidInput;
			InputText.keyboard = TouchScreenKeyboard.Open(txt, type, true, isMultiLine, true);
			if (handleTextClicked != null)
			{
				handleTextClicked.Call(new object[0]);
			}
		}else{
			InputText.keyboard.text = filterInput(txt);//change keyboard's content
		}
		if(InputText.activeTarget != null){//inform last user done
			InputText.activeTarget.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box",TextureType.DECORATION);//change last user's background image
		}
		InputText.activeTarget = this;
		
	}
	
	protected internal override void finishInput(int type){
		lastVisible = false;//set hide flag
		done = true;//set finish flag, for we used this flag to check "whether finishInput work" instead of "whether keyboard still be alive"
		mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box",TextureType.DECORATION);//change background image
		if(InputText.activeTarget == this) InputText.activeTarget = null;//clean activeTarget
		txt = inputDone(txt);
	}
	
	//提供遊戲外部對文字輸入框 取得 文字 或是 設定 文字 的 方法
	
	public override string _txt
	{
		get
		{
			return txt;
		}
		set
		{
			// Setting the text from outside also refreshes the stars.
			txt = value;
			UpdateString();
		}
	}
}
