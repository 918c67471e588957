/// <summary>
/// Transition_Fade enables the transition of menu using different fading method
/// </summary>
[System.Serializable]
public class Transition_Fade : Transition
{
    
    /// <summary>
    /// Alpha value of Menu when transition is finished
    /// </summary>
    private float endAlpha;
    
    /// <summary>
    /// Alpha value of Menu during transition
    /// </summary>
    private float curAlpha;
    
    /// <summary>
    /// Fade speed
    /// </summary>
    private int fadeSpeed;
    
    /// <summary>
    /// Frame time used for the current fade step
    /// </summary>
    private float timeCounter;
    
    private UIObject fadeObject;
    
    private bool hasSetTransition = false;
    
    public Transition_Fade()
    {
        this.fadeSpeed = 3;
    }
    
    public override void  StartTrans()
    {
        if (this.m_curMenu == null)
        {
            this.m_curMenu = this.fadeObject;
        }
        this.m_bFin = false;
    }
    
    public virtual void  SetFadeObject(UIObject obj)
    {
        this.fadeObject = obj;
        this.m_curMenu = obj;
    }
    
    public virtual void  SetEndAlpha(float _endAlpha)
    {
        this.endAlpha = _endAlpha;
    }
    
    public override void  FadeinUpdate()
    {
        if (this.IsFin())
        {
            return;
        }
        // Each step uses only the last frame's time. At fadeSpeed 3, a 0 to 1 fade takes about a
        // third of a second, roughly 20 frames at 60 fps.
        this.timeCounter = UnityEngine.Time.deltaTime;
        this.curAlpha = (this.curAlpha + (this.timeCounter * this.fadeSpeed));
        // The clamp makes curAlpha land exactly on endAlpha, so the equality check below can end
        // the fade.
        if ((this.curAlpha > this.endAlpha))
        {
            this.curAlpha = this.endAlpha;
        }
        this.m_curMenu.SetColor(new UnityEngine.Color(1, 1, 1, this.curAlpha));
        if ((this.curAlpha == this.endAlpha))
        {
            // The menu is enabled only once it is fully faded in.
            this.m_curMenu.SetDisabled(false);
            this.m_bFin = true;
        }
    }
    
    public override void  FadeoutUpdate()
    {
        if (this.IsFin())
        {
            return;
        }
        this.timeCounter = UnityEngine.Time.deltaTime;
        this.curAlpha = (this.curAlpha - (this.timeCounter * this.fadeSpeed));
        // The clamp to 0 lets the exact zero check end the fade.
        if ((this.curAlpha < 0))
        {
            this.curAlpha = 0;
        }
        this.m_curMenu.SetColor(new UnityEngine.Color(1, 1, 1, this.curAlpha));
        if ((this.curAlpha == 0))
        {
            this.m_curMenu.SetVisible(false);
            // After a fade-out the menu is hidden and released. IsFin then stops any further steps
            // from using the null reference.
            this.m_curMenu = null;
            this.m_bFin = true;
        }
    }
}
