/*
 * A framed viewport around a KnightPanel: a decoration background stretched over the whole
 * viewport, a backlight image, and the panel drawn on top. Setting TheKnight casts the value to
 * Knight and passes it to the panel.
 */
using UnityEngine;
using System;

[Serializable]
public class KnightViewPort : UIObject
{
    public KnightPanel panel;
    public Label back;
    public string imageName;
    public Label backlight;
    public string backlightName;

    public virtual object TheKnight { set { panel.TheKnight = (Knight)value; } }

    public override void Init()
    {
        base.Init();
        panel.Init();

        backlight.Init();
        // SetImage returns a Label that replaces the backlight field, so the field's reference may
        // change here.
        backlight = GearManager.Instance().SetImage(backlight, backlightName);

        back.Init();
        back.mystyle.normal.background = TextureMgr.instance().LoadTexture(imageName,
                                                                        TextureType.DECORATION);
        // The back label fills the viewport in coordinates relative to the group, so it is sized
        // from this viewport's rect as it stands during Init.
        back.rect = new Rect(0, 0, rect.width, rect.height);
    }

    public override void Update()
    {
        base.Update();
        back.Update();
        panel.Update();
        backlight.Update();
    }

    public override int Draw()
    {
        base.Draw();
        // Draw order is back, then backlight, then panel, so the panel is painted on top; all
        // three are clipped to this viewport's rect.
        GUI.BeginGroup(rect);
        back.Draw();
        backlight.Draw();
        panel.Draw();
        GUI.EndGroup();
        return 0;
    }
}
