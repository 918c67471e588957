/*
 * Progress panel for the blue-light payment offer. Init reads max and current from the payment
 * data, fills the texts and sets the bar. While the current value is 0, Update pulses the bar
 * thumb's alpha.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class BlueLightBar : UIObject
{
	public Label l_title;
	public PercentBar p_percent;
	public Label l_percent;
	public Label l_img;
	private int max;
	private int cur;
	protected double dtime;
	public float toAlpha;
	
	
	public BlueLightBar()
	{
		toAlpha = 0.5f;
	}
	
	public virtual void Init(Payment.Notice notice)
	{
		int need;
		need = default(int);
		max = (int)Payment.instance().blueLightData.max;
		cur = (int)Payment.instance().blueLightData.cur;
		need = max - cur;
		l_title.txt = Datas.getArString("paymentLabel.blueLightContent");
		// Picks suffix 1, 2 or 3 for the appended text key.
		int curApdNum = (int)(UnityEngine.Random.value * 999 % 3 + 1);
		l_percent.txt = Datas.getArString("paymentLabel.gems2go", new int[]{need}) + " - " + Datas.getArString("paymentLabel.gems2go_apd" + curApdNum);
		p_percent.Init();
		if(cur == 0)
        {
            p_percent.thumb.alphaEnable = true;
			p_percent.thumb.alpha = 0;
			p_percent.Init(max, max);
		}
		else
		{	
			p_percent.thumb.alphaEnable = false;
			p_percent.thumb.alpha = 1;		
			// Nudges the shown progress 5% toward max: max 100 and cur 40 give 43.
			cur = (int)(0.05f*max+0.95f*cur);
			p_percent.Init(cur, max);
		}
	}
 
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		l_title.Draw();
		p_percent.Draw();
		l_percent.Draw();
		l_img.Draw();
		GUI.EndGroup();
 
		return 0;
	}
	
	
	public override void Update()
	{
		if(cur == 0)
		{
			dtime += Time.deltaTime;
			// Keeps dtime in a 2-second cycle. With toAlpha 0.5, alpha rises from 0 to 0.5 over
			// the first second and falls back to 0 by the end of the second.
			while(dtime > 2)
				dtime -= 2;
			if(dtime <= 1)
				p_percent.thumb.alpha = (float)(dtime*toAlpha);
			else
				p_percent.thumb.alpha = (float)(toAlpha-(dtime-1)/2);
		}
	}
}
