/// <summary>
/// Pop-up for using the province teleport item. Init builds one Province for each entry of the
/// province name table and binds them to a scroll list of ProvinceItem rows. A row selection
/// arrives as PROVINCE_SELECT in handleItemAction, which moves the selected flag so only one
/// province stays marked. Submit confirms the chosen province's name before StartTeleport sends its
/// id with item 911. OnPush shows the current city's province and selects the first province when
/// none is chosen yet.
/// </summary>
[System.Serializable]
public class TeleportProvince : PopMenu, IEventHandler
{
    
    [System.Serializable]
    public class Province
    {
        
        /// <summary>
        /// Numeric part of the province key; for example, "p5" gives 5.
        /// </summary>
        public System.Int32 id = 0;
        
        public string name;
        
        /// <summary>
        /// ProvinceItem reads this to style its row and set its radio button.
        /// </summary>
        public bool selected = false;
    }
    
    /// <summary>
    /// Built once in Init and rebound on every push, so selection flags carry over between
    /// openings.
    /// </summary>
    private UnityScript.Lang.Array provinceData;
    
    public ScrollList provinceList;
    
    public ProvinceItem provinceTemplate;
    
    public Button btnSubmit;
    
    public Button btnCancel;
    
    public Label icon;
    
    public SimpleLabel curProvince;
    
    public SimpleLabel newProvince;
    
    /// <summary>
    /// The province whose selected flag is set; handleItemAction and OnPush keep it as the only
    /// one.
    /// </summary>
    private TeleportProvince.Province selectedProvince;
    
    public override void  Init()
    {
        base.Init();
        this.provinceData = new UnityScript.Lang.Array();
        this.InitProvinceData();
        this.provinceList.Init(this.provinceTemplate);
        // This menu is the list's item delegate and handles PROVINCE_SELECT in handleItemAction.
        this.provinceList.itemDelegate = this;
        this.btnCancel.OnClick = new CompilerGenerated.ObjectHandler(delegate (object param)
        {
            MenuMgr.instance.PopMenu(string.Empty);
        });
        this.btnSubmit.OnClick = new CompilerGenerated.ObjectHandler(delegate (object param)
        {
            string msg = global::Datas.getArString("Teleport.TeleportConfirm");
            // The confirm text is the message plus a line with the chosen province's name.
            msg = (msg + "\n") + this.selectedProvince.name;
            ConfirmDialog dialog = MenuMgr.getInstance().getConfirmDialog();
            dialog.setButtonText(global::Datas.getArString("Common.OK_Button"), global::Datas.getArString("Common.Cancel"));
            dialog.setLayout(600, 380);
            dialog.setTitleY(120);
            MenuMgr.instance.PushConfirmDialog(msg, string.Empty, new CompilerGenerated.NoArgHandler(this.StartTeleport), null);
        });
        this.btnSubmit.txt = global::Datas.getArString("Common.Submit");
        this.btnCancel.txt = global::Datas.getArString("Common.Cancel_Button");
        this.title.txt = global::Datas.getArString("itemName.i911");
        this.newProvince.txt = global::Datas.getArString("Common.NewProvince");
        this.icon.useTile = true;
        this.icon.tile = TextureMgr.instance().ItemSpt().GetTile("i911");
        this.icon.drawTileByGraphics = true;
    }
    
    public override void  OnPopOver()
    {
        this.provinceList.Clear();
    }
    
    public override void  OnPush(object param)
    {
        int cityId = GameMain.instance().getCurCityId();
        HashObject cityInfo = GameMain.instance().GetCityInfo(cityId);
        this.provinceList.SetData(this.provinceData);
        this.provinceList.ResetPos();
        this.curProvince.txt = global::Datas.getArString("Common.CurrentProvince") + ": ";
        // Entry _Global.ap plus 4 of the city info is the province number, looked up as
        // provinceName.p plus that number; for example, 3 gives provinceName.p3.
        this.curProvince.txt = this.curProvince.txt + global::Datas.getArString(((("provinceName." + "p") + cityInfo[(_Global.ap + 4)].Value)));
        // On the first opening the first province is chosen, so Submit has a choice.
        if ((this.selectedProvince == null))
        {
            this.selectedProvince = (this.provinceData[0] as TeleportProvince.Province);
            this.selectedProvince.selected = true;
        }
    }
    
    public virtual void  InitProvinceData()
    {
        UnityScript.Lang.Array provinces = _Global.GetObjectKeys(global::Datas.instance().provinceNames());
        for (int i = 0; (i < provinces.length); i++)
        {
            TeleportProvince.Province province = new TeleportProvince.Province();
            // Keys are split on 'p' and the part after it is parsed; for example, "p12" gives id
            // 12.
            province.id = _Global.INT32(((provinces[i] as string).Split(new char[] {
                            (("p")[0])})[1]));
            province.name = global::Datas.getArString(("provinceName." + provinces[i]));
            this.provinceData.Push(province);
        }
    }
    
    public  override void  handleItemAction(string action, object param)
    {
        string action_003 = action;
        if ((action_003 == Constant.Action.PROVINCE_SELECT))
        {
            // Clearing the old flag first keeps a single province selected.
            if ((this.selectedProvince != null))
            {
                this.selectedProvince.selected = false;
            }
            this.selectedProvince = (param as TeleportProvince.Province);
            this.selectedProvince.selected = true;
        }
    }
    
    public override void  DrawItem()
    {
        this.icon.Draw();
        this.curProvince.Draw();
        this.newProvince.Draw();
        this.provinceList.Draw();
        this.btnSubmit.Draw();
        this.btnCancel.Draw();
    }
    
    public virtual void  StartTeleport()
    {
        // The item id is fixed at 911, the same id Init uses for the icon and title.
        MyItems.instance().useTeleportProvinceDo(911, selectedProvince.id);
    }
    
    public override void  Update()
    {
        this.provinceList.Update();
    }
}
