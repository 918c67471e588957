/*
 * A UI element adding nothing beyond the base constructor.
 */
using UnityEngine;

[System.Serializable]
public class SimpleBottomPaper : UIElement {
	
	public SimpleBottomPaper() : base (){}
}
