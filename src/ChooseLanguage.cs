/*
 * Lets the player pick a game language from a scrolling list and, if the pick differs from the
 * current language, saves it and restarts the game when the menu is popped over. Init builds the
 * Lang entries once from the locale list, OnPush marks the current language, list items report
 * picks through handleItemAction, and SetLang commits the choice. At most one entry has selected
 * set, because every new pick clears the previous one first.
 */
using System;
using System.Collections.Generic;
using UnityScript.Lang;

[Serializable]
public class ChooseLanguage : SubMenu, IEventHandler
{
	private ChooseLanguage.Lang selectedLang;

	public  ScrollList langList;

	private  UnityScript.Lang.Array langData;

	public  Button btnSelect;

	public  LanguageItem langTemplate;

	/// <summary>
	/// Set only by SetLang when the language really changes; Init resets it, and OnPopOver reads it
	/// to decide whether to restart.
	/// </summary>
	private  bool m_bIsNeedRestart = false;

	[Serializable]
	public  class Lang : System.Object
	{
		public  System.Int32 type;

		public  System.String name;

		public  System.Boolean  selected;

		} 

	public System.Collections.Hashtable langHash = new Boo.Lang.Hash();

	public  override  void  Init ( ComposedMenu parent  )
	{
		base.Init(parent);
		langList.itemDelegate = this;
		langData = new UnityScript.Lang.Array();
		langList.Init(langTemplate);
		this.InitLangData();
		btnSelect.OnClick = new CompilerGenerated.ObjectHandler(this.SetLang);
		btnSelect.txt = Datas.getArString("Common.OK_Button");
		title.txt = Datas.getArString("Settings.Language");
		m_bIsNeedRestart = false;
		}

	public  override  void  DrawItem (  )
	{
		title.Draw();
		btnBack.Draw();
		langList.Draw();
		btnSelect.Draw();
		}

	public  override  void  DrawBackground (  )
	{
		}

	public  override  void  OnPush ( object param  )
	{
		if (selectedLang != null)
		{
			selectedLang.selected = false;
		}
		
		// If the current language is not in the list, getLang falls back to the first entry, so
		// langData must hold at least one language.
		selectedLang = this.getLang(Datas.instance().getGameLanguage());
		selectedLang.selected = true;
		langList.SetData(langData);
	}

	public  override  void  OnPopOver (  )
	{
		langList.Clear();
		// GameMain.instance() is tested as a condition so that the restart is skipped when no
		// GameMain exists.
		if (m_bIsNeedRestart && GameMain.instance())
        {
			GameMain.instance().restartGame();
		}
	}

	public  override  void  handleItemAction ( System.String  action  ,   System.Object  param  )
	{
		if (action == Constant.Action.PROVINCE_SELECT)
		{
			if (selectedLang != null)
			{
				selectedLang.selected = false;
			}

            // param is expected to be the Lang entry of the clicked row.
            selectedLang = (ChooseLanguage.Lang)param;
			selectedLang.selected = true;
		}
	}

	public  virtual  void  InitLangData (  )
	{
		UnityScript.Lang.Array langList = LocaleUtil.getInstance().getLangList();
		SysLang lang = null;
		ChooseLanguage.Lang langInfo = null;
		for (System.Collections.IEnumerator iterator = langList.GetEnumerator(); iterator.MoveNext(); ) 
		{
            lang = (SysLang)iterator.Current;
			langInfo = new ChooseLanguage.Lang();
			langInfo.type = lang.id;
			// The display name is looked up under the key "Language." followed by the entry's
			// strKey.
			langInfo.name = Datas.getArString("Language." + lang.strKey);
			langData.Push(langInfo);
		}
	}

	public  virtual  Lang getLang (  System.Int32  type  )
	{
		Lang lang;
		ChooseLanguage.Lang item;

		for (System.Collections.IEnumerator iterator = langData.GetEnumerator(); iterator.MoveNext(); ) 
		{
            item = (ChooseLanguage.Lang)iterator.Current;
			if (item.type == type)
			{
				return item;
			}
		}

		lang = (Lang)langData[0];
		return lang;
	}

	public  virtual  void  SetLang ( System.Object  param  )
	{
		int lang = selectedLang.type;
		if (Datas.instance().getGameLanguage() != lang)
		{
			DefaultBack(null);
			Datas.instance().setGameLanguage(lang);
			m_bIsNeedRestart = true;
        }
	}

	public override void Update()
	{
		langList.Update();
	}
}
