/*
 * List row for the mail menu that shows either a message or a report, chosen by its type.
 * resetData binds the row to a header fetched from Message by type and index, loading texts,
 * fonts, read state and envelope icon. Draw runs every GUI frame: it layers the backgrounds,
 * slides the labels right while EmailMenu is in edit mode and back when it leaves, and shows the
 * selection checkbox once fully slid. The click button calls handleGoto, which highlights the row,
 * marks it read and hands type, index and system flag to EmailMenu.
 */
using UnityEngine;
using System;



[System.Serializable]
public class EmailItem : ListItem
{
    public Label userName;
    public Label date;
    public Label subject;

    public Label reportMes;
    public Label reportSub;

    public Label iconGoto;
    public ToggleButton btnNewMultiSelect;
    public Label divideline;
    public Label envelopeIcon;
    Texture2D textOpenEnvelope;
    Texture2D textCloseEnvelope;
    public Label bgClick;
    public Label bgUnread;
    public SimpleButton clickBtn;
    public bool isSysBox=false;

    /// <summary>
    /// Frames of slide progress, from 0 up to maxtimes; each frame moves the labels by moveSpeed,
    /// so a full slide is 10 × 5 = 50 pixels. resetData uses it to undo the offset.
    /// </summary>
    private int count = 0;
    private int maxtimes = 10;
    private int minTimes = 0;
    private bool isMove = false;
    private int moveSpeed = 5;
    private int messageType;
    private int index;
    private bool isRead = false;
    private int g_id;
    private bool g_isAllSelect = false;
    private bool g_isClicked = false;
    private Color g_originalColor = new Color(0.424f, 0.282f, 0.149f, 1);
    private Color g_clickColor = new Color(1, 1, 1, 1);




    //---------------------------------------------------------

    public virtual bool isSelect {
        // True for every row while the menu's select-all is on, otherwise the row's own checkbox
        // state.
        get { return EmailMenu.getInstance().isListItemSelectAll() ? true : btnNewMultiSelect.selected; }
    }
    public override int Draw()
    {

        // Child rects are relative to this row's rect; backgrounds are drawn first so the labels
        // sit on top of the unread and clicked shading.
        GUI.BeginGroup(rect);
        if (!isRead)
        {
            this.bgUnread.Draw();
        }
        
        if (g_isClicked)
        {
            this.bgClick.Draw();
        }
        //从最左边移动到中间位置
        if (EmailMenu.getInstance().isEditable())
        {
            // Edit mode: count climbs by one per frame until maxtimes. At count 9 it becomes 10
            // and this frame still moves, so exactly ten moves of 5 pixels happen; at 10 isMove
            // turns false.
            if (count < maxtimes)
            {
                count++;
                isMove = true;
            }
            else
            {
                isMove = false;
            }
        }
        else
        {
            if (count > 0)
            {
                count--;
                isMove = true;
            }
            else
            {
                isMove = false;

            }
            // The open-message button is drawn only outside edit mode, so taps in edit mode do not
            // open the item.
            this.clickBtn.Draw();
        }

        this.envelopeIcon.Draw();

        if (messageType != EmailMenu.REPORT_TYPE)
        {
            this.userName.Draw();
            this.subject.Draw();
            this.date.Draw();
            // Date is drawn but never moved; only sender, subject and envelope slide.
            if (isMove == true)
            {
                if (EmailMenu.getInstance().isEditable())
                {
                    this.userName.rect.x += moveSpeed;
                    this.subject.rect.x += moveSpeed;
                    this.envelopeIcon.rect.x += moveSpeed;
                }
                else
                {
                    this.userName.rect.x -= moveSpeed;
                    this.subject.rect.x -= moveSpeed;
                    this.envelopeIcon.rect.x -= moveSpeed;
                }

            }
        }
        else
        {
            this.reportSub.Draw();
            this.reportMes.Draw();
            if (isMove == true)
            {
                if (EmailMenu.getInstance().isEditable())
                {
                    this.reportSub.rect.x += moveSpeed;
                    this.envelopeIcon.rect.x += moveSpeed;
                }
                else
                {
                    this.reportSub.rect.x -= moveSpeed;
                    this.envelopeIcon.rect.x -= moveSpeed;
                }

            }
        }

        // The checkbox appears only once the slide has finished, since 10 equals maxtimes.
        if (count == 10)
        {
            this.btnNewMultiSelect.Draw();
            // Copies the menu's select-all flag into the checkbox only when that flag changes, so
            // boxes toggled individually keep their state between changes.
            if (g_isAllSelect != EmailMenu.getInstance().isListItemSelectAll())
            {
                this.btnNewMultiSelect.selected = EmailMenu.getInstance().isListItemSelectAll();
                g_isAllSelect = EmailMenu.getInstance().isListItemSelectAll();
            }

        }
        
        this.divideline.Draw();
        this.iconGoto.Draw();

        GUI.EndGroup();
        return 0;
    }

