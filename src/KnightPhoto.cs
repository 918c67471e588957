/*
 * A panel for one knight: a portrait tile, a title, and level, attack, life and troop values next
 * to their kind icons, separated by four divider lines. Assigning TheKnight stores the knight and
 * refills the portrait, the four values and the title from GearManager, General and GameMain. Init
 * must run first, because it sets up every label and its icons. Draw clips all children to this
 * panel's rect.
 */
using UnityEngine;
using System;

[Serializable]
public class KnightPhoto : UIObject
{
    private Knight knight;

    public Label photo;
    public Label level;
    public Label attack;
    public Label life;
    public Label troop;

    public Label levelText;
    public Label attackText;
    public Label lifeText;
    public Label troopText;

    public Label title;
    public Label line1;
    public Label line2;
    public Label line3;
    public Label line4;

    public virtual Knight TheKnight
    {
        get
        {
            return knight;
        }
        set
        {
            // The knight is stored even when it is null, but OnKnightChanged then returns early,
            // so the labels keep showing the previous knight's data.
            knight = value;
            OnKnightChanged(knight);
        }
    }

    public virtual object Title { set { title.txt = (string)value; } }

    void OnKnightChanged(Knight knight)
    {
        if (null == knight)
            return;

        photo.useTile = true;
        // The portrait tile is looked up by the knight's name together with the order of its city,
        // which GameMain finds from CityID.
        photo.tile = TextureMgr.instance().GeneralSpt().GetTile(General.getGeneralTextureName(knight.Name, GameMain.instance().getCityOrderWithCityId(knight.CityID)));

        // Concatenating with string.Empty turns each value returned by GearManager into text.
        levelText.txt = string.Empty + GearManager.Instance().GetKnightLevel(knight);
        // Attack and life use GearManager's display values, the Show methods, while level and
        // troop use its plain getters.
        attackText.txt = string.Empty + GearManager.Instance().GetShowKnightAttack(knight);
        lifeText.txt = string.Empty + GearManager.Instance().GetShowKnightLife(knight);
        troopText.txt = string.Empty + GearManager.Instance().GetKnightTroop(knight);

        // Goes through the Title setter, which casts to string; the show name uses the same name
        // and city order as the portrait.
        Title = General.getKnightShowName(knight.Name, GameMain.instance().getCityOrderWithCityId(knight.CityID));
    }

    public override void Init()
    {
        title.Init();
        line1.Init();
        line2.Init();
        line3.Init();
        line4.Init();

        photo.Init();
        troop.Init();

        level.Init();
        attack.Init();
        life.Init();

        levelText.Init();
        attackText.Init();
        lifeText.Init();
        troopText.Init();

        // The four icon labels take their backgrounds from ItemPropertyKind, so they match the
        // icons used for those properties elsewhere.
        level.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(ItemPropertyKind.Level);
        troop.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(ItemPropertyKind.Force);
        attack.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(ItemPropertyKind.Attack);
        life.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(ItemPropertyKind.Life);

        line1.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small",
                                                                        TextureType.DECORATION);
        // All four dividers share one texture object, which is loaded once for line1.
        line2.mystyle.normal.background = line1.mystyle.normal.background;
        line3.mystyle.normal.background = line1.mystyle.normal.background;
        line4.mystyle.normal.background = line1.mystyle.normal.background;
    }

    public override void Update()
    {
        photo.Update();

        level.Update();
        attack.Update();
        life.Update();

        levelText.Update();
        attackText.Update();
        lifeText.Update();

        title.Update();
        line1.Update();
        line2.Update();
        line3.Update();
        line4.Update();

        troop.Update();
        troopText.Update();
    }

    public override int Draw()
    {
        // Children are drawn inside a group, so their rects are relative to this panel's rect.
        GUI.BeginGroup(rect);
        photo.Draw();

        level.Draw();
        attack.Draw();
        life.Draw();

        levelText.Draw();
        attackText.Draw();
        lifeText.Draw();

        title.Draw();
        line1.Draw();
        line2.Draw();
        line3.Draw();
        line4.Draw();

        troop.Draw();
        troopText.Draw();

        GUI.EndGroup();

        return 0;
    }
}
