/*
 * Builds and refreshes the city scene's building slots from the seed data for the current city,
 * and adds city-only handling on top of SlotBuildController. Awake sorts the slots and then calls
 * init, which fills each of the SLOT_CNT slots with ground, the wall, a building, or a
 * construction animation for the slot at the head of the building queue. Slot 1 is always the
 * wall: addBuilding, addBuildingAnimation, removeBuilding, addPrestigeAniWithBuilding and hitSlot
 * all branch on it. They share the wallBuildingAni and wallDisBuilding fields, which
 * instantiateWall and addBuildingAnimation set. instantiateBuilding turns a type and level into a
 * prefab plus a sprite child plus level badges.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CityController : SlotBuildController
{
	/// <summary>
	/// Prefab cloned for the palace type in instantiateBuilding.
	/// </summary>
	public GameObject palace;
	/// <summary>
	/// Prefab used as the shell for the palace construction animation.
	/// </summary>
	public GameObject palaceBuildingAni;
	/// <summary>
	/// Prefab cloned by instantiateWall as the shell for slot 1.
	/// </summary>
	public GameObject walls;
	/// <summary>
	/// The sprite child of the current wall, set by instantiateWall. hitSlot looks up its "wall"
	/// child for the hit effect.
	/// </summary>
	private GameObject wallDisBuilding;
	/// <summary>
	/// Construction animation shown on the wall. addBuilding destroys it whenever slot 1 is
	/// rebuilt.
	/// </summary>
	private GameObject wallBuildingAni;

	
	/// <summary>
	/// Slots are read from the seed as "pos0" through "pos32".
	/// </summary>
	[NonSerialized]
	private static int SLOT_CNT = 33;


	public override void Awake()
	{
		// Base setup runs before the camera and slot work below.
		base.Awake();
		
		
		curCamera = GameObject.Find("cityCamera").camera;
		// The camera's pixel rect is captured once, here in Awake.
		viewRect = curCamera.pixelRect;
		
		
		// 슬롯을 정렬.
		sortSlot();
		// sortSlot must run before init, so that the slots are in order when buildings are
		// attached to them.
		init();
		StartCoroutine(GameMain.instance().onLevelLoaded(GameMain.CITY_SCENCE_LEVEL, this));
		
		// The saved scale factor is applied after the buildings exist.
		curScaleFactor = GameMain.instance().getCityScaleFactor();
		actScale();
	}

	/// <summary>
	/// Sends SetState with the given animation name to every placed building of one type. The slot
	/// that is being upgraded is skipped, because it holds a construction animation instead of a
	/// building.
	/// </summary>
	public virtual void setAnimationWithTypeId(int _buildingTypeId, string _animationType)
	{
		HashObject _Seed = GameMain.instance().getSeed();
		HashObject _cityInfo = _Seed["buildings"]["city" + GameMain.instance().getCurCityId()];
		// The value -1 matches no slot index, so when the queue is empty no slot is skipped.
		int _upgradingSlot = -1;
		// Only the first queue element counts as upgrading, and init uses the same rule.
		BuildingQueueMgr.QueueElement _currentElem = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId());
		if (_currentElem != null) _upgradingSlot = _currentElem.slotId;
		HashObject _buildingObj = null;

		for (int i = 0; i < SLOT_CNT; i++)
		{
			_buildingObj = _cityInfo["pos" + i];

			// 설치되어 있는것만 찾음.
			if (_buildingObj == null) continue;

			// 짓는 중인 건물은 제외
			if (_upgradingSlot == i) continue;

			// Element 0 of a slot record is the building type. init reads element 1 as the level.
			int _buildingType = _Global.INT32(_buildingObj[_Global.ap + 0]);

			//건물 타입이 일치하는 경우.
			if (_buildingType == _buildingTypeId)
			{
				// Slot children are named by their index, and each building child under a slot has
				// the same name again.
				Transform _Tile = transform.Find(string.Empty + i);
				if (null != _Tile)
				{
					GameObject _Building = (GameObject)_Tile.Find(string.Empty + i).gameObject;
					if (null != _Building)
					{
						// With DontRequireReceiver, a building that has no SetState handler does
						// not raise an error.
						_Building.SendMessage("SetState", _animationType, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}


	/// <summary>
	/// Rebuilds every slot from the seed, then swaps the map texture. On devices that are not
	/// low-end it also replaces the water and guards overlays. Because old overlays are found and
	/// destroyed by name, calling it again replaces them instead of stacking copies.
	/// </summary>
	public virtual void init()
	{
		HashObject _Seed = GameMain.instance().getSeed();
		HashObject _cityInfo = _Seed["buildings"]["city" + GameMain.instance().getCurCityId()];
		int _upgradingSlot = -1;
		BuildingQueueMgr.QueueElement _currentElem = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId());
		if (_currentElem != null) _upgradingSlot = _currentElem.slotId;

		HashObject _buildingObj = null;
		for (int i = 0; i < SLOT_CNT; i++)
		{
			_buildingObj = _cityInfo["pos" + i];

			// 설치되어 있는것만 찾음.
			if (_buildingObj == null)
			{
				// An empty slot 1 gets a level-0 wall instead of ground, so the wall slot never
				// shows bare ground.
				if (i == 1)		// 1번 슬롯은 성벽
					addBuilding(i, Constant.Building.WALL, 0);
				else
					addBuilding(i, Constant.Building.GROUND, 0);
			}
			else if (_upgradingSlot == i)
			{
				// The slot at the head of the building queue shows a construction animation in
				// place of its current building.
				addBuildingAnimation(i, _Global.INT32(_buildingObj[_Global.ap + 0]));
			}
			else
				addBuilding(i, _Global.INT32(_buildingObj[_Global.ap + 0]), _Global.INT32(_buildingObj[_Global.ap + 1]));
		}

		// The texture index alternates with the city order: order 3 gives 3 % 2 = 1 and "c1_c_1",
		// and order 4 gives 0 and "c2_c_1".
		renderer.material.mainTexture = TextureMgr.instance().LoadTexture("c" + (2 - (GameMain.instance().getCurCityOrder() % 2)) + "" + "_c" + "_" + 1, TextureType.MAP);


		//destroy water layout.
		if (!_Global.IsLowEndProduct())
		{
			Transform _oldWater = transform.Find("water");
			if (_oldWater != null)
			{
				// Destroy only takes effect at the end of the frame. Renaming the object keeps a
				// later Find("water") in the same frame from returning the dying object.
				GameObject.Destroy(_oldWater.gameObject);
				_oldWater.gameObject.name = "Destroyed";
				_oldWater.gameObject.transform.name = "Destroyed";
			}

			// 애니메이션되는 water그림 처리.
			string _waterBgCode = "w" + (2 - (GameMain.instance().getCurCityOrder() % 2)) + "" + "_c" + "_" + 1;
			GameObject _tempWater = TextureMgr.instance().loadAnimationSprite(_waterBgCode, Constant.AnimationSpriteType.Water);

			if (_tempWater != null)
			{
				_tempWater = (GameObject)GameObject.Instantiate(_tempWater);
				_tempWater.name = "water";
				_tempWater.transform.parent = transform;

				// The overlay sits one unit above the map plane, with identity scale relative to
				// this object.
				_tempWater.transform.localPosition = new Vector3(0, 1, 0);
				_tempWater.transform.localRotation = new Quaternion(0, 0, 0, 0);
				_tempWater.transform.localScale = new Vector3(1, 1, 1);
			}
		}//end of if(!Global.IsLowEndProduct())


		if (!_Global.IsLowEndProduct())
		{
			// 애니메이션되는 guards그림 처리.
			//destroy chars layout.
			Transform _oldGuard = transform.Find("guards");
			if (_oldGuard != null)
			{
				// Renamed for the same deferred-destroy reason as the water overlay.
				GameObject.Destroy(_oldGuard.gameObject);
				_oldGuard.gameObject.name = "Destroyed";
				_oldGuard.gameObject.transform.name = "Destroyed";
			}

			string _guardsBgCode = "g" + (2 - (GameMain.instance().getCurCityOrder() % 2)) + "" + "_c" + "_" + 1;
			GameObject _tempGuards = TextureMgr.instance().loadAnimationSprite(_guardsBgCode, Constant.AnimationSpriteType.Character);

			if (_tempGuards != null)
			{
				_tempGuards = (GameObject)GameObject.Instantiate(_tempGuards);
				_tempGuards.name = "guards";
				_tempGuards.transform.parent = transform;

				_tempGuards.transform.localPosition = new Vector3(0, 1, 0);
				_tempGuards.transform.localRotation = new Quaternion(0, 0, 0, 0);
				_tempGuards.transform.localScale = new Vector3(1, 1, 1);
			}
		}//end IsLowEndProduct
	}

	/// <summary>
	/// For slot 1, shows a wall under construction: a level -1 wall that uses the build sprite,
	/// with the wall animation attached at its aniPos1 point. Both branches return null.
	/// </summary>
	public override object addBuildingAnimation(int slotId, int buildingTypeId)
	{
		if (slotId == 1)
		{
			// This addBuilding call first destroys any earlier wallBuildingAni, so the new
			// animation does not leave an orphan behind.
			GameObject _wallTemp = addBuilding(slotId, Constant.Building.WALL, -1);
			Transform effectPosTrans = _wallTemp.transform.Find("aniPos1");
			if (effectPosTrans != null)
			{
				wallBuildingAni = instantiateBuildingAnimation(Constant.Building.WALL);
				// The animation matches this controller's active state, so it stays hidden while
				// the city is inactive.
				wallBuildingAni.SetActiveRecursively(gameObject.active);
				wallBuildingAni.transform.position = effectPosTrans.position;
				wallBuildingAni.transform.parent = _wallTemp.transform;

				wallBuildingAni.name = string.Empty + slotId;

				Transform decTrans = wallBuildingAni.transform.Find("decration");
				GameObject decObj = null;
				if (decTrans != null) decObj = decTrans.gameObject;
				// The animation's decoration renderer is turned off whenever the wall shows it.
				if (decObj != null) decObj.renderer.enabled = false;
			}
			return null;
		}

		base.addBuildingAnimation(slotId, buildingTypeId);
		return null;
	}
	public override GameObject addBuilding(int slotId, int buildingTypeId, int buildingLevel)
	{
		// Any slot-1 rebuild, such as a finished upgrade or a removal, clears the wall
		// construction animation first.
		if (slotId == 1 && wallBuildingAni != null)
		{
			GameObject.Destroy(wallBuildingAni);
			wallBuildingAni = null;
		}
		return base.addBuilding(slotId, buildingTypeId, buildingLevel);
	}
	/// <summary>
	/// For slot 1, prestige effects are spawned on the wall animation and on up to three effectPos
	/// markers under slot "1". If the first effect cannot be created, the method returns before
	/// addPrestigeEffect.
	/// </summary>
	public override void addPrestigeAniWithBuilding(int slotId, int buildingTypeId, int buildingLevel)
	{
		if (slotId == 1)
		{
			if (wallBuildingAni != null)
			{
				GameObject _gameObj = genPrestigeAni(wallBuildingAni.transform);
				if (_gameObj == null) return;

				Transform _findSlot = transform.Find("1");
				for (int i = 0; i < 3; i++)
				{
					Transform effectPos = _findSlot.Find("effectPos" + (i + 1));
					if (effectPos != null)
						genPrestigeAni(effectPos);
				}

			}

			// This call is reached either with no wall animation at all or after the effects above
			// have been placed.
			addPrestigeEffect(slotId, buildingTypeId, buildingLevel);
		}
		else
		{
			base.addPrestigeAniWithBuilding(slotId, buildingTypeId, buildingLevel);
		}
	}
	public override void removeBuilding(int slotId)
	{
		// The wall slot is never emptied. Removing it resets it to a level-0 wall.
		if (slotId == 1)
			addBuilding(1, Constant.Building.WALL, 0);
		else
			base.removeBuilding(slotId);
	}
	/// <summary>
	/// Returns a new slot object for the given type, or null when a regular building has no sprite
	/// for its level. Ground and wall get their own paths. Every other type is cloned from the
	/// palace or normal prefab, gets its sprite, and has its level badge set.
	/// </summary>
	protected override GameObject instantiateBuilding(int buildingTypeId, int level)
	{
		GameObject _tempBuilding = null;
		GameObject _building = null;

		if (buildingTypeId == Constant.Building.GROUND)
		{
			_building = (GameObject)GameObject.Instantiate(groundSlot);


			GameObject _ground = TextureMgr.instance().loadAnimationSprite(("c1" + "_" + 999 + "_" + 1 + "_" + 1), Constant.AnimationSpriteType.Building);
			if (_ground != null)
			{
				_ground = (GameObject)GameObject.Instantiate(_ground);
				_ground.name = "building";
				_ground.transform.parent = _building.transform;

				_ground.transform.localPosition = new Vector3(0, 0, 0);
				_ground.transform.localRotation = new Quaternion(0, 0, 0, 0);
				_ground.transform.localScale = new Vector3(1, 1, 1);
			}
		}
		else if (buildingTypeId == Constant.Building.WALL)
		{
			_building = instantiateWall(level);
		}
		else
		{
			if (buildingTypeId == Constant.Building.PALACE)
			{
				_building = (GameObject)GameObject.Instantiate(palace);
			}
			else
			{
				_building = (GameObject)GameObject.Instantiate(normalBuilding);
			}

			string _animationCode = Building.instance().getBuildingImgName(GameMain.instance().getCurCityOrder(), buildingTypeId, level);

			// On low-end devices, barracks and academy load a "_noani" variant of their sprite
			// name.
			if (buildingTypeId == Constant.Building.BARRACKS || buildingTypeId == Constant.Building.ACADEMY)
				if (_Global.IsLowEndProduct()) _animationCode += "_noani";

			_tempBuilding = TextureMgr.instance().loadAnimationSprite(_animationCode, Constant.AnimationSpriteType.Building);

			if (_tempBuilding != null)
			{
				_tempBuilding = (GameObject)GameObject.Instantiate(_tempBuilding);
				_tempBuilding.transform.position = _building.transform.position;
				_tempBuilding.name = "building";
				_tempBuilding.transform.parent = _building.transform;

				_tempBuilding.transform.localPosition = new Vector3(0, 0, 0);
				_tempBuilding.transform.localRotation = new Quaternion(0, 0, 0, 0);
				_tempBuilding.transform.localScale = new Vector3(1, 1, 1);
			}
			else
			{
				// Without a sprite the shell is discarded, and callers receive null instead of an
				// empty building.
				GameObject.Destroy(_building);
				_building = null;
				Debug.Log("this building has no sprite, buildingType : " + buildingTypeId + " level : " + level);
				return _building;
			}


			//디폴트로 붙어있는 레벨 처리..			
			GameObject levelTexture = _building.transform.Find("level").gameObject;
			// Prestige data maps the stored level to the level shown and a prestige count.
			HashObject _pData = GDS_Building.instance().getPrestigeDataFromRealLv(buildingTypeId, level);
			int _prestige = System.Convert.ToInt32(_pData["prestige"].Value);
			int _realLv = System.Convert.ToInt32(_pData["level"].Value);

			// The level is split into its two decimal digits, so real level 27 gives hLv 2 and lLv
			// 7.
			int hLv = _realLv / 10;
			int lLv = _realLv % 10;

			int _levelPosY = 1;
			Vector3 _levelPos;
			_levelPos = levelTexture.transform.localPosition;
			_levelPos.y = _levelPosY;
			levelTexture.transform.localPosition = _levelPos;
			showLevelObj(levelTexture, hLv, lLv, _prestige);
		}//end of real building.

		return _building;
	}
	/// <summary>
	/// Builds the wall for a level. Level -1 uses the build sprite, level 0 uses a fixed sprite,
	/// and higher levels use the per-city name. Level badges are added only when the level is not
	/// -1.
	/// </summary>
	private GameObject instantiateWall(int newLevel)
	{
		GameObject _wall = (GameObject)GameObject.Instantiate(walls);
		GameObject _building = null;

		GameObject _tempWall = null;
		if (newLevel == -1)
			_tempWall = TextureMgr.instance().loadAnimationSprite("c1_" + Constant.Building.WALL + "_build", Constant.AnimationSpriteType.Building);
		else if (newLevel == 0)
			_tempWall = TextureMgr.instance().loadAnimationSprite("c1_19_0_1", Constant.AnimationSpriteType.Building);
		else
		{
            string imgName = Building.instance().getBuildingImgName(GameMain.instance().getCurCityOrder(), Constant.Building.WALL, newLevel);
            _tempWall = TextureMgr.instance().loadAnimationSprite(imgName, Constant.AnimationSpriteType.Building);
		}

		if (_tempWall != null)
		{
			_tempWall = (GameObject)GameObject.Instantiate(_tempWall);
			_tempWall.transform.parent = _wall.transform;
			_tempWall.name = "building";

			_tempWall.transform.localPosition = new Vector3(0, 0, 0);
			_tempWall.transform.localRotation = new Quaternion(0, 0, 0, 0);
			_tempWall.transform.localScale = new Vector3(1, 1, 1);

			// Remembered here so that hitSlot can find the current wall sprite.
			wallDisBuilding = _tempWall;
			_building = _tempWall;
		}
		else
		{
			// If no sprite is found, the prefab's placeholder "building" child is removed and the
			// bare shell is returned without badges.
			GameObject.Destroy(_wall.transform.Find("building").gameObject);
			return _wall;
		}

		//_wallLv 표시..
		for (int i = 1; i <= 3; i++)
		{
			if (newLevel != -1)
			{
				_building = _wall.transform.Find("levelPos" + (i)).gameObject;
				HashObject _pData = GDS_Building.instance().getPrestigeDataFromRealLv(Constant.Building.WALL, newLevel);
				int _prestige = System.Convert.ToInt32(_pData["prestige"].Value);
				int _realLv = System.Convert.ToInt32(_pData["level"].Value);


				int hLv = _realLv / 10;
				int lLv = _realLv % 10;

				GameObject shield = TextureMgr.instance().loadAnimationSprite("Shield", Constant.AnimationSpriteType.Decoration);
				if (shield != null)
				{
					shield = (GameObject)GameObject.Instantiate(shield);
					shield.name = "Shield";
					shield.transform.parent = _building.transform;

					shield.transform.localPosition = new Vector3(0, 0, 0);
					shield.transform.localRotation = new Quaternion(0, 0, 0, 0);
					shield.transform.localScale = new Vector3(1, 1, 1);
				}

				GameObject lowLevel = TextureMgr.instance().loadAnimationSprite("lv" + (lLv), Constant.AnimationSpriteType.Decoration);
				if (lowLevel != null)
				{
					lowLevel = (GameObject)GameObject.Instantiate(lowLevel);
					lowLevel.name = "level_l";
					lowLevel.transform.parent = _building.transform;

					lowLevel.transform.localPosition = new Vector3(0, 1, 0);
					lowLevel.transform.localRotation = new Quaternion(0, 0, 0, 0);
					lowLevel.transform.localScale = new Vector3(1, 1, 1);
				}

				GameObject hLevel = null, prestigeStarLevel = null;
				// With two digits, the units digit moves to x = 0.11 and the tens digit is placed
				// at x = -0.11, side by side.
				if (hLv > 0)
				{
					float posX = 0.11f;
					Vector3 pos;
					pos = lowLevel.transform.localPosition;
					pos.x = posX;
					lowLevel.transform.localPosition = pos;

					hLevel = TextureMgr.instance().loadAnimationSprite("lv" + hLv, Constant.AnimationSpriteType.Decoration);

					if (hLevel != null)
					{
						hLevel = (GameObject)GameObject.Instantiate(hLevel);
						hLevel.name = "level_h";
						hLevel.transform.parent = _building.transform;

						hLevel.transform.localPosition = new Vector3(-0.11f, 1, 0);
						hLevel.transform.localRotation = new Quaternion(0, 0, 0, 0);
						hLevel.transform.localScale = new Vector3(1, 1, 1);
					}
				}
				//end of hLv > 0

				//업적레벨.
				if (_prestige > 0)
				{
					float posZ = -0.12f;
					Vector3 pos;
					pos = lowLevel.transform.localPosition;
					pos.z = posZ;
					lowLevel.transform.localPosition = pos;


					// 10레벨이 존재할 때는 10레벨 주사위 뒤쪽으로 생성.
					if (hLevel != null)
					{
						posZ = -0.12f;
						pos = hLevel.transform.localPosition;
						pos.z = posZ;
						hLevel.transform.localPosition = pos;
					}

					prestigeStarLevel = TextureMgr.instance().loadAnimationSprite("Star" + _prestige, Constant.AnimationSpriteType.Decoration);

					if (prestigeStarLevel != null)
					{
						prestigeStarLevel = (GameObject)GameObject.Instantiate(prestigeStarLevel);
						prestigeStarLevel.name = "prestigeLv";
						prestigeStarLevel.transform.parent = _building.transform;

						prestigeStarLevel.transform.localPosition = new Vector3(0, 1, 0);
						prestigeStarLevel.transform.localRotation = new Quaternion(0, 0, 0, 0);
						prestigeStarLevel.transform.localScale = new Vector3(1, 1, 1);
					}
				}
				//end of pLv > 0
			}
		}//end of i loop.


		return _wall;
	}
	/// <summary>
	/// A hit on any object whose name starts with "collider" counts as a hit on the wall, and the
	/// effect goes to the wall sprite as slot 1.
	/// </summary>
	public override void hitSlot(RaycastHit raycastHit)
	{
		if (raycastHit.transform.name.StartsWith("collider"))
		{
			GameObject wall = (GameObject)wallDisBuilding.transform.Find("wall").gameObject;
			addHitEffect(wall, 1);
		}
		else
			base.hitSlot(raycastHit);
	}
	/// <summary>
	/// Only the palace gets its own construction-animation prefab and sprite. Every other type uses
	/// the base animation.
	/// </summary>
	protected override GameObject instantiateBuildingAnimation(int buildingTypeId)
	{
		GameObject _animation;

		if (buildingTypeId == Constant.Building.PALACE)
		{
			GameObject _animationSlot = (GameObject)GameObject.Instantiate(palaceBuildingAni) as GameObject;
			GameObject _aniationSprite = TextureMgr.instance().loadAnimationSprite("b_ani2_bg", Constant.AnimationSpriteType.BuildingAnimation);

			if (_aniationSprite != null)
			{
				_aniationSprite = (GameObject)GameObject.Instantiate(_aniationSprite);
				_aniationSprite.name = "building";
				_aniationSprite.transform.parent = _animationSlot.transform;

				_aniationSprite.transform.localPosition = new Vector3(0, 0, 0);
				_aniationSprite.transform.localRotation = new Quaternion(0, 0, 0, 0);
				_aniationSprite.transform.localScale = new Vector3(1, 1, 1);
			}

			_animation = (GameObject)_animationSlot;
		}
		else
		{
			_animation = base.instantiateBuildingAnimation(buildingTypeId);
		}

		return _animation;
	}

	protected virtual void Start()
	{
		StartCoroutine(WaitAndWarnning(5f));
	}
	/// <summary>
	/// Five seconds after Start, this checks whether Google services are available and shows the
	/// native error dialog if they are not.
	/// </summary>
	IEnumerator WaitAndWarnning(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		if (!NativeCaller.IsGoogleServiceAvailable())
			NativeCaller.ShowGoogleErrorDialog();
	}
}
