/// <summary>
/// A menu nested in a ComposedMenu: Init(parent) stores the parent and wires the back button to pop
/// this submenu from it, and the title is drawn only when set.
/// </summary>
[System.Serializable]
public class SubMenu : Menu
{
    
    public Button btnBack;
    
    protected ComposedMenu m_parent;
    
    public virtual void  Init(ComposedMenu parent)
    {
        this.m_parent = parent;
        this.btnBack.OnClick = new CompilerGenerated.ObjectHandler(this.DefaultBack);
    }
    
    public virtual void  DefaultBack(object parram)
    {
        this.m_parent.PopSubMenu();
    }
    
    public override void  DrawTitle()
    {
        if (this.title)
        {
            this.title.Draw();
        }
    }
}
