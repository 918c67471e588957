/*
 * One 580 by 90 row showing a required piece. It displays the piece's icon, name and description,
 * an owned/needed count and a state icon. Init lays out the child labels and keeps the row hidden.
 * SetData shows the row and fills it from a Piece, or hides the row when given null.
 */
using UnityEngine;

[System.Serializable]
public class PieceItemDetail : UIObject {
	
	public SimpleLabel lblOwn;
	public ItemPic lblIcon;
	public SimpleLabel lblDes;
	public SimpleLabel lblName;
	public Label line;
	public Label iconState;
	public Texture2D satisfied;
	public Texture2D unsatisfied; 
	private Piece data;
	
	
	/***Overriden functions***/
	public override void Init(){
		base.Init();
		line.Init();
		iconState.Init();
		
		lblOwn.Init();
		lblOwn.SetNormalTxtColor(FontColor.White_BM);
		lblIcon.Init();
		
		lblDes.Init();
		
		lblName.Init();
		
		//Rect
		rect = new Rect(0f, rect.y, 580f, 90f);
		lblName.rect.x = 110f;	lblName.rect.y = 13f;	lblName.rect.width = 300f;
		lblName.SetFont(FontSize.large, FontType.BOLD);	lblName.SetNormalTxtColor(FontColor.Orange_BM);
		
		
		
		lblDes.rect.x = 110f;	lblDes.rect.y = 40f; lblDes.rect.width = 400f;
		lblDes.SetNormalTxtColor(FontColor.Black_BM);
		
		lblIcon.rect.x = 30f;	lblIcon.rect.y = 13f;
		
		iconState.rect.x = 70f;	iconState.rect.y = 50f;
		
		lblOwn.rect.x = 300; lblOwn.rect.y = lblName.rect.y;
		
		line.rect.y = 86f;	line.rect.width = 560f; line.rect.height = 4f;
		
		visible = false;
	}
	
	public override int Draw(){
		GUI.BeginGroup(rect);
		line.Draw();
		lblName.Draw();
		lblDes.Draw();
		lblOwn.Draw();
		lblIcon.Draw();
		iconState.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	
	
	public virtual void SetData(System.Object param){
		if( param != null ){
			visible = true;
			data = param as Piece;
			lblIcon.SetId(data.id);
			lblOwn.txt = (Datas.getArString("Common.Owned") as string)+": "+data.own+"/"+data.need;
			if(data.own < data.need){
				// The owned count is red while it is below the number needed and white otherwise.
				// For example, owning 2 of 5 renders the 2 in red, followed by "/5".
				lblOwn.txt = (Datas.getArString("Common.Owned") as string)+": "+"<color=red>"+data.own+"</color>"+"/"+data.need;
			}else{
				lblOwn.txt = (Datas.getArString("Common.Owned") as string)+": "+"<color=white>"+data.own+"</color>"+"/"+data.need;
			}
			lblName.txt = data.name;
			lblDes.txt = Datas.getArString("itemDesc.i"+data.id);
			
			// The state icon switches to the satisfied texture once the owned count reaches the
			// number needed.
			if(data.own >= data.need){
				iconState.mystyle.normal.background = satisfied;
			}else{
				iconState.mystyle.normal.background = unsatisfied;
			}
			
		}else{
			visible = false;
		}
	}
	
	public override void Update(){}
	
}
