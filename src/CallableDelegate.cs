/*
 * Wraps any delegate as an ICallable, passing the call's argument array to DynamicInvoke.
 */
using System;
using Boo.Lang;

public class CallableDelegate : ICallable
{
	Delegate mTarget;

	public CallableDelegate(Delegate target)
	{
		mTarget = target;
	}

	public object Call(object[] args)
	{
		return mTarget.DynamicInvoke(args);
	}
}
