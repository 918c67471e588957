// Stand-in of Unity's scripting runtime (Boo.Lang.Runtime): the services that compiled UnityScript
// calls on late-bound values: coercion, equality, truth, unboxing and string concatenation.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public class RuntimeServices
	{
		// The value as toType: itself when it already is one, a builtin array for a UnityScript Array,
		// a promoted number, or the result of an implicit conversion operator; otherwise unchanged
		// (the caller's cast then fails).
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			UnityScript.Lang.Array array = value as UnityScript.Lang.Array;
			if (array != null && toType.IsArray)
				return array.ToBuiltin(toType.GetElementType());
			if (IsPromotable(Convert.GetTypeCode(value)) && !toType.IsEnum && IsPromotable(Type.GetTypeCode(toType)))
				return Convert.ChangeType(value, toType);
			MethodInfo op = FindImplicit(value.GetType(), toType);
			return op != null ? op.Invoke(null, new object[] { value }) : value;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
				return true;
			// Engine objects that are destroyed answer Equals(null) with true.
			if (lhs == null)
				return rhs.Equals(null);
			if (rhs == null)
				return lhs.Equals(null);
			TypeCode lc = Convert.GetTypeCode(lhs);
			TypeCode rc = Convert.GetTypeCode(rhs);
			if (IsNumeric(lc) && IsNumeric(rc))
			{
				if (lc >= TypeCode.Single || rc >= TypeCode.Single)
					return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
				return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
			}
			System.Array la = lhs as System.Array;
			System.Array ra = rhs as System.Array;
			if (la != null && ra != null)
				return op_Equality(la, ra);
			return lhs.Equals(rhs);
		}

		// Arrays are equal when they hold equal elements.
		public static bool op_Equality(System.Array lhs, System.Array rhs)
		{
			if (lhs == rhs)
				return true;
			if (lhs == null || rhs == null || lhs.Length != rhs.Length)
				return false;
			for (int i = 0; i < lhs.Length; i++)
			{
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i)))
					return false;
			}
			return true;
		}

		// null, false, zero and "" are false; an object with an implicit conversion to bool (an
		// engine object) answers through it; any other object is true.
		public static bool ToBool(object value)
		{
			if (value == null)
				return false;
			if (value is bool)
				return (bool)value;
			string s = value as string;
			if (s != null)
				return s.Length > 0;
			if (IsNumeric(Convert.GetTypeCode(value)))
				return Convert.ToDouble(value) != 0;
			MethodInfo op = FindImplicit(value.GetType(), typeof(bool));
			return op == null || (bool)op.Invoke(null, new object[] { value });
		}

		public static bool UnboxBoolean(object value)
		{
			return value is bool ? (bool)value : Promotable(value).ToBoolean(null);
		}

		public static int UnboxInt32(object value)
		{
			return value is int ? (int)value : Promotable(value).ToInt32(null);
		}

		public static long UnboxInt64(object value)
		{
			return value is long ? (long)value : Promotable(value).ToInt64(null);
		}

		public static float UnboxSingle(object value)
		{
			return value is float ? (float)value : Promotable(value).ToSingle(null);
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return lhs + rhs;
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return lhs + rhs;
		}

		// Only numbers (and bool, char) unbox into another primitive.
		static IConvertible Promotable(object value)
		{
			IConvertible c = (IConvertible)value;
			if (!IsPromotable(c.GetTypeCode()))
				throw new InvalidCastException("Cannot unbox " + value.GetType() + " to a number");
			return c;
		}

		static bool IsPromotable(TypeCode code)
		{
			return code >= TypeCode.Boolean && code <= TypeCode.Decimal;
		}

		static bool IsNumeric(TypeCode code)
		{
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}

		static MethodInfo FindImplicit(Type from, Type to)
		{
			foreach (Type t in new Type[] { from, to })
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
				{
					if (m.Name == "op_Implicit" && to.IsAssignableFrom(m.ReturnType) && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
						return m;
				}
			}
			return null;
		}
	}
}
