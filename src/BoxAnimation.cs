/*
 * Plays a two-phase chest-opening animation: the closed-box label moves in five steps from the
 * original rect to the new rect, then it is swapped for the opened-box label, which moves in five
 * more steps from the new rect toward the expand rect. Init wires the child labels and the event
 * handler, resetState precomputes per-step offsets and restores the starting layout, playAnimation
 * starts the run, and Update advances one step each time frameTime elapses. When the second phase
 * ends, the description text changes and the handler receives BOX_ANIMATION_FINISH.
 */
using System;
using UnityEngine;
using Boo.Lang;

//宝箱开启动画

[Serializable]
public class BoxAnimation : UIObject
{
	
	public Label boxClosed ;

	public Label boxOpened ;

	public Label boxFlash ;

	public Label description;

	private IEventHandler eventHandler ;

	public int originalBoxX;

	public int originalBoxY;

	public int originalBoxW;

	public int originalBoxH;
	
	public int newBoxX ;
	
	public int newBoxY ;
	
	public int newBoxW ;
	
	public int newBoxH ;

	public int expandBoxX;

	public int expandBoxY;

	public int expandBoxW;

	public int expandBoxH;
	
	private float duration = 1;
	
	private int frameNum = 5;
	
	private float frameTime;
	
	private float distanceX;
	
	private float distanceY;
	
	private float distanceW;
	
	private float distanceH;

	private float distanceEX;
	
	private float distanceEY;
	
	private float distanceEW;
	
	private float distanceEH;
	
	private bool isPlay;

	private bool isExpand;
	
	private float alphaNum = 1;
	
	private float alphaEnd = 0.2f;
	
	private int counter;
	
	private float timer;
	
	public virtual void Init(IEventHandler _delegate)
	{
		boxClosed.Init();
		boxOpened.Init();
		boxFlash.Init();
		description.Init();
		eventHandler = _delegate ;
	}

	public virtual void resetState()
	{
		// With the default duration of 1 and frameNum of 5, each step waits 0.2 seconds.
		frameTime = duration/frameNum ;
		// The subtraction and division are done in integers before the result is stored as a
		// float, so a difference of 12 over 5 frames gives a step of 2, and five steps move the
		// rect by 10.
		distanceX = (newBoxX- originalBoxX)/frameNum ;
		distanceY = (newBoxY- originalBoxY)/frameNum ;
		distanceW = (newBoxW- originalBoxW)/frameNum ;
		distanceH = (newBoxH- originalBoxH)/frameNum ;
		
		// Second-phase steps run from the new rect toward the expand rect and are computed the
		// same way.
		distanceEX = (expandBoxX- newBoxX)/frameNum ;
		distanceEY = (expandBoxY- newBoxY)/frameNum ;
		distanceEW = (expandBoxW- newBoxW)/frameNum ;
		distanceEH = (expandBoxH- newBoxH)/frameNum ;
		
		boxClosed.rect = new Rect(originalBoxX, originalBoxY, originalBoxW, originalBoxH );
		boxOpened.rect = new Rect(newBoxX, newBoxY, newBoxW,newBoxH ) ;	

		isPlay = false ;
		isExpand = false;
		counter =0 ;
		boxClosed.SetVisible(true) ;
		boxOpened.SetVisible(false) ;
		boxFlash.SetVisible(false) ;	
		description.txt = global::Datas.getArString ("Common.HaHa");
		
		
	}

	/// <summary>
	/// Update relies on the frameTime and step sizes set by resetState; while frameTime is still 0,
	/// every frame would advance a step.
	/// </summary>
	public virtual void playAnimation()
	{		
		isPlay = true ;
	}
	
	void useStake()
	{
		boxFlash.SetVisible(true) ;			
	}
	
	public override int Draw ()
	{		
		GUI.BeginGroup(rect);
		boxClosed.Draw();
		boxOpened.Draw();
		boxFlash.Draw();		
		description.Draw ();
		GUI.EndGroup();
		return 0;
	}
	
	
	
	public override void Update()
	{		
	

		if(isPlay)
		{		
			// A step fires once timer reaches frameTime, and timer is then set to 0 rather than
			// reduced, so leftover time is dropped; with the defaults, a full run of 12 steps
			// takes at least 12 × 0.2 = 2.4 seconds.
			timer += Time.deltaTime;
			if(timer >= frameTime)
			{
				counter ++ ;			
				if (isExpand == false)
				{
					// Counter values 1 to frameNum move the closed box; the next tick (6 with the
					// defaults) swaps to the opened box and restarts the count for phase two.
					if(counter > frameNum)
					{
						boxOpened.SetVisible(true) ;
						boxClosed.SetVisible(false) ;						
						counter = 0;  
						isExpand = true;
						
					}
					else
					{
						boxClosed.rect = new Rect(originalBoxX + counter*distanceX, originalBoxY + counter*distanceY, originalBoxW + counter*distanceW, originalBoxH + counter*distanceH);  
					}
				}
				else 
				{
					// On finishing, the opened box is placed back at the original rect and the
					// handler is notified, so eventHandler must already have been set by Init.
					if(counter > frameNum)
					{
						boxOpened.rect = new Rect(originalBoxX, originalBoxY, originalBoxW, originalBoxH ) ;	
						isPlay = false ;
						description.txt = global::Datas.getArString ("Common.Heihei");
						eventHandler.handleItemAction (TreasurePopmenu.BOX_ANIMATION_FINISH, null);
					}
					else
					{
						boxOpened.rect = new Rect(newBoxX + counter*distanceEX, newBoxY + counter*distanceEY, newBoxW + counter*distanceEW, newBoxH + counter*distanceEH);  

					}
				}
				timer = 0;
				
				
			}
		}
	}	
	

}
