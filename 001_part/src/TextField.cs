using UnityEngine;


[System.Serializable]
public class TextField : InputText	
{
	public TextField():base(){}
	
	public override void ClearField()
	{
	     txt = string.Empty;
	}
	
	/// <summary>
	/// Reads and writes txt directly, with no further processing.
	/// </summary>
	public override string _txt
    {
    	get { return txt; }
        set
        {
            txt = value;
        }
    }
}
