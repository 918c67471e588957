using System;
using Boo.Lang;

/// <summary>
/// Asks before a march that needs a warning; confirming closes the dialog and runs the march.
/// </summary>
[Serializable]
public class MarchConfirmDialog : ConfirmDialog
{
	public virtual void SetContent(string content, ICallable onConfirm)
	{
		SetAction(content, string.Empty, onConfirm, null, true);
	}
}
