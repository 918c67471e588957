// Most scripts name the adapters CompilerGenerated without an alias.
global using CompilerGeneratedNamespace;

using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGeneratedNamespace
{
	/// <summary>
	/// The callable types that UnityScript's compiler generated for the scripts. Each wraps a delegate
	/// as a Boo callable (ICallable) and converts back to that delegate where a caller wants one.
	/// </summary>
	public class CompilerGenerated
	{
		public delegate void DragDropDoneHandler(UIObject dragObj, string srcType);

		// Call coerces each argument to the delegate's parameter type (a missing one is null) and
		// answers the delegate's result (null when it returns nothing).
		public class Callable<T> : ICallable where T : Delegate
		{
			public T func;

			public Callable(T func)
			{
				this.func = func;
			}

			public object Call(object[] args)
			{
				ParameterInfo[] ps = typeof(T).GetMethod("Invoke").GetParameters();
				object[] values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					values[i] = RuntimeServices.Coerce(args != null && i < args.Length ? args[i] : null, ps[i].ParameterType);
				try
				{
					return func.DynamicInvoke(values);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
			}

			public static implicit operator T(Callable<T> callable)
			{
				return callable == null ? null : callable.func;
			}

			// Adapters of the same method are equal, as the delegates are: unregistering relies on it.
			public override bool Equals(object obj)
			{
				Callable<T> other = obj as Callable<T>;
				return other != null && func.Equals(other.func);
			}

			public override int GetHashCode()
			{
				return func.GetHashCode();
			}
		}

		public class ss : Callable<Action<HashObject>> { public ss(Action<HashObject> func) : base(func) {} }
		public class sq : Callable<Action<string, string>> { public sq(Action<string, string> func) : base(func) {} }
		public class so : Callable<Func<object>> { public so(Func<object> func) : base(func) {} }
		public class sp : Callable<Action<object>> { public sp(Action<object> func) : base(func) {} }
		public class sh : Callable<DragDropDoneHandler> { public sh(DragDropDoneHandler func) : base(func) {} }
		public class sl : Callable<Action> { public sl(Action func) : base(func) {} }
		public class te : Callable<Func<HashObject, int>> { public te(Func<HashObject, int> func) : base(func) {} }
		public class tf : Callable<Action<bool>> { public tf(Action<bool> func) : base(func) {} }
		public class th : Callable<Func<bool>> { public th(Func<bool> func) : base(func) {} }
		public class tj : Callable<Func<int, object, bool>> { public tj(Func<int, object, bool> func) : base(func) {} }
		public class tk : Callable<Comparison<NewFtePhpResult>> { public tk(Comparison<NewFtePhpResult> func) : base(func) {} }
		public class tl : Callable<Action<int>> { public tl(Action<int> func) : base(func) {} }
		public class tn : Callable<Action<string>> { public tn(Action<string> func) : base(func) {} }
		public class ts : Callable<Func<int>> { public ts(Func<int> func) : base(func) {} }
		public class ua : Callable<Func<object, bool>> { public ua(Func<object, bool> func) : base(func) {} }
		public class vh : Callable<Action<string, object>> { public vh(Action<string, object> func) : base(func) {} }
		public class vv : Callable<Func<string, bool>> { public vv(Func<string, bool> func) : base(func) {} }
		public class ErrorHandler : Callable<Action<string, string>> { public ErrorHandler(Action<string, string> func) : base(func) {} }
		public class HashObjectHandler : Callable<Action<HashObject>> { public HashObjectHandler(Action<HashObject> func) : base(func) {} }
		public class MenuHandler : Callable<Action<Menu>> { public MenuHandler(Action<Menu> func) : base(func) {} }
		public class RestartHandler : Callable<Action> { public RestartHandler(Action func) : base(func) {} }
		public class FteHandler : Callable<Action<NewFte>> { public FteHandler(Action<NewFte> func) : base(func) {} }

		// Turns a callable into the framework's comparison (List.Sort).
		public static class ve
		{
			public static Comparison<NewFtePhpResult> Adapt(tk callable)
			{
				return callable.func;
			}
		}
	}
}
