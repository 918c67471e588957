/*
 * Shows a directional arrow texture beside a traced UI object and rocks it back and forth along
 * one axis. Setting Data picks the texture for the layout string, places the arrow with
 * CalcRectByLayout, registers it with NewFteDisplayMgr as a tracer and starts the animation.
 * GetTraceRect repositions the arrow and restarts the animation when the traced rect's origin
 * moves. Update then feeds CalcCurrRockVal into the arrow's y for Upwards and Downwards, and into
 * its x for Leftwards and Rightwards.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NewFteGuideArrow : UIObject
{
    public Label arrow;
    private readonly float RockVerticalDis;
    private readonly float RockHorizontalDis;
    /// <summary>
    /// AnimDirPositive is never assigned and stays 0. So animDir 0 moves toward endPos, 1 moves
    /// back toward startPos, and -1 moves neither way.
    /// </summary>
    private readonly int AnimDirPositive;
    private readonly int AnimDirNegative;
    private bool isAnimPlaying;
    private float rockSpeed;
    private float startPos;
    private float endPos;
    private float currPos;
    private int animDir;
    private NewFteDisplayData displayData;
    private Vector2 lastTracePos;

    public NewFteGuideArrow()
    {
        RockVerticalDis = 10F;
        RockHorizontalDis = 10F;
        AnimDirNegative = 1;
        rockSpeed = 15F;
        // InitVariables replaces these start values with zeros.
        startPos = 8F;
        endPos = 8F;
        currPos = 8F;
        animDir = -1;
        lastTracePos = Vector2.zero;
    }

    public override void Init()
    {
        base.Init();
        InitVariables();
    }

    private void InitVariables()
    {
        isAnimPlaying = false;
        startPos = 0;
        endPos = 0;
        currPos = 0;
        animDir = -1;
        displayData = null;
        lastTracePos = Vector2.zero;
    }

    public override int Draw()
    {
        if (!visible)
        {
            return 0;
        }
        arrow.Draw();
        return 0;
    }

    public override void Update()
    {
        if (isAnimPlaying && null != displayData)
        {
            string layout = displayData.arrowLayout;
            if (layout == ("Upwards") || layout == ("Downwards"))
            {
                arrow.rect.y = (float)CalcCurrRockVal();
            }
            else if (layout == ("Leftwards") || layout == ("Rightwards"))
            {
                arrow.rect.x = (float)CalcCurrRockVal();
            }
        }
    }

    public virtual object Data
    {
        set
        {
            displayData = value as NewFteDisplayData;
            // With no traceObj, the data is stored but the arrow is neither placed nor animated.
            if (null == displayData.traceObj)
            {
                return;
            }
            Rect tTrObjScRect = displayData.traceObj.ScreenRect;
            NewFteDisplayMgr.Instance().AddTracerGetRect(displayData.traceObj, this);
            Texture2D tTex = GetTextureByLayout(displayData.arrowLayout);
            // The rect is set before StartDisplacementAnim because the rocking range is taken from
            // arrow.rect.
            arrow.rect = CalcRectByLayout(displayData.arrowLayout, tTex, tTrObjScRect);
            StartDisplacementAnim();
            GearSysHelpUtils.SetLabelTexture(arrow, tTex);
        }
    }

    private void GetTraceRect(Rect traceRect)
    {
        if (null == displayData)
        {
            return;
        }
        // Only a moved origin triggers a reposition; a size change alone is ignored, and the arrow
        // keeps its current size. Because lastTracePos starts at zero, a target whose origin is
        // (0,0) does not reposition at first.
        if (!new Vector2(traceRect.x, traceRect.y).Equals(lastTracePos))
        {
            arrow.rect = CalcRectByLayout(displayData.arrowLayout, new Vector2(arrow.rect.width, arrow.rect.height), traceRect);
            StartDisplacementAnim();
            lastTracePos = new Vector2(traceRect.x, traceRect.y);
        }
    }

    /// <summary>
    /// Moves currPos by deltaTime*rockSpeed toward the current bound and reverses direction at each
    /// bound. Example: at 15 px/s and 0.1 s per frame the arrow moves 1.5 px a frame, so a 10 px
    /// sweep takes about 0.67 s each way.
    /// </summary>
    private float CalcCurrRockVal()
    {
        if (animDir == AnimDirPositive)
        {
            currPos += Time.deltaTime * rockSpeed;
            if (currPos >= endPos)
            {
                currPos = endPos;
                animDir = AnimDirNegative;
            }
        }
        else if (animDir == AnimDirNegative)
        {
            currPos -= Time.deltaTime * rockSpeed;
            if (currPos <= startPos)
            {
                currPos = startPos;
                animDir = AnimDirPositive;
            }
        }
        return currPos;
    }

    private void StartDisplacementAnim()
    {
        if (null == displayData)
        {
            return;
        }
        isAnimPlaying = true;
        string layout = displayData.arrowLayout;
        // In every layout the range runs between the placed position, which touches the target's
        // edge, and a point 10 px farther away from the target.
        if (layout == ("Upwards"))
        {
            startPos = arrow.rect.y;
            endPos = arrow.rect.y + RockVerticalDis;
            animDir = AnimDirPositive;
        }
        else if (layout == ("Downwards"))
        {
            startPos = arrow.rect.y - RockVerticalDis;
            endPos = arrow.rect.y;
            animDir = AnimDirPositive;
        }
        else if (layout == ("Leftwards"))
        {
            startPos = arrow.rect.x;
            endPos = arrow.rect.x + RockHorizontalDis;
            animDir = AnimDirPositive;
        }
        else if (layout == ("Rightwards"))
        {
            startPos = arrow.rect.x - RockHorizontalDis;
            endPos = arrow.rect.x;
            animDir = AnimDirPositive;
        }
        // For an unknown layout, startPos, endPos and animDir keep their old values while
        // isAnimPlaying is still set.
        currPos = startPos;
    }

    private void StopDisplacementAnim()
    {
        isAnimPlaying = false;
        if (null != displayData)
        {
            string layout = displayData.arrowLayout;
            if (layout == ("Upwards") || layout == ("Downwards"))
            {
                arrow.rect.y = (float)startPos;
            }
            else if (layout == ("Leftwards") || layout == ("Rightwards"))
            {
                arrow.rect.x = (float)startPos;
            }
        }
    }

    private Texture2D GetTextureByLayout(string layout)
    {
        Texture2D ret = null;
        string str = layout;
        if (str == ("Upwards"))
        {
            ret = TextureMgr.instance().LoadTexture("pointing_up", TextureType.FTE);
        }
        else if (str == ("Downwards"))
        {
            ret = TextureMgr.instance().LoadTexture("pointing_down", TextureType.FTE);
        }
        else if (str == ("Leftwards"))
        {
            ret = TextureMgr.instance().LoadTexture("pointing_left", TextureType.FTE);
        }
        else if (str == ("Rightwards"))
        {
            ret = TextureMgr.instance().LoadTexture("pointing_right", TextureType.FTE);
        }
        return ret;
    }

    public static Rect CalcRectByLayout(string layout, Texture2D tex2D, Rect tScreenRect)
    {
        return CalcRectByLayout(layout, new Vector2((float)tex2D.width, (float)tex2D.height), tScreenRect);
    }

    /// <summary>
    /// Places a rect of size wh outside tScreenRect. For Upwards it is centred on the target's
    /// width below it; for Downwards it is above. For Leftwards it is centred on the target's
    /// height to the right; for Rightwards it is to the left. Example: target (100,200,80,40) with
    /// a 32x32 arrow gives Upwards (124,240), Downwards (124,168), Leftwards (180,204) and
    /// Rightwards (68,204). An unknown layout stays at (0,0).
    /// </summary>
    public static Rect CalcRectByLayout(string layout, Vector2 wh, Rect tScreenRect)
    {
        Rect ret = new Rect(0, 0, 1, 1);
        ret.width = wh.x;
        ret.height = wh.y;
        string str = layout;
        if (str == ("Upwards"))
        {
            ret.x = tScreenRect.xMin + 0.5f * tScreenRect.width - 0.5f * ret.width;
            ret.y = tScreenRect.yMax;
        }
        else if (str == ("Downwards"))
        {
            ret.x = tScreenRect.xMin + 0.5f * tScreenRect.width - 0.5f * ret.width;
            ret.y = tScreenRect.yMin - ret.height;
        }
        else if (str == ("Leftwards"))
        {
            ret.x = tScreenRect.xMax;
            ret.y = tScreenRect.yMin + 0.5f * tScreenRect.height - 0.5f * ret.height;
        }
        else if (str == ("Rightwards"))
        {
            ret.x = tScreenRect.xMin - ret.width;
            ret.y = tScreenRect.yMin + 0.5f * tScreenRect.height - 0.5f * ret.height;
        }
        return ret;
    }
}
