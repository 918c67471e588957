using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A sprite's flash in the city and field views: after addGameObject it fades in for fadeInTime
/// frames and out for fadeOutTime frames (frames of 1/30 s of the engine's Time, counted in
/// Update), telling myDelegate when the fade-out starts and ends. The stand-in engine has no sprite
/// colour: alpha is the value played (0..1), the objects are not tinted. tag and userData are the
/// owner's.
/// </summary>
[Serializable]
public class FadeInAndOut
{
	public string tag;
	public float fadeInTime = 4;
	public float fadeOutTime = 8;
	public FadeInAndOutDelegate myDelegate;
	public Hashtable userData;
	public float alpha;
	protected float frames;
	protected bool fadingOut;
	protected bool isFinished = true;

	public virtual void addGameObject(GameObject fadeObject, GameObject ownerObject)
	{
		frames = 0;
		fadingOut = false;
		isFinished = false;
		alpha = 0;
	}

	public virtual bool finished()
	{
		return isFinished;
	}

	public virtual void Update()
	{
		if (isFinished)
			return;
		frames += Time.deltaTime * 30;
		if (!fadingOut)
		{
			alpha = fadeInTime > 0 ? Mathf.Min(1, frames / fadeInTime) : 1;
			if (frames < fadeInTime)
				return;
			fadingOut = true;
			frames = 0;
			if (myDelegate != null)
				myDelegate.OnFadeOutStart(this, userData);
			return;
		}
		alpha = fadeOutTime > 0 ? Mathf.Max(0, 1 - frames / fadeOutTime) : 0;
		if (frames < fadeOutTime)
			return;
		isFinished = true;
		if (myDelegate != null)
			myDelegate.OnFadeOutFinish(this, userData);
	}
}
