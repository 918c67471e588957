using System;
using System.Collections.Generic;
using JasonReflection;

/// <summary>
/// The alliance's MVPs in a chat reply (data.mvp = {"dat": [user id...]}).
/// </summary>
[Serializable]
public class MVPArray
{
	[JasonData("dat")]
	public List<int> dat = new List<int>();
}
