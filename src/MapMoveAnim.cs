using UnityEngine;

/// <summary>
/// The marker of a march on the world map. MapMoveAnimMgr places and turns it and sets its state;
/// it shows only in the world scene while its march is active.
/// </summary>
public class MapMoveAnim : MonoBehaviour
{
	public enum MoveState
	{
		Moving,
		Fighting,
		Returning,
		Defending,
		Surveying
	}

	public MoveState m_State = MoveState.Moving;
	public bool isactive = true;
	public int marchId;
	// The tile the march heads for.
	public Vector2 toCoor;

	public virtual void Update()
	{
		if (GameMain.instance() == null)
			return;
		renderer.enabled = isactive && GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL;
	}

	public virtual void setMoveState(MoveState state)
	{
		m_State = state;
	}

	public virtual void setMarchid(int mid)
	{
		marchId = mid;
	}

	public virtual void setToCoor(float x, float y)
	{
		toCoor = new Vector2(x, y);
	}
}
