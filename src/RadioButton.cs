/*
 * Acts as one choice in a group: it shows as on only when its controller's chosen button is
 * itself, and it reports a turn-on to the controller.
 */
using UnityEngine;

//單選鈕，用在選項數少的選擇
[System.Serializable]
public class RadioButton : CheckBox {
	
	private RadioButtonController controller;
	
	//=======================================================
	//function for draw or process event
	//=  繪製 或 處理事件 的 函數
	//=======================================================
	
	override public int Draw(){
		if(!visible) return 0;
		
		if(category != string.Empty && content != string.Empty) txt = Datas.getArString(category+"."+content);
		
		// SetController must run before Draw, because controller is read without a check.
		bool result = GUI.Toggle(rect, controller.choosedBtn == this, txt, mystyle);
		
		if(result != IsSelect){
			if(result) controller.ChooseButton(this);
			IsSelect = result;
		}
		return -1;
	}
		
	virtual public void SetController(RadioButtonController ctrl){
		controller = ctrl;
	}
}
