using System;
using UnityEngine;

/// <summary>
/// Draws a part turned by currentAngle (degrees, clockwise) about a pivot (createPivotPoint: 1..9
/// as a phone keypad over its rect, 5 the centre, the default). init(obj, mode, direction, begin,
/// angle): playEffect starts at begin and turns by angle, down for direction 1, up for 0; mode 1
/// turns rotateMultiple degrees a second (updateEffect), mode 2 stands at the end at once.
/// setBeginAndRotateAngle starts a new turn from there.
/// </summary>
[Serializable]
public class Rotate : UIEffect
{
	public float currentAngle;
	public int rotateMultiple = 90;
	protected int mode;
	protected int rotateDirection;
	protected float beginAngle;
	protected float rotateAngle;
	protected int pivotPoint = 5;

	public virtual void init(UIObject obj, int mode, int direction, float beginAngle, float rotateAngle)
	{
		target = obj;
		this.mode = mode;
		rotateDirection = direction;
		this.beginAngle = beginAngle;
		this.rotateAngle = rotateAngle;
		currentAngle = beginAngle;
	}

	public virtual void createPivotPoint(int point)
	{
		pivotPoint = point;
	}

	public virtual void setRotateDirection(int direction)
	{
		rotateDirection = direction;
	}

	public virtual void setBeginAndRotateAngle(float begin, float angle)
	{
		beginAngle = begin;
		rotateAngle = angle;
		playEffect();
	}

	private float EndAngle
	{
		get { return rotateDirection == 1 ? beginAngle - rotateAngle : beginAngle + rotateAngle; }
	}

	public override void playEffect()
	{
		base.playEffect();
		currentAngle = mode == 2 ? EndAngle : beginAngle;
		if (mode == 2)
			direction = 0;
	}

	public override void updateEffect()
	{
		if (direction == 0)
			return;
		float step = rotateMultiple * (Time.time - lastTime);
		lastTime = Time.time;
		currentAngle = Mathf.MoveTowards(currentAngle, EndAngle, step);
		if (currentAngle == EndAngle)
			direction = 0;
	}

	public override void drawItems()
	{
		if (target == null)
			return;
		Rect r = target.rect;
		int p = Mathf.Clamp(pivotPoint, 1, 9) - 1;
		Vector2 pivot = GUIUtility.GUIToScreenPoint(new Vector2(r.x + r.width * (p % 3) / 2, r.y + r.height * (p / 3) / 2));
		Matrix4x4 matrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.AngleAxis(currentAngle, Vector3.forward), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * matrix;
		target.Draw();
		GUI.matrix = matrix;
	}
}
