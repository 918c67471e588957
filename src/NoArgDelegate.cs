using System;
using Boo.Lang;

/// <summary>
/// A handler with no argument that goes where a callable (ICallable) or a System.Action is
/// expected: button clicks, the alliance search bar's callbacks, the menu head's back handler.
/// </summary>
public class NoArgDelegate : ICallable
{
	private Action func;

	public NoArgDelegate(Action func)
	{
		this.func = func;
	}

	public object Call(object[] args)
	{
		func();
		return null;
	}

	public static implicit operator Action(NoArgDelegate d)
	{
		return d == null ? null : d.func;
	}
}
