/// <summary>
/// Pop-up for using a coordinate teleport item. OnPush takes the item id, sets the icon and title,
/// and shows the current city's coordinates. The player types new X and Y values, which Update
/// clamps every frame. Submit pushes a confirm dialog with the typed pair, and its OK runs
/// StartTeleport, which parses both fields and passes the item id and coordinates to
/// MyItems.useTeleportDo.
/// </summary>
[System.Serializable]
public class TeleportLocation : PopMenu
{
    
    public SimpleLabel xLabel;
    
    public SimpleLabel yLabel;
    
    public TextField xField;
    
    public TextField yField;
    
    public Button btnSubmit;
    
    public Button btnCancel;
    
    public SimpleLabel notify;
    
    public SimpleLabel newCoord;
    
    public SimpleLabel curCoord;
    
    public Label icon;
    
    public SimpleLabel line;
    
    /// <summary>
    /// Item id from OnPush, sent with the coordinates on teleport.
    /// </summary>
    private int m_itemID;
    
    public override void  Init()
    {
        base.Init();
        this.btnSubmit.txt = global::Datas.getArString("Common.Submit");
        this.btnCancel.txt = global::Datas.getArString("Common.Cancel_Button");
        this.btnCancel.OnClick = new CompilerGenerated.ObjectHandler(delegate (object param)
        {
            MenuMgr.instance.PopMenu(string.Empty);
        });
        this.btnSubmit.OnClick = new CompilerGenerated.ObjectHandler(delegate (object param)
        {
            string msg = global::Datas.getArString("Teleport.TeleportConfirm");
            // Example: fields 12 and 340 add a line "(12,340)" below the confirm text.
            msg = ((((((msg + "\n") + "(") + this.xField.txt) + ",") + this.yField.txt) + ")");
            ConfirmDialog dialog = MenuMgr.getInstance().getConfirmDialog();
            dialog.setLayout(600, 380);
            dialog.setTitleY(120);
            dialog.setButtonText(global::Datas.getArString("Common.OK_Button"), global::Datas.getArString("Common.Cancel"));
            MenuMgr.instance.PushConfirmDialog(msg, string.Empty, new CompilerGenerated.NoArgHandler(this.StartTeleport), null);
        });
        this.xLabel.txt = global::Datas.getArString("Common.X");
        this.yLabel.txt = global::Datas.getArString("Common.Y");
        this.newCoord.txt = global::Datas.getArString("Common.NewCoordinates");
        this.icon.useTile = true;
        this.icon.tile = TextureMgr.instance().ItemSpt().GetTile("i912");
        this.icon.drawTileByGraphics = true;
        this.notify.txt = global::Datas.getArString("Teleport.TeleportCondition");
        this.title.txt = global::Datas.getArString("itemName.i912");
        // On Android hidInput is turned off for both fields; other platforms keep its default.
        if ((UnityEngine.RuntimePlatform.Android == UnityEngine.Application.platform))
        {
            this.xField.hidInput = false;
            this.yField.hidInput = false;
        }
        // Both fields request a numbers-and-punctuation keyboard.
        this.xField.type = UnityEngine.TouchScreenKeyboardType.NumbersAndPunctuation;
        this.yField.type = UnityEngine.TouchScreenKeyboardType.NumbersAndPunctuation;
    }
    
    public override void  DrawItem()
    {
        this.icon.Draw();
        this.curCoord.Draw();
        this.line.Draw();
        this.newCoord.Draw();
        this.xLabel.Draw();
        this.yLabel.Draw();
        this.xField.Draw();
        this.yField.Draw();
        this.notify.Draw();
        this.btnSubmit.Draw();
        this.btnCancel.Draw();
    }
    
    public override void  OnPush(object param)
    {
        // The push param must be a boxed int item id.
        System.Int32 itemID = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(param);
        this.m_itemID = itemID;
        string imageName = global::Datas.instance().getImageName(itemID);
        // An item with no image name falls back to "i" plus its id; for example, 912 gives "i912".
        if ((imageName == string.Empty))
        {
            imageName = ("i" + itemID);
        }
        this.icon.tile.name = imageName;
        this.title.txt = global::Datas.getArString(("itemName.i" + itemID));
        int cityId = GameMain.instance().getCurCityId();
        HashObject cityInfo = GameMain.instance().GetCityInfo(cityId);
        string coord = null;
        if (cityInfo != null)
        {
            // Entries _Global.ap plus 2 and plus 3 of the city info give the two coordinates;
            // without city info, coord stays null and the line under the label is empty.
            coord = ((((("(" + cityInfo[(_Global.ap + 2)].Value) + ", ") + cityInfo[(_Global.ap + 3)].Value) + ")"));
        }
        this.curCoord.txt = ((global::Datas.getArString("Common.CurrentCoordinates") + "\n") + coord);
    }
    
    public override void  Update()
    {
        this.CheckCoordinate(this.xField);
        this.CheckCoordinate(this.yField);
    }
    
    private  void  CheckCoordinate(TextField checkField)
    {
        // An empty field is reset to 1 at once, so it cannot stay empty.
        if (((checkField.txt == null) || System.Convert.ToBoolean((checkField.txt.Length < 1))))
        {
            checkField.txt = "1";
            return;
        }
        int input = 0;
        // Text that fails to parse leaves input at 0, which the next check resets to 1.
        System.Int32.TryParse(checkField.txt, out input);
        // Values are kept from 1 to Constant.Map.WIDTH: 0 or -5 becomes 1, and anything above
        // WIDTH becomes WIDTH; both fields use the same limit.
        if (System.Convert.ToBoolean((input <= 0)))
        {
            checkField.txt = "1";
        }
        if (System.Convert.ToBoolean((input > Constant.Map.WIDTH)))
        {
            checkField.txt = (string.Empty + Constant.Map.WIDTH);
        }
    }
    
    public virtual void  StartTeleport()
    {
        // Update has already clamped the fields, so they hold values from 1 to the map width by
        // the time this runs.
        System.Int32 xPos = _Global.INT32(this.xField.txt);
        System.Int32 yPos = _Global.INT32(this.yField.txt);
        MyItems.instance().useTeleportDo(this.m_itemID, xPos, yPos);
    }
}
