using System;

/// <summary>
/// A Linker drawn as a button (the in-game help link).
/// </summary>
[Serializable]
public class LinkButton : Linker
{
}
