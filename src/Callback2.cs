using System;
using Boo.Lang;

/// <summary>
/// A server-result handler (a method taking the result HashObject) that goes where a callable
/// (ICallable) is expected: PlayerProfile writes `(ICallable)(Callback2)resultFunc`.
/// </summary>
public class Callback2 : ICallable
{
	private Action<HashObject> func;

	public Callback2(Action<HashObject> func)
	{
		this.func = func;
	}

	public object Call(object[] args)
	{
		func(args.Length > 0 ? args[0] as HashObject : null);
		return null;
	}

	public static implicit operator Callback2(Action<HashObject> func)
	{
		return func == null ? null : new Callback2(func);
	}
}
