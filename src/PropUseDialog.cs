/*
 * Popup listing speed-up props as PropItem rows. Each push reloads the list from
 * Prop.getSpeedUpPropList, and the close button pops the menu.
 */
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class PropUseDialog : Menu {
	public Label l_title ;
	public Label l_time ;
	public ScrollList propScroll ;
	public Button	btn_close ;
	
	public PropItem ins_propItem ;
	
	public override void Awake () {
		base.Awake();
		// Init is called from Awake so the scroll list and close handler are ready before the
		// first push.
		Init() ;
	}
   	public override void Init() {
		propScroll.Init(ins_propItem) ;
		btn_close.OnClick = new System.Action<object>(this.buttonClick) ;
    }
	
    public override void DrawItem() {
	    propScroll.Draw();
		l_title.Draw() ;
		l_time.Draw() ;
		btn_close.Draw() ;
    }
    
	public override void Update () {
		propScroll.Update() ;
	}
	
	public override void OnPush(object param) {
		Array arr = Prop.getInstance().getSpeedUpPropList() ;
		propScroll.SetData(arr) ;
	}

	// 显示背景
	public override void DrawBackground () {
		// Stretches the whole background texture over the menu's rect.
		if (background)
			DrawTextureClipped (background, new Rect(0,0,background.width, background.height), new Rect(0,0,rect.width, rect.height), rotation);
	}
	
   	public virtual void buttonClick (object clickParam) {
   		MenuMgr.instance.PopMenu("") ;
   	}
   	
}
