using System;
using UnityEngine;

/// <summary>
/// MenuMgr's "trans_horiz": the pushed menu slides in from the right, the popped one back out.
/// </summary>
[Serializable]
public class TransHorMove : Transition
{
	public TransHorMove()
	{
		direction = new Vector2(1, 0);
	}
}
