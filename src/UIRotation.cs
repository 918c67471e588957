using System;

/// <summary>
/// The rotation a screen part may be drawn with; the screens only keep it as a field.
/// </summary>
[Serializable]
public class UIRotation
{
}
