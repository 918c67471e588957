/*
 * Shows a recipe that must be studied before it can be crafted: the reward's name, picture and
 * description, plus a RequireContent listing the study requirements. Init creates that
 * RequireContent as a copy of clone_requirecon, and Clear destroys the copy. updateData fills the
 * page and enables the study button only when every requirement is met; OnStudy then sends the
 * recipe id to WorkShop.reqRecipeStudy. On a reply with a recipeId, the recipe is marked studied
 * and the page leaves by sending 1 through f_click_callBack.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class StudyContent : UIObject {
	public Button btn_back;
	public Label l_title;
	public ItemPic itemPic;
	
	public Label l_lock1;
	public Label l_lock2;
	public Label l_name;
	public Label l_description;
	public Label l_requirement;
	public Button btn_study;
	public Label l_bg;
	public Label l_line1;
	
	public RequireContent clone_requirecon;
	protected RequireContent requirecon;
	
	public ICallable f_click_callBack;

	protected UnityScript.Lang.Array requirements;
	protected bool req_ok;

	private HashObject m_data;

	private class HashObjectCallback : ICallable
	{
		private System.Action<HashObject> m_handler;

		public HashObjectCallback(System.Action<HashObject> handler)
		{
			m_handler = handler;
		}

		public object Call(object[] args)
		{
			m_handler( args != null && args.Length > 0 ? args[0] as HashObject : null );
			return null;
		}
	}

	public override void Init()
	{
		// Draw, updateData and Clear all use this instantiated copy, placed at y 448 in the page's
		// group; the template itself is never drawn.
		requirecon = (RequireContent)UnityEngine.GameObject.Instantiate( clone_requirecon );
		requirecon.rect.y = 448;
		btn_back.OnClick = new System.Action( OnBack );
		btn_study.OnClick = new System.Action( OnStudy );
		
		btn_study.txt = Datas.getArString("Common.Study");
		
		requirecon.Init();
		l_requirement.txt = Datas.getArString("Workshop.StudyRequirement");
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		
		l_bg.Draw();
		l_line1.Draw();
		
		btn_back.Draw();
		btn_study.Draw();
		
		l_title.Draw();
		l_name.Draw();
		itemPic.Draw();
		l_lock1.Draw();
		l_lock2.Draw();
		l_description.Draw();
		l_requirement.Draw();
		
		requirecon.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	
	private void OnBack()
	{
		if( f_click_callBack != null )
		{
			// WorkShopMenu.showCraftList maps 1 to popping this study page.
			f_click_callBack.Call( new object[]{ 1 } );
		}
	}
	
	private void OnStudy()
	{
		WorkShop.instance().reqRecipeStudy( _Global.GetString( m_data["recipeId"] ), new HashObjectCallback( OnStudySuccess ) );
	}


	public virtual void OnStudySuccess(HashObject param)
	{
		StudyContent self = this;
		// A reply without a recipeId leaves the page open and the study status unchanged.
		if( param != null && param["recipeId"] != null )
		{
			WorkShop.instance().setRecipeStudyStatus(_Global.GetString(param["recipeId"]), "1" );

			self.OnBack();
		
		}
	}
	private void playEndSound()
	{
		Invoke("playSound", 1.5f);
	}
	
	private void playSound()
	{
		SoundMgr.instance().PlayEffect("end_construction", false);
	}

	public virtual void updateData(HashObject data)
	{
		m_data = data;

		int item_id = _Global.INT32( m_data["reward"]["id"] );
		l_title.txt = Datas.getArString("itemName.i" + item_id );
		l_name.txt = Datas.getArString("itemName.i" + item_id );
		l_description.txt = Datas.getArString("itemDesc.i" + item_id );
		itemPic.SetId(item_id);
		
		{
			requirements = WorkShop.instance().getStudyRequirements( _Global.GetString( m_data["recipeId"] ) );
			requirecon.showRequire( requirements );
		}
		// A requirement counts as met when its ok is the bool true or the string "true"; any other
		// value, including null, disables studying. An empty list leaves the button enabled.
		bool reqOK = true;
		Requirement r = null;
		for (int i = 0; i < requirements.length; i++) 
		{
			r = requirements[i] as Requirement;
			if( !object.Equals( r.ok, true ) && !object.Equals( r.ok, "true" ) )
			{
				reqOK = false;
				break;
			}
		}
		if( reqOK )
		{
			btn_study.changeToBlue();
			btn_study.SetDisabled( false );
		}
		else
		{
			btn_study.changeToGrey();
			btn_study.SetDisabled( true );
		}
	}

	public virtual void Clear()
	{
		// Destroys the copy made in Init.
		requirecon.Clear();
		TryDestroy(requirecon);
	}

}
