// Stand-in of Unity's scripting runtime (UnityScript.Lang): the services behind UnityScript's for-in
// loop and typeof operator.
using System;
using System.Collections;
using Boo.Lang;

namespace UnityScript.Lang
{
	public class UnityRuntimeServices
	{
		// Walks a list so that Update can write the loop variable back; null walks nothing.
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null)
				return new object[0].GetEnumerator();
			IEnumerator enumerator = obj as IEnumerator;
			if (enumerator != null)
				return enumerator;
			IList list = obj as IList;
			if (list != null)
				return new ListUpdateableEnumerator(list);
			return ((IEnumerable)obj).GetEnumerator();
		}

		// Stores a changed loop variable back into the list being walked.
		public static void Update(IEnumerator e, object newValue)
		{
			ListUpdateableEnumerator list = e as ListUpdateableEnumerator;
			if (list != null)
				list.Update(newValue);
		}

		public static string GetTypeOf(object o)
		{
			if (o == null)
				return "undefined";
			if (o is ICallable || o is Delegate)
				return "function";
			TypeCode code = Convert.GetTypeCode(o);
			if (code == TypeCode.Boolean)
				return "boolean";
			if (code == TypeCode.String || code == TypeCode.Char)
				return "string";
			return code >= TypeCode.SByte && code <= TypeCode.Decimal ? "number" : "object";
		}

		class ListUpdateableEnumerator : IEnumerator
		{
			IList list;
			int index = -1;

			public ListUpdateableEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current
			{
				get { return list[index]; }
			}

			public bool MoveNext()
			{
				return ++index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Update(object newValue)
			{
				if (list[index] != newValue)
					list[index] = newValue;
			}
		}
	}
}
