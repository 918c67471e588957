// Stand-in of Unity's scripting runtime (UnityScript.Lang): UnityScript's global functions.
namespace UnityScript.Lang
{
	public class UnityBuiltins
	{
		public static float parseFloat(float value)
		{
			return value;
		}

		public static float parseFloat(double value)
		{
			return (float)value;
		}
	}
}