    public virtual int itemIndex
    {
        get { return this.index; }
    }

    /// <summary>
    /// Marks the row read once: sets the read fonts and the open envelope texture; later calls do
    /// nothing.
    /// </summary>
    public virtual void setReaded()
    {
        if (isRead==false)
        {
            if (messageType != EmailMenu.REPORT_TYPE)
            {
                this.userName.font = FontSize.F14_Normal;
                this.subject.font = FontSize.F16_Bold;
                this.date.font = FontSize.F14_Normal;
            }
            else
            {
                this.reportSub.font = FontSize.F14_Normal;
                this.reportMes.font = FontSize.F14_Normal;
            }
                //標記為已經讀過
            this.envelopeIcon.mystyle.normal.background = textOpenEnvelope;
                this.isRead = true;
        }
    }

    /// <summary>
    /// Click handler set in resetData: highlights the row, passes type, index and system flag to
    /// EmailMenu as a Hash, routing reports to clickReport and others to clickInbox, then applies
    /// the same read styling as setReaded.
    /// </summary>
    void handleGoto()
    {
        this.setClicked(true);

        Boo.Lang.Hash data = new Boo.Lang.Hash();

        data.Add("type", this.messageType);
        data.Add("index", this.index);
        data.Add("isSys", this.isSysBox);

        if (this.messageType == EmailMenu.REPORT_TYPE)
        {
            EmailMenu.getInstance().clickReport(data);
        }
        else{
            EmailMenu.getInstance().clickInbox(data);
        }
        if (isRead==false)
        {
            if (messageType != EmailMenu.REPORT_TYPE)
            {
                this.userName.font = FontSize.F14_Normal;
                this.subject.font = FontSize.F16_Bold;
                this.date.font = FontSize.F14_Normal;
            }
            else
            {
                this.reportSub.font = FontSize.F14_Normal;
                this.reportMes.font = FontSize.F14_Normal;
            }
                //標記為已經讀過
            this.envelopeIcon.mystyle.normal.background = textOpenEnvelope;
                this.isRead = true;
        }
    }

