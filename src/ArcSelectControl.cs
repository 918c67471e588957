using System;
using UnityEngine;
using Boo.Lang;

/// <summary>
/// A wheel of choices laid along an arc (the categories of the arm and stone lists); the selected
/// one turns to the top. A tap on a choice selects it and calls OnTouchEnd with its index;
/// SetCurrentItem selects without calling. Items are tile names of SPT when UseTile, else texts.
/// </summary>
[Serializable]
public class ArcSelectControl : UIObject, ITouchable
{
	// The choices (prefab data); one per arm category or stone colour.
	public string[] Items = new string[] { "0", "1", "2", "3", "4" };
	public TileSprite SPT;
	public bool UseTile;
	public Action<int> OnTouchEnd;
	public bool DisableInput;
	// Degrees between two choices, their size and how many choices the wheel turns a second.
	public float StepAngle = 30f;
	public float ItemSize = 64f;
	public float TurnSpeed = 4f;

	private int current;
	// Where the wheel stands, in choices; it turns toward current.
	private float turn;
	private ICallable activated;

	public override void Init()
	{
		current = 0;
		turn = 0;
	}

	public override void Update()
	{
		turn = Mathf.MoveTowards(turn, current, Time.deltaTime * TurnSpeed);
	}

	public virtual int CurrentItem
	{
		get { return current; }
	}

	public virtual void SetCurrentItem(int index)
	{
		if (index >= 0 && index < Items.Length)
			current = index;
	}

	/// <summary>
	/// Ends a turn at once (the screen is left).
	/// </summary>
	public virtual void Stop()
	{
		turn = current;
	}

	// The choices sit on a circle whose centre lies below the control's middle.
	private Rect ItemRect(int index)
	{
		float radius = rect.height;
		float angle = (90f - StepAngle * (index - turn)) * Mathf.Deg2Rad;
		float cx = rect.width / 2 + radius * Mathf.Cos(angle);
		float cy = rect.height + ItemSize / 2 - radius * Mathf.Sin(angle);
		float size = index == current ? ItemSize * 1.25f : ItemSize;
		return new Rect(cx - size / 2, cy - size / 2, size, size);
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		prot_calcScreenRect();
		GUI.BeginGroup(rect);
		for (int i = 0; i < Items.Length; i++)
		{
			Rect r = ItemRect(i);
			if (UseTile && SPT != null)
				SPT.GetTile(Items[i]).Draw(r);
			else
				GUI.Label(r, Items[i]);
			if (!DisableInput && GUI.Button(r, string.Empty, GUIStyle.none) && i != current)
			{
				current = i;
				if (OnTouchEnd != null)
					OnTouchEnd(i);
			}
		}
		GUI.EndGroup();
		if (activated != null)
			activated.Call(new object[] { this });
		return -1;
	}

	public override void OnPopOver()
	{
		OnTouchEnd = null;
	}

	public virtual string GetName()
	{
		return "arc";
	}

	public virtual bool IsVisible()
	{
		return visible;
	}

	public virtual Rect GetAbsoluteRect()
	{
		return ScreenRect;
	}

	public virtual int GetZOrder()
	{
		return 3;
	}

	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		this.activated = activated;
	}
}
