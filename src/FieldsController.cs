/*
 * Builds and updates the field scene for the current city. Awake sets up the camera, sorts slots
 * and calls init. init clears the field slots, then fills them from the seed: one slot for each
 * field that the highest palace level unlocks. It also sets the castle sprite, the background
 * texture and, except on low-end devices, animated water. Field slots use ids from 100 upward.
 * groundCnt tracks how many are shown, so onCastleLevelChanged can add only the newly unlocked
 * empty grounds. Raycast hits on the castle are sent to CASTLE_SLOT_ID instead of a normal slot.
 */
using UnityEngine;

[System.Serializable]
public class FieldsController : SlotBuildController
{
    /// <summary>
    /// Serves both as the castle child object's name and as the slot id passed to the hit effect.
    /// </summary>
    [System.NonSerialized] public static int CASTLE_SLOT_ID = 1000;

    public GameObject castle;

    /// <summary>
    /// Number of field slots currently shown; it only ever grows after init.
    /// </summary>
    private int groundCnt;

    public override void Awake()
    {
        base.Awake();
        // 카메라를 붙이지 않은 경우
        curCamera = GameObject.Find("fieldCamera").camera;
        // Must follow the camera lookup, since the view rect comes from that camera's pixel rect.
        viewRect = curCamera.pixelRect;
        sortSlot();
        init();
        
        // The scale factor is applied only after init has created the slot objects.
        StartCoroutine_Auto(GameMain.instance().onLevelLoaded(GameMain.FIELD_SCENCE_LEVEL, this));

        curScaleFactor = (GameMain.instance() as GameMain).getFieldScaleFactor();
        actScale();
    }

    public virtual void init()
    {
        //destroy갯수가 성공 못하는 경우를 대비에 여유분으로 40개를 지워아함.
        for (int i = 100; i < 140; ++i)
        {
            // These ids cover slots 100 to 139, whatever groundCnt turns out to be.
            destroyOldBuilding(i);
        }

        
        HashObject seed = GameMain.instance().getSeed();
        HashObject buildings = seed["buildings"]["city" + GameMain.instance().getCurCityId()];

        // The unlocked field count depends on the city's highest palace level, not on any single
        // palace.
        int maxPalaceLv = Building.instance().getMaxLevelForType(Constant.Building.PALACE, GameMain.instance().getCurCityId());

        groundCnt = GDS_Building.instance().getBuildingEffect(Constant.Building.PALACE, maxPalaceLv, Constant.BuildingEffectType.EFFECT_TYPE_UNLOCK_FIELD_COUNT);

        // -1 means no slot is being upgraded.
        int upgradingSlotId = -1;
        // Only the head of the building queue is checked, so at most one slot gets the upgrade
        // animation.
        BuildingQueueMgr.QueueElement qEle = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId());
        if (qEle != null)
            upgradingSlotId = qEle.slotId;
            
        HashObject b;
        int pos;

        for (int i = 0; i < groundCnt; ++i)
        {
            // For groundCnt 3, this fills slots 100, 101 and 102.
            pos = 100 + i;
            destroyOldBuilding (pos);

            b = buildings ["pos" + pos];

            // A slot with no seed entry is shown as empty unlocked ground at level 0.
            if (b == null)
            {
                //unlock
                addBuilding(pos, Constant.Building.GROUND, 0);
                continue;
            }

            // Index ap+0 holds the building type and ap+1 its level; an upgrading slot gets the
            // animation with the type only.
            if (upgradingSlotId == pos)
                addBuildingAnimation(pos, _Global.INT32 (b [_Global.ap + 0]));
            else
                addBuilding(pos, _Global.INT32 (b [_Global.ap + 0]), _Global.INT32 (b [_Global.ap + 1]));
        }

        // Palace level
        changeCastleDisplay(getCastleLevel(buildings));

        // background texture
        this.renderer.material.mainTexture = (Texture)TextureMgr.instance().LoadTexture("c" + (2 - GameMain.instance().getCurCityOrder() % 2) + "_f_1", TextureType.MAP);

