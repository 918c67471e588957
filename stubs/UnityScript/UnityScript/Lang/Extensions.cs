// Stand-in of Unity's scripting runtime (UnityScript.Lang): the length property that UnityScript
// gives builtin arrays and strings.
namespace UnityScript.Lang
{
	public class Extensions
	{
		public static int get_length(System.Array a)
		{
			return a.Length;
		}

		public static int get_length(string s)
		{
			return s.Length;
		}
	}
}
