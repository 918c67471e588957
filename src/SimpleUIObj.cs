using System;

/// <summary>
/// A UIObject with its own text style: Label, Button, ToggleButton and InputBox derive from it, so
/// screens keep mixed lists of them (SimpleUIObj[]).
/// </summary>
[Serializable]
public class SimpleUIObj : UIObject
{
}
