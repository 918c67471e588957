/*
 * Menu whose Draw renders nothing and always returns zero.
 */
using UnityEngine;

[System.Serializable]
public class BuildBase : Menu
{		
	public override int Draw()
	{
		return 0;
	}
}
