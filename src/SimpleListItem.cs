/*
 * A list row with title, icon and description labels and a select button, drawn inside a GUI group
 * so their rects are relative to the row. Instantiate builds fresh child elements and copies each
 * one from this item. SetID reruns InitContent only when the id changes.
 */
using UnityEngine;


[System.Serializable]
public class SimpleListItem : UIElement
{
	
	public SimpleLabel title = null;
	public SimpleLabel icon = null;
    public SimpleButton btnSelect = null;
    public SimpleLabel description = null;
    
    protected int ID;
    public string category;
    
    public IEventHandler handlerDelegate = null;

    public SimpleListItem():base(){}

    //---------------------- classMember ( star ) ----------------------//

    public virtual SimpleListItem Instantiate()
    {
        SimpleListItem item = new SimpleListItem();
        item.title = new SimpleLabel();
        item.icon = new SimpleLabel();
        item.btnSelect = new SimpleButton();
        item.description = new SimpleLabel();
        item.Copy(this);
        return item;
    }
    
    /// <summary>
    /// Only the four children are copied, so all of them must be non-null on both items; the item's
    /// own rect, ID, category and handler are left as they are.
    /// </summary>
    public virtual void Copy(SimpleListItem srcItem)
    {
        title.Copy(srcItem.title);
        icon.Copy(srcItem.icon);
        btnSelect.Copy(srcItem.btnSelect); 
        description.Copy(srcItem.description);       
    }
    
    //---------------------- classMember ( End ) ----------------------//
	
	public override int Draw()
    {
        GUI.BeginGroup(rect);
        title.Draw();
        icon.Draw();
        description.Draw();
        // Only the button may be missing; the title, icon and description are drawn unchecked.
        if (btnSelect != null)
            btnSelect.Draw();

        GUI.EndGroup();
        return(-1);

    }
    
    public virtual void SetID(int newID)
    {
        if (newID != ID)
        {
            ID = newID;
            InitContent();
        }
    }
    
    public virtual void InitContent(){}
    public virtual void UpdateData() { }
    public override void Update()
    {
    }
    
    //--- Virtual (Begin) ------------
    public virtual void SetRowData(object data) { }
    //--- Virtual (End) ------------
}
