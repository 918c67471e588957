/*
 * Runs the two-step popup for founding a city: first choose a plain, then name the city. Both
 * steps are submenus on the composed menu's stack. OnPush picks the starting step from its
 * hashtable parameter. SetCityName moves from the plain list to the naming step and passes along
 * the stored city sequence. The menu also draws a half-transparent black mask, a tiled paper
 * background and its own frame and close button, and it publishes itself through a static
 * instance.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class CreatNewCity : ComposedMenu {
	public Label frameLabel;
	public Label line;
	
	private Rect backRect;
	public Label mask;
	
	public ChoosePlain choosePlain;
	public SetCityName cityName;
	private int city;
	
	[System.NonSerialized]
	private static CreatNewCity instance;
	
	public override void Init () {
		base.Init();
		// The close button is widened by 8 and made 11 taller than 100. Its texture overflows left
		// and bottom by the amount its size exceeds 100, with the extra pixels trimmed back on the
		// top and right.
		var distanceToMidBtn = 8;
		var deltaY = 11;
		
		btnClose.rect = new Rect(rect.width-100-distanceToMidBtn, 0f, 100f+distanceToMidBtn, 100f+deltaY);
		btnClose.mystyle.overflow.left =  ((Texture)btnClose.mystyle.normal.background).width - 100;
		btnClose.mystyle.overflow.bottom = ((Texture)btnClose.mystyle.normal.background).height - 100;
		btnClose.mystyle.overflow.top = -deltaY; 
		btnClose.mystyle.overflow.right = -distanceToMidBtn;
		
		frameLabel.rect.x = 0f; frameLabel.rect.y = 0f; frameLabel.rect.width = rect.width+2; frameLabel.rect.height = rect.height+5; 
		if(frameLabel.mystyle.normal.background == null)	frameLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("popup1_transparent", TextureType.DECORATION);
		btnClose.OnClick = new System.Action<object>(CloseMenu);
				
		if(mask.mystyle.normal.background == null)	
			mask.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black", TextureType.BACKGROUND);
		var bgTexture = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(bgTexture, "ui_paper_bottom");
		// The number of tiles is the height minus 15, divided by the tile height, plus one, then
		// truncated. For example, a height of 800 with a tile height of 100 gives (int)8.85, which
		// is 8.
		repeatTimes = (int)((rect.height-15)/bgMiddleBodyPic.rect.height+1);
		backRect = new Rect(5,5,rect.width, rect.height-15);
		

		choosePlain.Init(this);
		cityName.Init(this);
		
		// The static instance is set only after both submenus are initialised. Until Init has run
		// at least once, Instance() returns null.
		instance = this;
	}
	
	public static CreatNewCity Instance(){return instance;}

	/// <summary>
	/// Returns the top submenu only when the stack holds more than one entry. When only the root
	/// step is showing, it returns null.
	/// </summary>
	public virtual SubMenu GetTopSubMenu(){
		if( subMenuStack != null && subMenuStack.length > 1)
			return subMenuStack[subMenuStack.length-1] as SubMenu;
		else
			return null;
	}
	
	public override void OnPush (object param) {
		base.OnPush (param);
		curState = State.Normal;		
		subMenuStack.Clear();

		//----- data -----
		if((param as Hashtable)["plainId"] != null){
			cityName.btnBack.SetVisible(false);
			cityName.SetVisible(true); 
			subMenuStack.Push(cityName);
			cityName.OnPush(new Boo.Lang.Hash{{"city", ((param as Hashtable)["buildCity"] as City).citySequence}, {"plainId", (param as Hashtable)["plainId"]}});
		}else{
			cityName.btnBack.SetVisible(true);
			subMenuStack.Push(choosePlain);
			choosePlain.OnPush((param as Hashtable)["buildCity"]);
			city = ((param as Hashtable)["buildCity"] as City).citySequence;
		}
	}
	
	public override void OnPopOver(){
		choosePlain.Clear();
		base.OnPopOver();
	}
	
	/// <summary>
	/// Draws nothing when the menu is invisible. When it is disabled, it draws only repaint events.
	/// The frame and close button are drawn under the menu's scale matrix and tint, and the
	/// previous GUI color and matrix are restored afterwards.
	/// </summary>
	public override int Draw () {	
		if(!visible) return -1;
		if(disabled && Event.current.type != EventType.Repaint) return 0;
		DrawMask();
		base.Draw();
		Color orgColor = GUI.color;
		Matrix4x4 orgMatrix = GUI.matrix;
		Matrix4x4 scale = Matrix4x4.Scale( new Vector3(m_scale, m_scale, 1f) );
		GUI.matrix = scale * orgMatrix;
		GUI.color = m_color;
		
		GUI.BeginGroup(rect);
			frameLabel.Draw();
			btnClose.Draw();
		GUI.EndGroup();
		
		GUI.color = orgColor;
		GUI.matrix = orgMatrix;
		return 0;
	}
	
	public override void DrawBackground(){
		// The background is drawn only on Repaint events and is clipped to backRect.
		if(Event.current.type != EventType.Repaint) return ;
		GUI.BeginGroup(backRect);
			DrawMiddleBg( (int)(rect.width-8), 0 );
		GUI.EndGroup();
	}
	
	public virtual void DrawMask(){
		var originalColor = GUI.color;
		GUI.color = new Color(0, 0, 0, 0.5f);
		mask.Draw();
		GUI.color = originalColor;
	}
	
	public virtual void CloseMenu(System.Object param){
		MenuMgr.instance.PopMenu("");
	}
	
	public virtual void SetCityName(int plainId){
		var temp = new Boo.Lang.Hash();
		temp.Add("city", city);
		temp.Add("plainId", plainId);
		PushSubMenu(cityName, temp);
	}
	
}
