/*
 * Help page with localized help text and four buttons. FAQ, contact and forum each ask the server
 * for a URL through UnityNet.GetHelp and open it in the external browser via GetHlepOk, while
 * refresh restarts the whole game. Init hides the back button, and Draw is overridden to draw only
 * the title and the items.
 */
using System;

[Serializable]
public class HelpMenu : SubMenu
{
	public  SimpleLabel helpContent;

	public  Button btnFaq;

	public  Button btnRefresh;

	public  Button btnContact;

	public  Button btnForum;

	public  override  void  Init ( ComposedMenu parent  )
	{
		base.Init(parent);
		title.txt = Datas.getArString("Settings.Help");
		btnFaq.txt = Datas.getArString("Settings.FAQs");
		btnRefresh.txt = Datas.getArString("Common.Refresh");
		btnContact.txt = Datas.getArString("Settings.ContactUs");
		btnForum.txt = Datas.getArString("Settings.VisitForum");
		helpContent.txt = Datas.getArString("Settings.HelpContent");
		btnFaq.OnClick = new CompilerGenerated.ObjectHandler(this.OnFAQ);
		btnRefresh.OnClick = new CompilerGenerated.ObjectHandler(this.OnRefresh);
		btnContact.OnClick = new CompilerGenerated.ObjectHandler(this.OnContact);
		btnForum.OnClick = new CompilerGenerated.ObjectHandler(this.OnForum);
		btnBack.SetVisible(false);
		}

	public  override  void  DrawItem (  )
	{
		btnBack.Draw();
		helpContent.Draw();
		btnFaq.Draw();
		btnRefresh.Draw();
		btnContact.Draw();
		btnForum.Draw();
		}

	public  override  System.Int32  Draw (  )
	{
		// Returns -1 when hidden. When disabled, non-repaint events draw nothing and return 0, and
		// every frame that is drawn returns -1.
		if (!visible)
		{
			int intReturn;

			intReturn= -1;
			return intReturn;
			}
		
		if (disabled && UnityEngine.Event. current .  type != UnityEngine.EventType.Repaint)
		{
		}
		else
		{
			DrawTitle();
			this.DrawItem();
			{
				return -1;
			}
			}

		return 0;
		}

	public  override  void  DrawTitle (  )
	{
		title.Draw();
		}

	private  void  OnFAQ ( System.Object  param  )
	{
		// Ids 1, 2 and 3 go to FAQ, contact and forum respectively, and all three share the
		// GetHlepOk callback.
		UnityNet.GetHelp(1, new CompilerGenerated.HashObjectHandler(this.GetHlepOk), null);
	}

	private  void  OnRefresh ( System.Object  param  )
	{
		GameMain.instance().restartGame();
	}

	private  void  OnForum ( System.Object  param  )
	{
		UnityNet.GetHelp(3, new CompilerGenerated.HashObjectHandler(this.GetHlepOk), null);
	}

	private  void  OnContact ( System.Object  param  )
	{
		UnityNet.GetHelp(2, new CompilerGenerated.HashObjectHandler(this.GetHlepOk), null);
	}

	private  void  GetHlepOk ( HashObject  result  )
	{
		// The reply must carry a url string, which is handed straight to the external browser.
		UnityEngine.Application.OpenURL( ( string )result["url"].Value );
	}
}
