using System;

namespace UILayout
{
	/// <summary>
	/// Names the element that stands for a frame class in layout files, when it is not the class name
	/// (UIMenu is written &lt;Menu&gt;).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class UIFrameLayoutAttribute : Attribute
	{
		public string TypeName;
	}
}
