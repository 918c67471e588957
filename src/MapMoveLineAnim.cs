/*
 * Controls the visibility of a march's route line from the state MapMoveAnimMgr pushes into it:
 * the line shows only while active on the world scene, stays visible when moving or fighting,
 * flips once when returning, and hides in every other state.
 */
using UnityEngine;

public class MapMoveLineAnim : MonoBehaviour {
	public MapMoveAnim.MoveState m_State;
	public int loopCnt=-1;
	float time;
	int delta=1;
	int curFrameIndex=1;
	bool isOver=false;
	Vector2 toCoor=new Vector2(0,0);
	bool ifShowDefendingIcon;
	HashObject seed;
	public float frameRate;
	public bool isEncamped;
	int MarchId;
	bool isAttack=false;
	public bool isactive=false;
	public bool isChangeVir=false;
	
	public virtual void Start () {
		m_State=MapMoveAnim.MoveState.Moving;
		toCoor=new Vector2(0,0);
		frameRate=12;
		seed = GameMain.instance().getSeed();
		ifShowDefendingIcon=true;
		isactive=true;
		isChangeVir=false;
		isAttack=false;
	}
	
	public virtual void Update(){
		if(GameMain.instance()==null)
			return;
		// The renderer is re-enabled each frame here, and the default branch below can hide it
		// again.
		if(!isactive||GameMain.instance().getScenceLevel()!=GameMain.WORLD_SCENCE_LEVEL){
			this.renderer.enabled=false;
			return;
		}
		else
			this.renderer.enabled=true;
		isEncamped=false;
		switch(m_State){
			case MapMoveAnim.MoveState.Moving:{				
				return ;
			}
			case MapMoveAnim.MoveState.Fighting:{
				return ;
			}
			case MapMoveAnim.MoveState.Returning:{
				// isChangeVir makes the 180° turn about z happen only once, rather than flipping
				// the line back and forth every frame.
				if(!isChangeVir){
					isChangeVir=true;
					this.gameObject.transform.Rotate(0,0,180);
				}
				break;
			}
			// Every state not handled above, such as Defending, hides the line.
			default:{
				this.renderer.enabled=false;
				break;
			}
			
		}
	}
	
	public virtual MapMoveAnim.MoveState getMoveState(){return m_State;}
	public virtual void setMoveState(MapMoveAnim.MoveState state){m_State=state;}
	public virtual void setAttackFlag(bool state){isAttack=state;}
	public virtual void setMarchid(int mid){MarchId=mid;}
}
