using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Runs the screens' line animations: MenuMgr calls Update once a frame; an animation started here
/// is updated until it finishes, then dropped.
/// </summary>
[Serializable]
public class GUIAnimationManager
{
	private static GUIAnimationManager sInstance = new GUIAnimationManager();
	private List<IScreenplay> mPlaying = new List<IScreenplay>();

	public static GUIAnimationManager Instance()
	{
		return sInstance;
	}

	public virtual LineGUIAnimation CreateLineAnimation(ICallable endDel, Rect from, Rect to, UIObject obj)
	{
		LineGUIAnimation animation = new LineGUIAnimation(endDel);
		animation.From = from;
		animation.To = to;
		animation.TheObject = obj;
		return animation;
	}

	/// <summary>
	/// Creates and starts at once: s, v and a as for Start.
	/// </summary>
	public virtual LineGUIAnimation CreateLineAnimation(ICallable endDel, Rect from, Rect to, UIObject obj, double s, double v, double a)
	{
		LineGUIAnimation animation = CreateLineAnimation(endDel, from, to, obj);
		Start(animation, s, v, a);
		return animation;
	}

	/// <summary>
	/// s: where the play starts (0 the beginning, 1 the end), v: speed (the whole way a second), a:
	/// acceleration. The callers' (0, 1.8, -1.45) slows down and arrives after about 0.84 s.
	/// </summary>
	public virtual void Start(IScreenplay animation, double s, double v, double a)
	{
		if (animation == null)
			return;
		animation.Begin(s, v, a);
		if (!mPlaying.Contains(animation))
			mPlaying.Add(animation);
	}

	public virtual void Update()
	{
		IScreenplay[] playing = mPlaying.ToArray();
		for (int i = 0; i < playing.Length; i++)
		{
			if (playing[i].mState != IScreenplay.State.None)
				playing[i].Update();
			if (playing[i].mState == IScreenplay.State.None)
				mPlaying.Remove(playing[i]);
		}
	}
}
