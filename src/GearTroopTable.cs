/*
 * A scrollable table with one row per troop-stat record, under four column header labels.
 * Assigning Datas stores a dictionary keyed by int and calls Refresh. Refresh releases the old
 * rows, then clones the template GearTroopItem once for each non-null value, in ascending id
 * order. Each row's columns line up with the x and width of the header labels, and every other row
 * is highlighted. Init must run before Datas is set, because Refresh adds rows to the list that
 * Init creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GearTroopTable : UIObject
{
    public ScrollView view;

    public Label attack;
    public Label life;
    public Label speed;
    public Label load;
    public GearTroopItem item;

    /// <summary>
    /// Holds the last dictionary assigned through Datas; it is only read by Refresh.
    /// </summary>
    private Dictionary<int, GearTroopItem.GearTroopItemData> datas;

    public virtual object Datas
    {
        set
        {
            // A value that is not this dictionary type throws on the cast. A null value is stored
            // but makes Refresh do nothing, so the old rows stay on screen.
            datas = (Dictionary<int, GearTroopItem.GearTroopItemData>)value;
            Refresh();
        }
    }

    private List<GearTroopItem> items;

    public override void Init()
    {
        view.Init();

        attack.Init();
        life.Init();
        speed.Init();
        load.Init();

        items = new List<GearTroopItem>();
    }

    public override void Update()
    {
        view.Update();

        attack.Update();
        life.Update();
        speed.Update();
        load.Update();
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        view.Draw();

        attack.Draw();
        life.Draw();
        speed.Draw();
        load.Draw();

        GUI.EndGroup();

        return 0;
    }

    private void Refresh()
    {
        if (null != datas)
        {
            // Old rows are released and removed from the view before new ones are built, so
            // repeated assignments do not pile up rows.
            DestroyResource();

            view.clearUIObject();

            int interval = 0;

            List<GearTroopItem.GearTroopItemData> list = new List<GearTroopItem.GearTroopItemData>();
            foreach (KeyValuePair<int, GearTroopItem.GearTroopItemData> kvp in datas)
                list.Add(kvp.Value);
            // The dictionary's keys are ignored; rows are ordered by each value's id field through
            // Comp, for example ids 7, 2, 5 display as 2, 5, 7.
            list.Sort(Comp);

            foreach (GearTroopItem.GearTroopItemData data in list)
            {
                if (null == data)
                    continue;

                // Each row is a fresh clone of the template item, and the table owns it through
                // the items list until DestroyResource runs.
                GearTroopItem tmp = (GearTroopItem)GameObject.Instantiate(item);
                view.addUIObject(tmp);
                items.Add(tmp);

                tmp.Init();
                tmp.TheMode = mode;
                tmp.Data = data;
                // The four arrays follow the order life, attack, speed, load, not the order the
                // labels are declared in, and CenterX passes the header's left edge rather than
                // its midpoint.
                tmp.CenterX = new float[] { CenterX(life.rect), CenterX(attack.rect), CenterX(speed.rect), CenterX(load.rect) };
                tmp.Interval = new float[] { Interval(life.rect), Interval(attack.rect), Interval(speed.rect), Interval(load.rect) };
                // The counter only advances for non-null entries, so the first, third and fifth
                // visible rows are highlighted whatever nulls were skipped.
                if (interval % 2 == 0)
                    tmp.HiLighted = true;
                else
                    tmp.HiLighted = false;

                ++interval;
            }

            view.AutoLayout();
        }
    }

    /// <summary>
    /// Orders records by ascending id, and a null record compares as smaller.
    /// </summary>
    private int Comp(GearTroopItem.GearTroopItemData a, GearTroopItem.GearTroopItemData b)
    {
        if (null == a)
            return -1;
        if (null == b)
            return 1;
        if (a.id < b.id)
            return -1;
        if (a.id > b.id)
            return 1;
        return 0;
    }

    private float CenterX(Rect r)
    {
        return r.x;
    }

    private float Interval(Rect r)
    {
        return r.width;
    }

    public GearTroopItem.Mode mode;

    /// <summary>
    /// Calls OnPopOver on every cloned row before dropping it, then empties the scroll view. It can
    /// run safely before Init, since both fields are null-checked.
    /// </summary>
    public virtual void DestroyResource()
    {
        if (null != items)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                items[i].OnPopOver();
            }
            items.Clear();
        }

        if (null != view)
            view.clearUIObject();
    }

    public virtual void OnPush()
    {
    }

    public override void OnPopOver()
    {
        DestroyResource();
    }
}
