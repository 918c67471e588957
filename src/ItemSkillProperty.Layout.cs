using UnityEngine;

/// <summary>
/// The part of ItemSkillProperty (ItemSkillProperty.cs) that its Draw calls and the first commit lacks.
/// </summary>
public partial class ItemSkillProperty
{
	/// <summary>
	/// Scales the reference layout (the Base rects, made for BaseRect) to r. The value label is
	/// drawn outside the group, so it is placed in the parent's coordinates, centred on
	/// ValBaseRect.x and as wide as its text.
	/// </summary>
	private void AdjustChildrenRect(Rect r)
	{
		float sx = r.width / BaseRect.width;
		float sy = r.height / BaseRect.height;
		apertureStarLabel.rect = ScaleRect(ApStarBaseRect, sx, sy);
		propLabel.rect = ScaleRect(PropBaseRect, sx, sy);
		jobLabel.rect = ScaleRect(JobBaseRect, sx, sy);
		Rect val = ScaleRect(ValBaseRect, sx, sy);
		int width = valLabel.GetWidth();
		valLabel.rect = new Rect(r.x + val.x - width / 2f, r.y + val.y, width, val.height);
	}

	private static Rect ScaleRect(Rect b, float sx, float sy)
	{
		return new Rect(b.x * sx, b.y * sy, b.width * sx, b.height * sy);
	}
}
