/*
 * A row with a slider and a number box for choosing how many troops or how much of a resource to
 * send. SetRowData accepts a Barracks.TroopInfo or a ResourceVO and sets the icon, name, owned
 * maximum, slider range, current value and action name. Slider moves, typed input, input done and
 * the max button all go through valueChangedFunc, which writes selectNum back into the data
 * object, refreshes the text and notifies handlerDelegate.
 */
using UnityEngine;

[System.Serializable]
public class MarchResourceItem2 : ListItem
{
	public Label l_Line;
	public Label l_img;
    public Label l_name;
    public InputText input_number;
    public Slider slider;
    public Label l_min;
    public Label l_max;
    public SimpleLabel slider_bg;
    public Button btn_max;
    /// <summary>
    /// SetRowData sets this to the troop or resource action, and it is sent with every change.
    /// </summary>
    protected string              ITEM_ACTION = "";
    protected object              data;
    /// <summary>
    /// Kept so updateName can rewrite the name label on every change.
    /// </summary>
    protected string              tname = "";

    public override int Draw(){
		GUI.BeginGroup(rect);
		l_img.Draw();
        l_name.Draw();
        input_number.Draw();
        slider.Draw();
        l_min.Draw();
        l_max.Draw();
        btn_max.Draw();
		l_Line.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void Init () 
    { 
        input_number.type = UnityEngine.TouchScreenKeyboardType.NumbersAndPunctuation;
        input_number.filterInputFunc = handlerFilterInputFunc;
        input_number.inputDoneFunc = handlerInputDoneFunc;
        input_number.Init();
        btn_max.OnClick = new System.Action<object>(handlerMaxbtnFunc);
        // A range of 100 serves until SetRowData sets the range to the owned amount.
        slider.Init(100);
		
		l_Line.setBackground("between line_list_small", TextureType.DECORATION);
	}
	
    public override void SetRowData( object obj ){
        l_min.txt = "0";
        data = obj;
        slider.valueChangedFunc = valueChangedFunc;
        if (obj as Barracks.TroopInfo != null)
        {
            l_img.useTile = true;
            l_img.tile = TextureMgr.instance().UnitSpt().GetTile((data as Barracks.TroopInfo).troopTexturePath);
            tname = (data as Barracks.TroopInfo).troopName;
            updateName((data as Barracks.TroopInfo).selectNum);
            l_max.txt = "" + (data as Barracks.TroopInfo).owned;
            slider.Init((data as Barracks.TroopInfo).owned);
            ITEM_ACTION = Constant.Action.MARCH_TROOP_SELECT;
        }
        else if (obj as ResourceVO != null)
        {
            l_img.useTile = true;
            l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_rec" + (data as ResourceVO).id);
            tname = (data as ResourceVO).name;
            updateName((data as ResourceVO).selectNum);
            l_max.txt = "" + (data as ResourceVO).owned;
            slider.Init((data as ResourceVO).owned);
            ITEM_ACTION = Constant.Action.MARCH_RESOURCE_SELECT;
        }
        // The current value is set after the range, from the stored selectNum, so a rebuilt row
        // shows the earlier choice.
        if (obj as ResourceVO != null)
            slider.SetCurValue((data as ResourceVO).selectNum);
        else
            slider.SetCurValue((data as Barracks.TroopInfo).selectNum);
    }

    /// <summary>
    /// Writes v into the data object's selectNum and refreshes the labels. handlerDelegate is
    /// notified even when data is null.
    /// </summary>
    protected virtual void valueChangedFunc(long v)
    {
        if (data != null)
        {
            if (data is Barracks.TroopInfo)
                (data as Barracks.TroopInfo).selectNum = v;
            else if (data is ResourceVO)
                (data as ResourceVO).selectNum = v;
            updateName(v);
        }
        if(handlerDelegate != null)
		    handlerDelegate.handleItemAction(ITEM_ACTION, data);
    }
    /// <summary>
    /// Also rewrites the number box, so the box and the slider show the same value.
    /// </summary>
    protected virtual void updateName(long v)
    {
        l_name.txt = tname;
        input_number.txt = "" + v;
    }
	
	/// <summary>
	/// Same visibility rule as the general row: the icon is drawn by graphics only when the row
	/// lies fully inside the list.
	/// </summary>
	public override void SetScrollPos (int pos, int listHeight) {
		if (l_img) { 
			if (rect.y - pos < 0 || !(rect.y + rect.height - pos <= listHeight) )  { 
				l_img.drawTileByGraphics = false;
			} 
			else { 
				l_img.drawTileByGraphics = true;
			} 
		}
	} 

    /// <summary>
    /// Keeps digits through FilterStringToNumberStr and clamps to 0..owned. Typing "1500" with 1200
    /// owned gives 1200; the slider and selectNum follow, and the box shows "1200". A result of 0
    /// shows as an empty box.
    /// </summary>
    public virtual string handlerFilterInputFunc(string oldStr, string newStr)
    {
        long max = 0L;
        if (data is Barracks.TroopInfo)
            max = _Global.INT64((data as Barracks.TroopInfo).owned);
        else if (data is ResourceVO)
            max = _Global.INT64((data as ResourceVO).owned);
        string tempStr = _Global.FilterStringToNumberStr(newStr);
        long tempValue = 0L;
        if (tempStr == "")
            tempValue = 0;
        else
            tempValue = _Global.INT64(tempStr);
        tempValue = tempValue >= 0 ? tempValue : 0;
        tempValue = tempValue < max ? tempValue : max;
        slider.SetCurValue(tempValue);
        valueChangedFunc(tempValue);
        return tempValue == 0 ? "" : "" + tempValue;
					
    }

    /// <summary>
    /// Input with no digits becomes 0 and returns "0". Any other input is parsed and returned as
    /// typed, with no clamp here.
    /// </summary>
    public virtual string handlerInputDoneFunc(string input)
    {
        string tempInput = "";
        if (_Global.FilterStringToNumberStr(input) == "")
        {
            slider.SetCurValue(0);
            valueChangedFunc(0);
            tempInput = "0";
        }
        else
        {
            slider.SetCurValue(_Global.INT64(input));
            valueChangedFunc(_Global.INT64(input));
            tempInput = input;
        }
        return tempInput;
    }

    /// <summary>
    /// Selects the whole owned amount, through the same path as a slider move.
    /// </summary>
    public virtual void handlerMaxbtnFunc(object Param)
    {
        long max = 0L;
        if (data is Barracks.TroopInfo)
            max = _Global.INT64((data as Barracks.TroopInfo).owned);
        else if (data is ResourceVO)
            max = _Global.INT64((data as ResourceVO).owned);
        slider.SetCurValue(max);
        valueChangedFunc(max);
    }
}
