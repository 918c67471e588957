// Stand-in of Unity's scripting runtime (Boo.Lang): Boo's hash literal, a Hashtable.
using System.Collections;

namespace Boo.Lang
{
	public class Hash : Hashtable
	{
	}
}
