/*
 * Full-screen loading overlay. It shows an animated spinner over a half-transparent black
 * background, with a loading text below. Init loads aniFramCnt textures named "load_1" onward,
 * centres the first frame on screen and places the text directly under it. Update then steps
 * through the frames on a timer.
 */
using UnityEngine;

[System.Serializable]
public class NetConnectMenu : Menu {
	public SimpleLabel bgLabel;
	public SimpleLabel aniLabel;
	public SimpleLabel loadTextLabel;
	
	public int aniFramCnt = 8;
	int aniIdx;
	
	float frameTimeCtrl;
	
	private UnityScript.Lang.Array imgs;
	
	// Use this for initialization
	public override void Init () {
		imgs = new UnityScript.Lang.Array(aniFramCnt);
		for( int i=0; i<aniFramCnt; i++ )
			imgs[i] = TextureMgr.instance().LoadTexture("load_"+(i+1), TextureType.LOADING);
		
		bgLabel.alpha = 0.5f;
		aniLabel.image = imgs[0] as Texture;
		aniLabel.rect = new Rect( (KBN.MenuMgr.SCREEN_WIDTH-aniLabel.image.width)/2, (KBN.MenuMgr.SCREEN_HEIGHT-aniLabel.image.height)/2, 
												aniLabel.image.width, aniLabel.image.height);
		
		
		loadTextLabel.txt = Datas.getArString("MainChrome.Loadingddd");
		loadTextLabel.rect = new Rect(0, aniLabel.rect.y+aniLabel.rect.height, KBN.MenuMgr.SCREEN_WIDTH, 30);
	}
	
	public override void OnPush(System.Object param){
	}
	
	
	//------------------------
	public override void Update () {
		// Advances one frame each time the countdown drops below zero, wrapping after the last
		// frame. Adding 0.1 rather than resetting keeps any leftover time, so the animation runs
		// at about ten frames per second.
		frameTimeCtrl -= Time.deltaTime;
		if(frameTimeCtrl < 0){
			aniIdx ++;
			if( aniIdx >= aniFramCnt )	aniIdx = 0;
			aniLabel.image = imgs[aniIdx] as Texture;
			
			frameTimeCtrl += 0.1f;
		}
	}
	
	public override void DrawItem(){
		var originalColor = GUI.color;
		// The background label is tinted black at its alpha, which Init sets to 0.5.
		GUI.color = new Color(0,0,0,bgLabel.alpha);
		bgLabel.Draw();
		GUI.color = originalColor;
		aniLabel.Draw();
		loadTextLabel.Draw();
	}
	
	public override void DrawBackground(){
	}
}
