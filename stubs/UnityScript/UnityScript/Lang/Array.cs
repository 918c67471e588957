// Stand-in of Unity's scripting runtime (UnityScript.Lang): UnityScript's Array, the JavaScript-style
// list of objects. The lower-case members are the JavaScript names of the same operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public delegate int Comparison(object lhs, object rhs);

		public Array()
		{
		}

		// An array of that many nulls.
		public Array(int length)
		{
			for (int i = 0; i < length; i++)
				InnerList.Add(null);
		}

		public Array(params object[] items)
		{
			InnerList.AddRange(items);
		}

		public static implicit operator Array(System.Array items)
		{
			Array array = new Array();
			array.InnerList.AddRange(items);
			return array;
		}

		public object this[int index]
		{
			// As in JavaScript, a get past the end is nothing (null), a set there grows the array (with nulls between).
			get { return index >= 0 && index < InnerList.Count ? InnerList[index] : null; }
			set
			{
				while (InnerList.Count <= index)
					InnerList.Add(null);
				InnerList[index] = value;
			}
		}

		public int length
		{
			get { return InnerList.Count; }
		}

		public void Add(object value)
		{
			InnerList.Add(value);
		}

		// Appends the value and answers the new length.
		public int Push(object value)
		{
			return InnerList.Add(value) + 1;
		}

		public int push(object value)
		{
			return Push(value);
		}

		// Removes and answers the last element (null when empty).
		public object Pop()
		{
			if (InnerList.Count == 0)
				return null;
			object value = InnerList[InnerList.Count - 1];
			InnerList.RemoveAt(InnerList.Count - 1);
			return value;
		}

		public object pop()
		{
			return Pop();
		}

		// Removes and answers the first element (null when empty).
		public object Shift()
		{
			if (InnerList.Count == 0)
				return null;
			object value = InnerList[0];
			InnerList.RemoveAt(0);
			return value;
		}

		public object shift()
		{
			return Shift();
		}

		// Puts the values in front, in their order, and answers the new length.
		public int Unshift(object value, params object[] values)
		{
			InnerList.InsertRange(0, values);
			InnerList.Insert(0, value);
			return InnerList.Count;
		}

		// Removes howmany elements from index (negative: from the end), puts the items there and
		// answers the removed elements.
		public Array Splice(int index, int howmany, params object[] items)
		{
			if (index < 0)
				index = Math.Max(0, InnerList.Count + index);
			index = Math.Min(index, InnerList.Count);
			howmany = Math.Max(0, Math.Min(howmany, InnerList.Count - index));
			Array removed = new Array(InnerList.GetRange(index, howmany).ToArray());
			InnerList.RemoveRange(index, howmany);
			InnerList.InsertRange(index, items);
			return removed;
		}

		public Array splice(int index, int howmany, params object[] items)
		{
			return Splice(index, howmany, items);
		}

		// The elements from start up to end, not included (negative: from the end).
		public Array slice(int start, int end)
		{
			start = start < 0 ? Math.Max(0, InnerList.Count + start) : Math.Min(start, InnerList.Count);
			end = end < 0 ? Math.Max(0, InnerList.Count + end) : Math.Min(end, InnerList.Count);
			return new Array(InnerList.GetRange(start, Math.Max(0, end - start)).ToArray());
		}

		public Array slice(int start)
		{
			return slice(start, InnerList.Count);
		}

		// A new array of these elements followed by the given ones.
		public Array concat(ICollection items)
		{
			Array array = new Array(InnerList.ToArray());
			array.InnerList.AddRange(items);
			return array;
		}

		public string Join(string separator)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < InnerList.Count; i++)
			{
				if (i > 0)
					sb.Append(separator);
				sb.Append(InnerList[i]);
			}
			return sb.ToString();
		}

		public string join(string separator)
		{
			return Join(separator);
		}

		public void Sort(Comparison comparison)
		{
			InnerList.Sort(Comparer<object>.Create((lhs, rhs) => comparison(lhs, rhs)));
		}

		// A comparison of any two-parameter callable, its arguments coerced to its parameter types.
		public void Sort(Delegate comparison)
		{
			System.Reflection.ParameterInfo[] ps = comparison.GetType().GetMethod("Invoke").GetParameters();
			Sort((Comparison)((lhs, rhs) => RuntimeServices.UnboxInt32(comparison.DynamicInvoke(RuntimeServices.Coerce(lhs, ps[0].ParameterType), RuntimeServices.Coerce(rhs, ps[1].ParameterType)))));
		}

		public void sort(Comparison comparison)
		{
			Sort(comparison);
		}

		public void sort(Delegate comparison)
		{
			Sort(comparison);
		}

		public void Remove(object value)
		{
			InnerList.Remove(value);
		}

		public void remove(object value)
		{
			Remove(value);
		}

		public void clear()
		{
			Clear();
		}

		// A builtin array of that element type holding these elements.
		public System.Array ToBuiltin(Type type)
		{
			return InnerList.ToArray(type);
		}

	}
}
