// Stand-in of Unity's scripting runtime (Boo.Lang): marks a member whose values are late bound.
using System;

namespace Boo.Lang
{
	[AttributeUsage(AttributeTargets.All)]
	public class DuckTypedAttribute : Attribute
	{
	}
}