    /// <summary>
    /// Rebinds the row to message _index of list _type. The default envelope textures load first so
    /// the inbox system-report branch can replace them.
    /// </summary>
    public virtual void resetData(int _type, int _index)
    {
        bgUnread.setBackground("Brown_Gradients2", TextureType.DECORATION);
        textOpenEnvelope = TextureMgr.instance().LoadTexture("fuction_icon_smallMail2",TextureType.DECORATION);
        textCloseEnvelope = TextureMgr.instance().LoadTexture("fuction_icon_smallMail1", TextureType.DECORATION);

        // Undoes any slide before the type changes; the old messageType picks which labels were
        // moved. For example count 4 gives 20 pixels back, then count resets to 0.
        int offset = count * moveSpeed;
        if (this.messageType != EmailMenu.REPORT_TYPE)
        {
            this.userName.rect.x -= offset;
            this.subject.rect.x -= offset;
        }
        else
        {
            this.reportSub.rect.x -= offset;
        }
        this.envelopeIcon.rect.x -= offset;

        this.messageType = _type;
        this.index = _index;
        count = 0;
        this.g_isClicked = false;

        clickBtn.OnClick = handleGoto;

        // Start in sync with the menu's select-all flag so Draw only copies it into the checkbox
        // after a later change.
        g_isAllSelect = EmailMenu.getInstance().isListItemSelectAll();

        HashObject datas = Message.getInstance().getMessageHeader(this.messageType, _index);
        int isSystemReport = _Global.INT32(datas["messageType"]);

        // isSysBox is updated only for inbox rows; for other types it keeps its previous value.
        if (this.messageType == EmailMenu.INBOX_TYPE)//是否系统信件
        {
            if (datas["isSys"] != null)
            {
                this.isSysBox = _Global.INT32(datas["isSys"].Value) == 1;
            }
            else
            {
                this.isSysBox = false;
            }
            // A header messageType of 1 swaps in the invitation envelope textures for both read
            // states.
            if (isSystemReport == 1)//系统战报
            {
                this.textOpenEnvelope = TextureMgr.instance().LoadTexture("Invitations_small2", TextureType.DECORATION);
                this.textCloseEnvelope = TextureMgr.instance().LoadTexture("Invitations_small1", TextureType.DECORATION);
            }
        }

        if (this.messageType != EmailMenu.REPORT_TYPE)//收到信件
        {
            // Header messageRead equal to 1 means read, which picks the open envelope; any other
            // value shows the closed one.
            this.isRead = _Global.INT32(datas["messageRead"].Value) == 1 ? true : false;

            if (this.isRead)
            {
                this.userName.font = FontSize.F14_Normal;
                this.subject.font = FontSize.F16_Bold;
                this.date.font = FontSize.F14_Normal;
                this.envelopeIcon.mystyle.normal.background = textOpenEnvelope;
            }
            else
            {
                this.userName.font = FontSize.F14_Normal;
                this.subject.font = FontSize.F16_Bold;
                this.date.font = FontSize.F14_Normal;


                this.envelopeIcon.mystyle.normal.background = textCloseEnvelope;
            }

            // For messageType 2 with a string allianceName, the sender is the localized
            // Alliance.MessageSender mask formatted with that name; otherwise displayName is
            // shown.
            if (isSystemReport == 2 && datas["allianceName"] != null &&
				datas["allianceName"].Value as string != null)
            {
                string temp = datas["allianceName"].Value as string;
                string mask = Datas.getArString("Alliance.MessageSender");

                string result = String.Format(mask, temp);

                this.userName.txt = result;
            }
            else
            {
                this.userName.txt = datas["displayName"].Value as string;
            }

            this.subject.txt = datas["subject"].Value as string;

            // unixTime is converted through _Global.DateTime into the shown date text.
            this.date.txt = _Global.DateTime(_Global.INT64(datas["unixTime"]));
            this.g_id = _Global.INT32(datas["messageId"]);
        }
        else//收到战报
        {
            this.isRead = _Global.INT32(datas["messageRead"].Value) == 1 ? true : false;

            if (this.isRead)
            {
                this.reportSub.font = FontSize.F14_Normal;
                this.reportMes.font = FontSize.F14_Normal;
                this.envelopeIcon.mystyle.normal.background = textOpenEnvelope;
            }
            else
            {
                this.reportSub.font = FontSize.F14_Normal;
                this.reportMes.font = FontSize.F14_Normal;
                this.envelopeIcon.mystyle.normal.background = textCloseEnvelope;
            }

            this.reportSub.txt = datas["subject"].Value as string;
            // For reports the header's date string goes into reportMes, and the id comes from rid
            // rather than messageId.
            this.reportMes.txt = datas["date"].Value as string;
            this.g_id = _Global.INT32(datas["rid"]);
        }

    }
    public virtual bool hasRead
    {
        get
        {
            return this.isRead;
        }
    }

    public virtual int id
    {
        get { return this.g_id; }
    }

    /// <summary>
    /// Sets highlight and text colors: white when clicked, brown otherwise. Message and report
    /// labels are both recolored whatever the row's type.
    /// </summary>
    public virtual void setClicked(bool _click)
    {
        this.g_isClicked = _click;

        if (_click== true)
        {
            this.userName.mystyle.normal.textColor = this.g_clickColor;
            this.date.mystyle.normal.textColor = this.g_clickColor;
            this.subject.mystyle.normal.textColor = this.g_clickColor;

            this.reportMes.mystyle.normal.textColor = this.g_clickColor;
            this.reportSub.mystyle.normal.textColor = this.g_clickColor;
        }
        else
        {
            this.userName.mystyle.normal.textColor = this.g_originalColor;
            this.date.mystyle.normal.textColor = this.g_originalColor;
            this.subject.mystyle.normal.textColor = this.g_originalColor;

            this.reportMes.mystyle.normal.textColor = this.g_originalColor;
            this.reportSub.mystyle.normal.textColor = this.g_originalColor;
        }
    }

    /// <summary>
    /// Initializes only the five text labels; other controls are left as they are.
    /// </summary>
    public override void Init()
    {
        this.userName.Init();
        this.date.Init();
        this.subject.Init();
        this.reportMes.Init();
        this.reportSub.Init();
    }

}
