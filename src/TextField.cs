/*
 * A text input that adds ClearField, which empties txt, and _txt, which reads and writes txt
 * directly.
 */
using UnityEngine;


[System.Serializable]
public class TextField : InputText	
{
	public TextField():base(){}
	
	public virtual void ClearField()
	{
	     txt = string.Empty;
	}
	
	public virtual string _txt
    {
    	get { return txt; }
        set
        {
            txt = value;
        }
    }
}
