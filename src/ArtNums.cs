/*
 * Shows an integer as a row of digit images. SetNums splits the number into decimal digits, clones
 * numClone once per digit with a "g" plus digit icon background, and ResetAllPosition lays the
 * digits out. Draw and Update pass through to the children inside this object's rect.
 * clearUIObject destroys the previous digits before each new number is built.
 */
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ArtNums : UIObject
{
	protected List<UIObject> uiList;
	
	public Label numClone;
	
	
	public ArtNums()
	{
		uiList = new List<UIObject>();
	}
	
	public override void Init()
	{
		uiList.Clear();
	}
	
	public virtual void SetNums(int _num)
	{
		clearUIObject();
		// Counts digits. For 305, num starts at 30 and the loop runs twice; the final increment
		// makes maxwei 3. An input of 0 still yields one digit.
		int num = _num / 10;
		int maxwei = 0;
		while (num != 0)
		{
			maxwei++;
			num /= 10;
		}
		maxwei++;
		num = _num;
		for (int wei = 1; wei <= maxwei; wei++)
		{
			Label newItemLabel = (Label)Instantiate(numClone);
			// Takes digit wei counting from the right. For 305, wei 1 gives 5, wei 2 gives 5/10
			// truncated to 0, and wei 3 gives 3, so uiList holds the least significant digit
			// first.
			int tmpNum = (int)(num % Mathf.Pow(10, wei) / Mathf.Pow(10, wei - 1));
			newItemLabel.setBackground(Boo.Lang.Runtime.RuntimeServices.op_Addition("g", (object)tmpNum), TextureType.ICON);
			uiList.Add(newItemLabel);
		}
		ResetAllPosition();
	}
	
	public virtual void ResetAllPosition()
	{
		float tmpPosX = 0;
		Label tmpItem = null;
		float tmpWidth = 0;
		// Walks the list backwards so the most significant digit sits at x 0 and the digits read
		// left to right. Each label takes its background texture's size, and the summed width
		// becomes this object's width.
		for (int i = uiList.Count-1; i >= 0; i--)
		{
			tmpItem = uiList[i] as Label;
			tmpItem.rect.x = tmpPosX;
			tmpItem.rect.width = tmpItem.mystyle.normal.background.width;
			tmpItem.rect.height = tmpItem.mystyle.normal.background.height;
			tmpPosX += tmpItem.rect.width;
			tmpWidth += tmpItem.rect.width;
		}
		rect.width = tmpWidth;
	}
	
	public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}
		GUI.BeginGroup(rect);
		for (int i = 0; i < uiList.Count; i++)
		{
			uiList[i].Draw();
		}
		GUI.EndGroup();
		return 0;
	}
	
	public override void Update()
	{
		UIObject item;
		System.Collections.IEnumerator iterator0 = UnityRuntimeServices.GetEnumerator(uiList);
		while (iterator0.MoveNext())
		{
			item = (UIObject)iterator0.Current;
			item.Update();
			UnityRuntimeServices.Update(iterator0, item);
		}
	}
	
	public virtual void addUIObject(UIObject item)
	{
		uiList.Add(item);
	}
	
	public virtual void clearUIObject()
	{
		UIObject item;
		System.Collections.IEnumerator iterator0 = UnityRuntimeServices.GetEnumerator(uiList);
		while (iterator0.MoveNext())
		{
			item = (UIObject)iterator0.Current;
			// Null entries are skipped. Every other child gets OnClear before it is destroyed, and
			// the list is emptied afterwards.
			if (null == item)
			{
				continue;
			}
			item.OnClear();
			UnityRuntimeServices.Update(iterator0, item);
			UIObject.TryDestroy(item);
			UnityRuntimeServices.Update(iterator0, item);
		}
		uiList.Clear();
	}
}
