using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Base of the animations that ride on a UI part's GameObject (X.StartAnim(obj, ...) adds or
/// reuses the component, X.StopAnim(obj, destroy) ends it). The engine runs Update every frame;
/// Draw is for animations that draw their part themselves. isFinish is true when not playing.
/// </summary>
[Serializable]
public class IAnimation : MonoBehaviour
{
	public bool isLoop;
	public bool isFinish = true;
	protected ICallable endDel;
	protected UIObject target;
	protected float beginTime;

	protected static T Attach<T>(UIObject obj) where T : IAnimation
	{
		T anim = obj.gameObject.GetComponent(typeof(T)) as T;
		if (anim == null)
			anim = obj.gameObject.AddComponent(typeof(T)) as T;
		anim.target = obj;
		return anim;
	}

	protected static ICallable ToCallable(Delegate del)
	{
		return del == null ? null : new CallableDelegate(del);
	}

	public virtual void PlayAnim(bool isLoop, ICallable endDel)
	{
		this.isLoop = isLoop;
		this.endDel = endDel;
		isFinish = false;
		beginTime = Time.time;
		enabled = true;
	}

	public virtual void StopAnim(bool destroy)
	{
		isFinish = true;
		if (destroy)
			Destroy(this);
	}

	public virtual void Update()
	{
	}

	public virtual void Draw()
	{
	}

	/// <summary>
	/// Ends the play and calls the end callable (no arguments).
	/// </summary>
	protected void Finish()
	{
		isFinish = true;
		if (endDel != null)
			endDel.Call(new object[0]);
	}
}
