/*
 * Draws the current GUI tooltip, if any, and then clears it so that later draws do not repeat it.
 */
using UnityEngine;

[System.Serializable]
public class Tip : Label
{
	public Tip():base(){}
	
	public override int Draw()
    {
        if (GUI.tooltip == null || GUI.tooltip == string.Empty)
        {
        }
        else
        {
            GUI.Label(rect, GUI.tooltip, mystyle);
            GUI.tooltip = string.Empty;
        }
        return(-1);
    }
}