        // The water sprite name follows the same parity rule as the background: 2 - order % 2
        // gives 2 for even city orders and 1 for odd ones.
        if(!_Global.IsLowEndProduct())
        {
            Transform w = this.transform.Find("water");
            if(w != null)
            {
                // Destroy takes effect only at the end of the frame, so the old object is renamed
                // to keep later Find("water") calls from returning it.
                Destroy(w.gameObject);
                w.gameObject.name = "Destroyed";
                w.gameObject.transform.name = "Destroyed";
            }
            GameObject wobj = TextureMgr.instance().loadAnimationSprite("w" + (2 - GameMain.instance().getCurCityOrder() % 2) + "_f_1", Constant.AnimationSpriteType.Water);
            if(wobj != null)
            {
                wobj = Instantiate(wobj) as GameObject;
                wobj.name = "water";
                wobj.transform.parent = this.transform;
                wobj.transform.localPosition = new Vector3(0, 1, 0);
                wobj.transform.localRotation = new Quaternion(0, 0, 0, 0);
                wobj.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    protected override GameObject instantiateBuilding (int buildingTypeId, int level)
    {
        GameObject building = null;
        // Empty ground uses the groundSlot prefab with one fixed sprite; every other type uses
        // normalBuilding with a sprite chosen by city order, type and level.
        if (buildingTypeId == Constant.Building.GROUND)
        {
            building = Instantiate(groundSlot) as GameObject;
            GameObject buildingObj = TextureMgr.instance().loadAnimationSprite("c1_999_1_1", Constant.AnimationSpriteType.Building);
            buildingObj = Instantiate(buildingObj) as GameObject;
            
            buildingObj.name = "building";
            
            buildingObj.transform.parent = building.transform;
            buildingObj.transform.localPosition = new Vector3(0, 0, 0);
            buildingObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            buildingObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            building = Instantiate(normalBuilding) as GameObject;

            string sprite = Building.instance().getBuildingImgName(GameMain.instance().getCurCityOrder(), buildingTypeId, level);
            GameObject buildingObj = TextureMgr.instance().loadAnimationSprite(sprite, Constant.AnimationSpriteType.Building);
            if(buildingObj != null)
            {
                buildingObj = Instantiate(buildingObj) as GameObject;

                // instantiate display object
                buildingObj.name = "building";

                buildingObj.transform.parent = building.transform;
                buildingObj.transform.localPosition = new Vector3(0, 0, 0);
                buildingObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
                buildingObj.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                // When the sprite fails to load, the bare prefab is returned without its level
                // badge.
                return building;
            }

            GameObject buildingLevel = building.transform.Find("level").gameObject ; 
            
            // The stored real level is converted into a prestige tier and a displayed level.
            HashObject prestigeData = GDS_Building.instance().getPrestigeDataFromRealLv(buildingTypeId, level);
            int prestige = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(prestigeData["prestige"].Value);
            int lv = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(prestigeData["level"].Value);
            // For a displayed level of 23, first is 2 and second is 3.
            int first = lv/10;     //10단위 숫자
            int second = lv%10;    //1단위 숫자
            
            showLevelObj(buildingLevel, first, second, prestige);
        }

        return building;
    }

    public override void hitSlot(RaycastHit raycastHit)
    {
        // The castle is recognised by its transform name, because it has no slot id of its own.
        if(raycastHit.transform.name == "CastleBuilding")
        {
            addHitEffect(raycastHit.transform.gameObject, CASTLE_SLOT_ID);
        }
        else
        {
            base.hitSlot(raycastHit);
        }
    }

    private void changeCastleDisplay(int level)
    {
        /*
         * slot_normal 에서 CastleBuilding 로 이름 변경
         * slot_normal 에 있던 info 가 castle 은 없기 때문에 name 을 가져 올 수 없음
         * info 를 가져오면 "캐슬" name 을 따로 얻을 수 있음
         * 캐슬은 따로 id 가 없기 때문에 따로 처리가 필요함
         * */
        string sprite = Building.instance().getCastleImgNameForField(GameMain.instance().getCurCityOrder(), level);
        GameObject castleObj = TextureMgr.instance().loadAnimationSprite(sprite, Constant.AnimationSpriteType.Building);

        // If the sprite fails to load, the existing castle display stays in place.
        if(castleObj != null)
        {
            // The old child and its replacement share the name CASTLE_SLOT_ID, and the old one
            // lingers until the frame ends.
            Destroy(castle.transform.Find(CASTLE_SLOT_ID + "").gameObject);

            castleObj = Instantiate(castleObj) as GameObject;

            // instantiate display object
            castleObj.name = CASTLE_SLOT_ID + "";

            castleObj.transform.parent = castle.transform;
            castleObj.transform.localPosition = new Vector3(0, 0, 0);
            castleObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            castleObj.transform.localScale = new Vector3(1, 1, 1);
        }

    }

    private int getCastleLevel (HashObject buildings)
    {
        // The castle is the building at pos0; its level sits at index ap+1.
        return _Global.INT32(buildings["pos0"][_Global.ap + 1]);
    }
    
    public virtual void onCastleLevelChanged (int newLevel)
    {
        changeCastleDisplay(newLevel);
        
        //castle level에 따라 Ground 갯수 풀어주는 로직
        int newGroundCnt = GDS_Building.instance().getBuildingEffect(Constant.Building.PALACE, newLevel, Constant.BuildingEffectType.EFFECT_TYPE_UNLOCK_FIELD_COUNT);
        // Fields are only ever added, never removed, when the count drops. For groundCnt 4 and a
        // new count of 6, ground is added at slots 104 and 105.
        if (newGroundCnt > groundCnt)
        {
            for (int i = groundCnt; i < newGroundCnt; ++i)
                addBuilding(100 + i, Constant.Building.GROUND, 0);
            
            groundCnt = newGroundCnt;
        }
    }
}
