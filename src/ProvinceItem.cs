/// <summary>
/// Draws one row of the province picker as a background, title and radio toggle inside a GUI group,
/// styled by the bound province's selected flag. SetRowData binds a TeleportProvince.Province and
/// wires the toggle. When the toggle turns on, the row reports PROVINCE_SELECT with that province
/// to its handler, which changes the selected flags that the next Draw reads.
/// </summary>
[System.Serializable]
public class ProvinceItem : ListItem
{
    
    public ToggleButton radioBtn;
    
    public TeleportProvince.Province m_data;
    
    public Label backLabel;
    
    public Label selectedBack;
    
    public override int  Draw()
    {
        UnityEngine.GUI.BeginGroup(this.rect);
        if (!(this.m_data.selected))
        {
            this.title.SetNormalTxtColor(FontColor.FrameBrown);
            this.backLabel.setBackground("square_black_4", TextureType.DECORATION);
        }
        else
        {
            this.title.SetNormalTxtColor(FontColor.Brown_1);
            this.backLabel.setBackground("square_black2", TextureType.DECORATION);
            this.selectedBack.Draw();
        }
        this.backLabel.Draw();
        this.title.Draw();
        if ((this.m_data != null))
        {
            // The toggle copies the data each frame, so when another row becomes selected this
            // radio button turns off on the next draw.
            this.radioBtn.selected = this.m_data.selected;
        }
        this.radioBtn.Draw();
        UnityEngine.GUI.EndGroup();
        return 0;
    }
    
    public override void  SetRowData(object data)
    {
        this.m_data = (data as TeleportProvince.Province);
        this.title.txt = this.m_data.name;
        this.radioBtn.valueChangedFunc = new CompilerGenerated.BoolHandler(this.valueChangedFunc);
    }
    
    protected  virtual void  valueChangedFunc(bool b)
    {
        // Only a change to on is reported; turning the toggle off sends nothing.
        if ((b && (this.handlerDelegate != null)))
        {
            this.handlerDelegate.handleItemAction(Constant.Action.PROVINCE_SELECT, this.m_data);
        }
    }
}
