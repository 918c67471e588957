/// <summary>
/// This class gives you a TOS message with
/// both Terms and Policy web page.
/// The UI elements are specific to Terms of Service, limited customization options.
/// </summary>
[System.Serializable]
public class TOSMenu : PopMenu
{
    
    public Label BackGirl;
    
    public Label BackPanel;
    
    public Label Circle;
    
    public Label TitleBack;
    
    public Label BackLight;
    
    public Label Title;
    
    public Label Description;
    
    public Button PolicyButton;
    
    public Button TermsButton;
    
    public Button AcceptButton;
    
    /// <summary>
    /// The param we need to initialize for the TOS.
    /// </summary>
    [System.Serializable]
    public class TOSParam
    {
        
        /// <summary>
        /// Opened in the browser by the policy button.
        /// </summary>
        public string PolicyURL;
        
        /// <summary>
        /// Opened in the browser by the terms button.
        /// </summary>
        public string TermsURL;
        
        /// <summary>
        /// Sent through UnityNet.TOSNotice when the player accepts.
        /// </summary>
        public string AcceptURL;
    }
    
    /// <summary>
    /// Current TOS param;
    /// </summary>
    private TOSMenu.TOSParam mParam;
    
    public override void  Init()
    {
        base.Init();
        if ((this.btnClose != null))
        {
            // With the close button hidden and OnBackButton returning true, Accept is the way out
            // of this menu.
            this.btnClose.SetVisible(false);
        }
        this.Title.txt = global::Datas.getArString("Tos.Title");
        this.Description.txt = global::Datas.getArString("Tos.Desc");
        this.PolicyButton.txt = global::Datas.getArString("Tos.PriPolicy");
        this.TermsButton.txt = global::Datas.getArString("Tos.TermOfUse");
        this.AcceptButton.txt = global::Datas.getArString("Common.Accept_button");
        // Removes the frame's background texture; DrawBackground is empty too, so only what
        // DrawItem draws shows.
        this.frameSimpleLabel.mystyle.normal.background = null;
        this.PolicyButton.OnClick = new CompilerGenerated.NoArgHandler(this.OnPolicyClick);
        this.TermsButton.OnClick = new CompilerGenerated.NoArgHandler(this.OnTermClick);
        this.AcceptButton.OnClick = new CompilerGenerated.NoArgHandler(this.OnAcceptClick);
    }
    
    private  void  OnPolicyClick()
    {
        // Without a param from OnPush, the link buttons do nothing.
        if ((this.mParam != null))
        {
            UnityEngine.Application.OpenURL(this.mParam.PolicyURL);
        }
    }
    
    private  void  OnTermClick()
    {
        if ((this.mParam != null))
        {
            UnityEngine.Application.OpenURL(this.mParam.TermsURL);
        }
    }
    
    private  void  OnAcceptClick()
    {
        if ((this.mParam != null))
        {
            // The accept notice is sent only when a param was pushed.
            UnityNet.TOSNotice(this.mParam.AcceptURL, new CompilerGenerated.NoArgHandler(this.TOSOK), new CompilerGenerated.NoArgHandler(this.TOSError));
        }
        // The menu pops at once, without waiting for TOSNotice's callbacks, and it also pops when
        // there is no param.
        MenuMgr.instance.PopMenu(string.Empty);
    }
    
    private  void  TOSOK()
    {
    }
    
    private  void  TOSError()
    {
    }
    
    /// <summary>
    /// Prevent the back button being pressed.
    /// </summary>
    public override bool  OnBackButton()
    {
        return true;
    }
    
    public override void  Update()
    {
        base.Update();
    }
    
    public override void  OnPush(object param)
    {
        base.OnPush(param);
        // A param of another type leaves mParam null, which turns off both links and the accept
        // notice, though Accept still closes the menu.
        this.mParam = (param as TOSMenu.TOSParam);
    }
    
    public override void  DrawItem()
    {
        // Drawn back to front: BackLight, BackGirl, BackPanel, Circle and TitleBack first, then
        // the text and buttons on top.
        this.BackLight.Draw();
        this.BackGirl.Draw();
        this.BackPanel.Draw();
        this.Circle.Draw();
        this.TitleBack.Draw();
        this.Title.Draw();
        this.Description.Draw();
        this.PolicyButton.Draw();
        this.TermsButton.Draw();
        this.AcceptButton.Draw();
    }
    
    public override void  DrawBackground()
    {
    }
}
