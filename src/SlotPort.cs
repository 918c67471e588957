/*
 * Shows reward item icons that drop one at a time into a pile, rest, then slide out, with three
 * screenplays chosen by a small state machine. Begin builds one on-screen rect, source rect and
 * ItemPic per name and fills a stack of indices in shuffled order. During Enter the top index
 * grows into view; when it finishes it joins the lasting list, where icons fall until they rest on
 * the floor or on another icon. Once all rest, OnLasting fires. End switches to Disappear, which
 * slides every icon past the floor, and its finish returns to None and fires OnFinish.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class SlotPort : UIObject {
	
	[Serializable]
	public enum State {		
		Enter = 0,		
		Lasting,
		Disappear,
		None
	}
	
	private IScreenplay mEnterScreenplay;//the one reached
	private IScreenplay mLastingScreenplay;//the one stayed
	private IScreenplay mDisappearScreenplay;//the one disappeared
	private Rect[] mRects;//screen rects
	private ItemPic[] mItemPics;//item pics
	public ItemPic itemPic;//object reference
	
	private Texture mTexture;
	private TileSprite mSprite;//icon collection
	private Rect[] mSourceRects;
	private Rect[] mActSourceRects;
	private Rect mIconRect = new Rect(0, 0, 40, 40);	
	private int mSlotPortLayerNum = 3;
	/// <summary>
	/// X1 and X2 set the span used for drop columns, Y1 the line where icons appear and the highest
	/// they may stack, and Y2 the floor icons rest on and slide out past.
	/// </summary>
	public double X1,X2,Y1,Y2;
		
	private void InitScreenplay() {
		mEnterScreenplay = new EnterScreenplay();
		mLastingScreenplay = new LastingScreenplay();
		mDisappearScreenplay = new DisappearScreenplay();
				
		SetState(State.None);
		mIsLastingFinish = false;		
		
		mEnterScreenplay.OnFinish = OnEnterFinish;
		mLastingScreenplay.OnFinish = OnLastingFinish;
		mDisappearScreenplay.OnFinish = OnDisappearFinish;
	}
	
	private void InitItemPics(string[] names) {
		int num = names.Length;
		mItemPics = new ItemPic[num];
		int id = 0;
		int i;
		for(i = 0; i < num; i++) {
			mItemPics[i] = (ItemPic)UnityEngine.Object.Instantiate(itemPic);
			id = _Global.INT32(names[i]);
			mItemPics[i].SetId(id);
		}
	}
	
	public ICallable OnFinish;
	public ICallable OnLasting;
	private State mState = State.None;
	private bool mIsLastingFinish = false;
	/// <summary>
	/// When set, Begin and End return without effect.
	/// </summary>
	private bool mIsLock = false;
	//use array as stack
	private UnityScript.Lang.Array mEnterArray;//for saving in state enter
	/// <summary>
	/// Indices that have finished entering and are falling or resting.
	/// </summary>
	private UnityScript.Lang.Array mLastingArray;//for saving in state lasting
	/// <summary>
	/// Resting place for each icon. mIsCalculated marks which ones have been computed, and only
	/// those act as obstacles for later icons.
	/// </summary>
	private Rect[] mDockRects;
	/// <summary>
	/// False until Begin; while false, Update and Draw do nothing.
	/// </summary>
	private bool mIsWorking = false;
	private bool[] mIsCalculated;
	
	private void InitScreenplayArray() {
		mEnterArray = new UnityScript.Lang.Array();
		mLastingArray = new UnityScript.Lang.Array();
	}

	private void InitDockRects() {
		if(mSourceRects == null) return;
		if(mSourceRects.Length <= 0) return;
		mDockRects = new Rect[mSourceRects.Length];
		mIsCalculated = new bool[mSourceRects.Length];
	}
	/// <summary>
	/// Zeroes every dock rect and marks each as uncalculated, so a new round stacks from an empty
	/// floor.
	/// </summary>
	private void ResetDockRects() {
		if(mDockRects == null) return;
		if(mDockRects.Length <= 0) return;
		int i;
		for(i = 0; i < mDockRects.Length; i++) {
			mDockRects[i].x = 0;
			mDockRects[i].y = 0;
			mDockRects[i].width = 0;
			mDockRects[i].height = 0;
			mIsCalculated[i] = false;			
		}
	}	
	private void ClearScreenplayArray() {
		mEnterArray.Clear();
		mLastingArray.Clear();
	}
	
	/// <summary>
	/// Moves the icon that just finished growing onto the lasting list and restarts the enter
	/// screenplay for the next index, if any remain.
	/// </summary>
	private void OnEnterFinish() {
		if(mEnterArray == null) return;
		if(mEnterArray.length <=0) return;
		int i = (int)mEnterArray.Pop();
		mLastingArray.Push(i);
		if(mEnterArray.length > 0)mEnterScreenplay.Begin(0, 0, 0);		
	}
	
	/// <summary>
	/// All icons are resting: notifies the owner and empties both index lists.
	/// </summary>
	private void OnLastingFinish() {
		mIsLastingFinish = true;
		if(OnLasting != null) OnLasting.Call(new object[0]);		
		ClearScreenplayArray();
	}
	
	private void OnDisappearFinish() {
		SetState(State.None);
		if(OnFinish != null) OnFinish.Call(new object[0]);
	}
	
	private void SetState(State state) {
		mState = state;
	}
	
	/// <summary>
	/// Enter and Lasting are updated together, so earlier icons keep falling while the next one
	/// grows in.
	/// </summary>
	private void UpdateState() {
		if(mIsWorking == false) return;
		if(mState == State.Enter || mState == State.Lasting) {
			UpdateEnter();
			UpdateLasting();
		} else if(mState == State.Disappear) UpdateDisappear();	
		else if(mState == State.None) {
			//skip
		}
	}
	/// <summary>
	/// Grows the top icon of the stack. Its source height fraction is the screenplay's S capped at
	/// 1, and its on-screen height is the icon height times S, capped at the icon height, with its
	/// top held at Y1.
	/// </summary>
	private void UpdateEnter() {
		if(mEnterArray.length <= 0) return;
		mEnterScreenplay.Update();
		double s = mEnterScreenplay.data.S;
		double act = 0;
		if(mEnterArray.length <= 0) return;
		int i = (int)mEnterArray[mEnterArray.length - 1];		
		act = s;
		if(act >  1) act = 1;
		mActSourceRects[i].height = (float)act;
		mRects[i].y = (float)Y1;
		mRects[i].height = (float)(mIconRect.height * s);
		if(mRects[i].height > mIconRect.height) mRects[i].height = mIconRect.height;
	}
	
	/// <summary>
	/// Computes, once per icon, where icon i comes to rest. The floor spot is Y2 minus the icon
	/// height. Any resting icon that overlaps horizontally moves that up to its own y minus the
	/// icon height plus 5. With height 60 and Y2 400, the floor is 340, and an icon landing on one
	/// at 340 docks at 285. The smaller candidate y is used unless above Y1, then the larger, then
	/// Y1 itself.
	/// </summary>
	private void CalculateDockRect(int i) 
	{
		if(mIsCalculated[i] == true) return;		
		mIsCalculated[i] = true;
		Rect rect = mRects[i];		
		mDockRects[i].x = rect.x;
		mDockRects[i].y = (float)(Y2 - mIconRect.height);
		mDockRects[i].width = rect.width;
		mDockRects[i].height = rect.height;
		int y1 = (int)(Y2 - mIconRect.height), y2 = (int)(Y2 - mIconRect.height), y3 = (int)(Y2 - mIconRect.height), y4 =(int) (Y2 - mIconRect.height);		
		int j;
		for(j = 0; j < mDockRects.Length; j++) {
			if(mIsCalculated[j] == false) continue;
			if(i == j) continue;
			int tmpY1 = (int)(Y2 - mIconRect.height);
			int tmpY2 = (int)(Y2 - mIconRect.height);
			if(mDockRects[j].x > mDockRects[i].x && mDockRects[j].x < mDockRects[i].x + mDockRects[i].width ) tmpY1 = (int)(mDockRects[j].y - mIconRect.height + (float)5);
			else if(mDockRects[i].x > mDockRects[j].x && mDockRects[i].x < mDockRects[j].x + mDockRects[j].width ) tmpY2 = (int)(mDockRects[j].y - mIconRect.height + (float)5);
		  	y3 = Mathf.Min(tmpY1, y3);
			y4 = Mathf.Min(tmpY2, y4);
		}
		
		y1 = Mathf.Min(y4,y3);
		y2 = Mathf.Max(y4, y3);
		mDockRects[i].y = y1;
		if(mDockRects[i].y < Y1) mDockRects[i].y = y2;
		if(mDockRects[i].y < Y1) mDockRects[i].y = (float)Y1;
	}
	
	/// <summary>
	/// True only when every icon has a dock position and sits exactly on it.
	/// </summary>
	private bool IsStill() {		
		bool tmp = true;
		int i;
		for(i = 0; i < mSourceRects.Length; i++) {
			if(mIsCalculated[i] == false) {				
				tmp = false;
				break;
			}
			if(mDockRects[i].y != mRects[i].y) {				
				tmp = false;
				break;
			}
		}		
		return tmp;
	}

	/// <summary>
	/// Moves each lasting icon down by the screenplay's deltaS, computing its dock on first use and
	/// stopping it there. Once all icons rest, the screenplay is set to the Des state.
	/// </summary>
	private void UpdateLasting() {
		if(mLastingArray.length <= 0) return;
		mLastingScreenplay.Update();
		if(IsStill()) return;
		double deltaS = mLastingScreenplay.data.deltaS;
		int index = 0;
		int i;
		for(i = 0; i < mLastingArray.length; i++) {
			index = (int)mLastingArray[i];
			CalculateDockRect(index);
			mRects[index].y += (float)deltaS; 			
			if(mRects[index].y >= mDockRects[index].y)mRects[index].y = mDockRects[index].y;
		}
		if(IsStill()) mLastingScreenplay.SetState(IScreenplay.State.Des);
	}

	/// <summary>
	/// True when every icon's top is at or below Y2.
	/// </summary>
	private bool IsOut() {
		bool tmp = true;
		int i;		
			for(i = 0; i < mRects.Length; i++) {
				if(mRects[i].y < Y2) {
					tmp = false;
					break;
				}
			}
		return tmp;
	}
	
	/// <summary>
	/// Slides every icon down from its dock by S times (Y2 - Y1), so an S of 1 moves icons the full
	/// Y1-to-Y2 distance. The part below Y2 is cut off by shrinking both the on-screen height and
	/// the source rect to the visible ratio.
	/// </summary>
	private void UpdateDisappear() {		
		mDisappearScreenplay.Update();		
		if(IsOut()) return;
		double s = mDisappearScreenplay.data.S;
		double act = 0;
		double ratio = 0;
		s *= (Y2 - Y1) / mIconRect.height;
		int i;		
		for(i = 0; i < mSourceRects.Length; i++) {			
			mRects[i].y = (float)(mDockRects[i].y + mIconRect.height * s);				
			ratio = (Y2 - mRects[i].y)/ mIconRect.height;
			if(ratio < 0) ratio = 0;
			if(ratio > 1) ratio = 1;			
			mRects[i].height = (float)(mIconRect.height * ratio);
			mActSourceRects[i].height = (float)ratio;			
			mActSourceRects[i].y = (float)(1 - ratio);
		}
	}
	
	
	/// <summary>
	/// Sets the icon size to 60 and rebuilds every per-icon array from names, then restarts the
	/// three screenplays, pushes indices 0 to n-1, shuffles them, clears the docks and enters the
	/// Enter state. InitRects, InitAct and InitDockRects read mSourceRects, so InitSourceRects must
	/// run first.
	/// </summary>
	public virtual void Begin(string[] names) {
		if(mIsLock) return;
		this.mIconRect = new Rect(0, 0, 60, 60);
		this.InitSourceRects(names);
		this.InitRects();
		this.InitAct();
		this.InitItemPics(names);
		this.InitDockRects();
		mEnterScreenplay.Begin(0, 0, 0);
		mLastingScreenplay.Begin(0, 0, 0);
		mDisappearScreenplay.Begin(0, 0, 0);
		int i;
		for(i = 0; i < mSourceRects.Length; i++) mEnterArray.push(i);
		RandomDrop();
		mIsWorking = true; 
		ResetDockRects();
		SetState(State.Enter);
	}
	
	/// <summary>
	/// Does as many random swaps on the enter stack as there are icons, so icons drop in a random
	/// order; the generator is seeded from Time.time in whole seconds.
	/// </summary>
	public virtual void RandomDrop() {
		System.Random ran = new System.Random((int)Time.time);
		int i, j; 
		int t;
		int tmp;
		for(i = 0; i < mSourceRects.Length; i++) {
			j = ran.Next(0, mSourceRects.Length);
			t = ran.Next(0, mSourceRects.Length);
			if(j < 0 || j >= mSourceRects.Length) continue;
			if(t < 0 || t >= mSourceRects.Length) continue;
			tmp = (int)mEnterArray[j];
			mEnterArray[j] = mEnterArray[t];
			mEnterArray[t] = tmp;
		}
	}
	
	public virtual void Lock() {
		mIsLock = true;
	}
	
	public virtual void UnLock() {
		mIsLock = false;
	}
	
	/// <summary>
	/// Starts the slide-out from the current dock positions.
	/// </summary>
	public virtual void End() {
		if(mIsLock) return;
		mIsLastingFinish = false;
		SetState(State.Disappear);
		mDisappearScreenplay.Begin(0, 0, 0);
	}
	
	public override void Init() {
		this.InitScreenplay();
		this.InitScreenplayArray();
		this.InitSprite();
		mIsWorking = false;
	}
	
	/// <summary>
	/// Source rects are fractions of the icon image: full width and zero height, so nothing shows
	/// until entering grows them.
	/// </summary>
	public virtual void InitAct() {
		if(mSourceRects == null) return;
		if(mSourceRects.Length <= 0) return;
		mActSourceRects = new Rect[mSourceRects.Length];
		int i;
		for(i = 0; i < mSourceRects.Length; i++){
			mActSourceRects[i] = new Rect();
			mActSourceRects[i].x = 0;
			mActSourceRects[i].y = 0;
			mActSourceRects[i].width = 1;
			mActSourceRects[i].height = 0;
		}
	}
	
	private void InitSprite() {
		mSprite = TextureMgr.instance().SlotSpt();
		mTexture = mSprite.SourceImage;
	}
	
	/// <summary>
	/// Looks up each name's source rect in the slot sprite.
	/// </summary>
	private void InitSourceRects(string[] names) {
		mSourceRects = new Rect[names.Length];
		
		int i;
		for(i = 0; i < names.Length; i++) {
			mSourceRects[i] = mSprite.GetRelativeSourceRect(names[i]);
		}	
	}
	
	/// <summary>
	/// Places each icon just above Y1 in its own column. Column i starts at X1 + (X1+X2)/n*i and
	/// ends at the next step. With X1 10, X2 290 and three icons the step is 100, so the ranges
	/// start at 10, 110 and 210, and x is random within its range. A zero-width range is widened by
	/// 2.
	/// </summary>
	private void InitRects() {
		if(mSourceRects == null) return;
		if(mSourceRects.Length <= 0) return;
		System.Random ran = new System.Random();
		int x = (int)0;
		
		double a = mIconRect.width;
		double b = mIconRect.height;

		double e = Y1 - b;
		double f = 0;
		mRects = new Rect[mSourceRects.Length];
		int i;		
		
		
		for(i = 0; i < mSourceRects.Length; i++)
		{
			double xf = X1 + (X1+X2)/ mSourceRects.Length * i;
			double xt = X1 + (X1+X2)/ mSourceRects.Length * (i+1);
			if(xt == xf) xt = xf + 2;
			x = ran.Next((int)xf, (int)xt);	
			
			f = x;
			mRects[i] = new Rect((float)f, (float)e, (float)a, (float)b);
		}		
	}	
	
	public override void Update() {
		UpdateState();		
	}
	
	/// <summary>
	/// Nothing is drawn in the None state or before Begin.
	/// </summary>
	public override int Draw() {
		if(mState == State.None) {
			return 0;
		} if(mIsWorking == false) return 0;
		
		DrawIcons();	
		return 0;
	}
	
	/// <summary>
	/// Draws each item picture with its on-screen rect and its partial source rect.
	/// </summary>
	private void DrawIcons() {
		if(mRects == null) return;
		if(mItemPics == null) return;
		int i;
		for(i = 0; i < mRects.Length; i++) mItemPics[i].Draw(mRects[i], mTexture, mActSourceRects[i]);
	}
}
