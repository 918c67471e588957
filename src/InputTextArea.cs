/*
 * Wraps an InputText inside a framed ScrollView so a multi-line text box gains a scrollbar only
 * when its content is taller than the visible area. Init sizes the frame, scroll area and text
 * field from this control's rect and hooks the text field's callbacks back into this class. When
 * typing ends, or content is set through SetTextContent, scrollSetting grows or shrinks the text
 * field and turns scrolling on or off. Init must run before Update, Draw or SetTextContent.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class InputTextArea : UIObject
{
    public Label lblFrame;
    public ScrollView scroll;
    public InputText Text;
    protected string activeBackground;
    protected string normalBackground;
    public Boo.Lang.ICallable inputDoneFunc;
    [NonSerialized]
    private static int additionalHeight = 100;

    private int originalHeight;
    public InputTextArea()
    {
        activeBackground = "Textures/UI/decoration/type_box2";
        normalBackground = "Textures/UI/decoration/type_box";
    }

    public override void Update()
    {
        base.Update();
        this.scroll.Update();
    }

    public override void Init()
    {
        base.Init();
        this.Text.Init();
        // Scroll area is inset 10 from the left and top, and is 15 narrower and 20 shorter; e.g. a
        // 300x200 control gives a 285x180 scroll area.
        this.scroll.rect = new UnityEngine.Rect(this.rect.x + (float)10, this.rect.y + (float)10, this.rect.width - (float)15, this.rect.height - (float)20);
        this.lblFrame.rect = this.rect;
        // Text is placed in the scroll area's own coordinates, so it starts at 0,0 rather than at
        // this control's position.
        this.Text.rect = new UnityEngine.Rect((float)0, (float)0, this.rect.width - (float)20, this.rect.height - (float)20);
        this.Text.AutoChangeStatus = false;
        // Remembered so scrollSetting can shrink the text back after content gets shorter.
        this.originalHeight = (int)this.Text.rect.height;
        this.Text.inputDoneFunc = this.inputDoneInternal;
        this.Text.startInput = this.StartInput;
        this.Text.endInput = this.EndInput;
        this.scroll.clearUIObject();
        this.scroll.addUIObject(this.Text);
        this.scroll.scrollAble = false;
        this.scroll.AutoLayout();
    }

    public override int Draw()
    {
        this.lblFrame.Draw();
        this.scroll.Draw();
        return 0;
    }

    /// <summary>
    /// Passes the finished text through inputDoneFunc when one is set and coerces its result to a
    /// string; with no callback the text is returned unchanged.
    /// </summary>
    private string inputDoneInternal(string str)
    {
        string result;
        if (this.inputDoneFunc != null)
        {
            object obj = this.inputDoneFunc.Call(new object[]
            {
                str
            });
            if (!(obj is string))
            {
                obj = RuntimeServices.Coerce(obj, typeof(string));
            }
            result = (string)obj;
        }
        else
        {
            result = str;
        }
        return result;
    }

    private void scrollSetting(string content)
    {
        // With a 180-high scroll area, text measuring 120 gives 220, which exceeds 180, so the
        // text grows to 220 and scrolling is enabled.
        int txtHeight = this.Text.GetTxtHeight() + InputTextArea.additionalHeight;
        if (txtHeight > this.scroll.rect.height)
        {
            this.Text.rect.height = (float)txtHeight;
            this.scroll.AutoLayout();
            this.scroll.scrollAble = true;
        }
        else
        {
            this.scroll.scrollAble = false;
            this.Text.rect.height = (float)this.originalHeight;
        }
    }

    public virtual void SetTextContent(string content)
    {
        this.Text.txt = content;
        this.scrollSetting(content);
        this.scroll.MoveToTop();
    }

    private void StartInput()
    {
        this.lblFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box2", TextureType.DECORATION);
    }

    private void EndInput(string content)
    {
        this.scrollSetting(content);
        this.lblFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box", TextureType.DECORATION);
    }
}
