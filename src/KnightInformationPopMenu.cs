/*
 * A full-screen popup showing the current knight's photo above a table of the stat records built
 * from that knight's Arms. OnPush fills the table from GearData's CurrentKnight, using
 * GearReport's Calculate and Format without any comparison against another knight, and sets the
 * column labels and the photo. Init registers the popup with the GestureManager as a touch target.
 * ITouchable reports a fixed rect and z-order, and callbacks stored through
 * SetTouchableActiveFunction are invoked on every draw.
 */
using UnityEngine;
using System;

[Serializable]
public class KnightInformationPopMenu : PopMenu, ITouchable
{
    public GearTroopTable table;
    public KnightPhoto photo;

    private Rect mAbsoluteRect;
    private Boo.Lang.ICallable mActivated;
    private Boo.Lang.ICallable receiverActivated;

    public override void OnPush(object param)
    {
        // Unlike the battle report tab, the column headers are set here on every push instead of
        // once in Init, after the rows have already been rebuilt.
        table.Datas = GearReport.Instance().Format(GearReport.Instance().Calculate(GearData.Instance().CurrentKnight.Arms));
        table.OnPush();

        table.attack.txt = global::Datas.getArString("Gear.EquipmentAttributeAttack");
        table.life.txt = global::Datas.getArString("Gear.EquipmentAttributeLife");
        table.speed.txt = global::Datas.getArString("Gear.EquipmentAttributeSpeed");
        table.load.txt = global::Datas.getArString("Gear.EquipmentAttributeLoad");

        photo.TheKnight = GearData.Instance().CurrentKnight;
    }

    public override void Init()
    {
        base.Init();

        table.Init();
        photo.Init();

        // Registration happens in Init, so the popup is a touch target from then on, and
        // InitAbsoluteRect runs right after to give it a rect.
        GestureManager.Instance().RegistTouchable(this);
        InitAbsoluteRect();
    }

    public override void Update()
    {
        base.Update();

        table.Update();
        photo.Update();
    }

    public override void DrawItem()
    {
        table.Draw();
        photo.Draw();

        DrawInterface();
    }

    public override void OnPopOver()
    {
        table.DestroyResource();
    }

    #region ITouchable Members

    /// <summary>
    /// Returns an empty name for the touch system.
    /// </summary>
    public virtual string GetName() { return string.Empty; }

    public virtual bool IsVisible()
    {
        return visible;
    }

    void InitAbsoluteRect()
    {
        // A fixed 640 by 960 rect, so the whole screen area counts as this popup's touch region
        // whatever its own rect is.
        mAbsoluteRect = new Rect(0, 0, 640, 960);
    }

    /// <summary>
    /// 整个界面一起做点击
    /// </summary>
    public virtual Rect GetAbsoluteRect()
    {
        return mAbsoluteRect;
    }

    /// <summary>
    /// 放在最前面
    /// </summary>
    public virtual int GetZOrder()
    {
        return 1000;
    }

    public virtual void SetTouchableActiveFunction(Boo.Lang.ICallable Activated)
    {
        mActivated = Activated;
    }

    #endregion

    /// <summary>
    /// Runs inside DrawItem, so the stored callback fires once per draw with this popup as its
    /// single argument.
    /// </summary>
    void DrawInterface()
    {
        if (null != mActivated)
            mActivated.Call(new object[] { this });

        if (null != receiverActivated)
            receiverActivated.Call(new object[] { this });
    }
}
