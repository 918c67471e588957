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

		public class ObjectFunc : Callable<Func<object>> { public ObjectFunc(Func<object> func) : base(func) {} }
		public class ObjectHandler : Callable<Action<object>> { public ObjectHandler(Action<object> func) : base(func) {} }
		public class DragDropDoneCallback : Callable<DragDropDoneHandler> { public DragDropDoneCallback(DragDropDoneHandler func) : base(func) {} }
		public class NoArgHandler : Callable<Action> { public NoArgHandler(Action func) : base(func) {} }
		public class LevelSelector : Callable<Func<HashObject, int>> { public LevelSelector(Func<HashObject, int> func) : base(func) {} }
		public class BoolHandler : Callable<Action<bool>> { public BoolHandler(Action<bool> func) : base(func) {} }
		public class BoolFunc : Callable<Func<bool>> { public BoolFunc(Func<bool> func) : base(func) {} }
		public class DataTransmit : Callable<Func<int, object, bool>> { public DataTransmit(Func<int, object, bool> func) : base(func) {} }
		public class FtePhpResultComparison : Callable<Comparison<NewFtePhpResult>> { public FtePhpResultComparison(Comparison<NewFtePhpResult> func) : base(func) {} }
		public class IntHandler : Callable<Action<int>> { public IntHandler(Action<int> func) : base(func) {} }
		public class StringHandler : Callable<Action<string>> { public StringHandler(Action<string> func) : base(func) {} }
		public class IntFunc : Callable<Func<int>> { public IntFunc(Func<int> func) : base(func) {} }
		public class ObjectPredicate : Callable<Func<object, bool>> { public ObjectPredicate(Func<object, bool> func) : base(func) {} }
		public class DragDropBeginHandler : Callable<Action<string, object>> { public DragDropBeginHandler(Action<string, object> func) : base(func) {} }
		public class StringPredicate : Callable<Func<string, bool>> { public StringPredicate(Func<string, bool> func) : base(func) {} }
		public class ErrorHandler : Callable<Action<string, string>> { public ErrorHandler(Action<string, string> func) : base(func) {} }
		public class HashObjectHandler : Callable<Action<HashObject>> { public HashObjectHandler(Action<HashObject> func) : base(func) {} }
		public class MenuHandler : Callable<Action<Menu>> { public MenuHandler(Action<Menu> func) : base(func) {} }
		public class RestartHandler : Callable<Action> { public RestartHandler(Action func) : base(func) {} }
		public class FteHandler : Callable<Action<NewFte>> { public FteHandler(Action<NewFte> func) : base(func) {} }

		// Turns a callable into the framework's comparison (List.Sort).
		public static class ComparisonAdapter
		{
			public static Comparison<NewFtePhpResult> Adapt(FtePhpResultComparison callable)
			{
				return callable.func;
			}
		}
	}
}
