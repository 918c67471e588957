/*
 * Shows a pop-up with two help buttons above a scrolling description, and each button asks the
 * server for a help link and opens it with Application.OpenURL. Init sets up the children and the
 * localized text, sizes the description, and registers a game-restart callback that clears the
 * static instance. OnPush lays out the scroll view each time the menu opens.
 */
using UnityEngine;
using UnityScript.Lang;  

[System.Serializable]
public class BugsAndIssues : PopMenu 
{
		public Button btnBug;
		public Button btnKnowledge;
		public Label divideLine1;
		public Label divideLine2;
		public ScrollView scrollView;
		public Label description;

		[System.NonSerialized]
		private static BugsAndIssues instance;
		
		public static BugsAndIssues getInstance()  {
				return instance; 
		}

		public override void  Init() 
	{
		base.Init();
		btnBug.Init();
		btnKnowledge.Init();
		divideLine1.Init();
		divideLine2.Init();
		scrollView.Init();
		description.Init();
		instance = this; 
		
		this.title.txt = Datas.getArString("BugsAndIssues.Title");
		this.btnBug.txt = Datas.getArString("BugsAndIssues.ButtonReportBugs");
		this.btnKnowledge.txt = Datas.getArString("BugsAndIssues.ButtonKnowledgeBase");
		
		var texts = Datas.getArString("BugsAndIssues.Description");
		description.maxChar = texts.Length;
		description.txt =  texts;		
		// Measures the wrapped height at the label's current width, so it must run after txt is
		// assigned; the scroll view then gets the full text height.
		var height=(int)description.mystyle.CalcHeight(new GUIContent(description.txt),description.rect.width);
		description.rect.height = height;
		
		btnBug.OnClick           = new System.Action(handleBtnBug);
		btnKnowledge.OnClick     = new System.Action(handleBtnKnowledge);
			
		divideLine1.setBackground("between line", TextureType.DECORATION);
		divideLine2.setBackground("between line", TextureType.DECORATION);
		
		scrollView.addUIObject(description);		
		
		GameMain.instance().resgisterRestartFunc( new CallableAction( () => {
			BugsAndIssues.instance = null;  
		} ) ); 

	}
	
	
	public override void  OnPush(object param) 
	{	
		base.OnPush(param);
		// Relayout happens on every push because the description was added to the scroll view in
		// Init, before any layout had run.
		scrollView.AutoLayout(); 
	}
	
	public override void OnPop() 
	{
		base.OnPop();
	}
	
	public override void  Update() 
	{
		scrollView.Update();
	}
	
	public override void DrawItem() 
	{
		btnBug.Draw();
		btnKnowledge.Draw();
		divideLine1.Draw();
		divideLine2.Draw();
		scrollView.Draw();
	}
		
	
	
	
	private void  handleBtnBug() 
	{
		// Differs from the knowledge-base handler only in the numeric code sent; both share one
		// success callback and pass null as the third argument.
		UnityNet.GetHelp( 2, new System.Action<HashObject>(GetHlepOk), null );
	}
	
	private void  handleBtnKnowledge() 
	{
		UnityNet.GetHelp( 1, new System.Action<HashObject>(GetHlepOk), null );
	}
	
	private void GetHlepOk( HashObject result )
	{
		 // Expects the reply to carry a "url" entry, which is converted to a string and handed to
		 // the system to open.
		 Application.OpenURL( System.Convert.ToString( result["url"].Value ) );
	}
}
