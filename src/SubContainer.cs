/// <summary>
/// Holds UIObject children in insertion order, initializes them together, and draws them inside a
/// GUI group at this container's rect, so child rects are relative to it.
/// </summary>
[System.Serializable]
public class SubContainer : UIObject
{
    
    protected UnityScript.Lang.Array _child;
    
    public SubContainer()
    {
        // Starts empty, so Init and Draw do nothing until children are added.
        _child = ((UnityScript.Lang.Array)(new object[0]));
    }
    
    public override void  Init()
    {
        for (int i = 0; (i < _child.length); i++)
        {
            (_child[i] as UIObject).Init();
        }
    }
    
    public virtual void  addChild(UIObject child)
    {
        _child.push(child);
    }
    
    public virtual void  removeChild(UIObject child)
    {
        _child.remove(child);
    }
    
    public override int  Draw()
    {
        UnityEngine.GUI.BeginGroup(this.rect);
        for (int i = 0; (i < _child.length); i++)
        {
            (_child[i] as UIObject).Draw();
        }
        UnityEngine.GUI.EndGroup();
        return 0;
    }
    
    public virtual int  DrawItems()
    {
        return this.Draw();
    }
    
    public virtual void  ClearChild()
    {
        this._child.Clear();
    }
}
