/*
 * Fills a static About page with localized text, a per-language game logo and a tiled logo, and
 * opens the privacy policy or service terms in the external browser when their buttons are
 * clicked. Init must run before drawing, since it wires the click handlers and loads the textures;
 * OnPush and DrawBackground do nothing here.
 */
using System;

[Serializable]
public class About : SubMenu
{
	public  Label gameTitle;

	public  Label version;

	public  Button btnPolicy;

	public  Button btnService;

	public  Label logo;

	public  Label copyRight;

    public  Button IGP1;

    public  Button IGP2;

    public  Label backLabel2;

	public  override  void  Init ( ComposedMenu parent  )
	{
		base.Init( parent );
		title.txt = Datas.getArString( "Settings.About" );
		// The version line is the localized label plus BuildSetting.CLIENT_VERSION, joined by one
		// space.
		version.txt = Datas.getArString( "Settings.Version" ) + " " + BuildSetting.CLIENT_VERSION;
		btnPolicy.txt = Datas.getArString( "Settings.PrivacyPolicy" );
		btnService.txt = Datas.getArString( "Settings.Service" );
		copyRight.txt = Datas.getArString( "Settings.Copyright" ) + " " + Datas.getArString( "Settings.CopyrightYear" );
		btnPolicy.OnClick = new CompilerGenerated.ObjectHandler( this.OpenPrivacyPolicy );

		btnService.OnClick = new CompilerGenerated.ObjectHandler( this.OpenServiceTerms );
		Datas data = Datas.instance();
		TextureMgr textureMgr = TextureMgr.instance();
		UnityEngine.Texture2D gameLogo = textureMgr.LoadTexture( "gamelogo_" + data.getGameLanguageAb(), TextureType.LOAD );
		// The logo texture name ends with the current language abbreviation; if that texture
		// cannot be loaded, the English logo is used instead, so a language without its own logo
		// still gets one.
		if (gameLogo == null)
		{
			gameLogo = textureMgr.LoadTexture( "gamelogo_en", TextureType.LOAD );
		}
		gameTitle.mystyle.normal.background = gameLogo;
		logo.useTile = true;
		logo.drawTileByGraphics = true;
		logo.tile = TextureMgr.instance().BackgroundSpt().GetTile( "about_privetor-logo" );
	}

	public  override  void  DrawItem (  )
	{
		title.Draw();
		btnBack.Draw();
		backLabel2.Draw();
		btnBack.Draw();
		gameTitle.Draw();
		version.Draw();
		btnPolicy.Draw();
		btnService.Draw();
		logo.Draw();
		copyRight.Draw();
	}

	public  override  void  OnPush ( object param  )
	{
		}

	public  override  void  DrawBackground (  )
	{
		}
    internal void OpenPrivacyPolicy(System.Object param)
    {
        // The URL comes from the server seed under staticUrl, and the cast expects that entry to
        // hold a string.
        string url = (string)GameMain.instance().getSeed()["staticUrl"]["privacyPolicy"].Value;
        UnityEngine.Application.OpenURL(url);
    }
    internal void OpenServiceTerms(System.Object param)
    {
        string url = (string)GameMain.instance().getSeed()["staticUrl"]["servicTerms"].Value;
        UnityEngine.Application.OpenURL(url);
    }
}
