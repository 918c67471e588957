/*
 * Manages a camera-panned and scaled view of building slots. Child transforms whose names contain
 * "PosSlot" mark slot positions. Buildings and animations are cloned at those positions, parented
 * to this transform and renamed to the bare slot number, which is how destroyOldBuilding,
 * showDecration and hitSlot find them later. Drags move the camera through edgeCheck, which keeps
 * the leftTop and rightBottom markers beyond the screen edges, and a released drag keeps gliding
 * in Update. FadeInAndOut effects held in effectList are advanced each frame, and the shared
 * hitEffect reports a finished tap back to GameMain.onHitSlot.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SlotBuildController : GestureController, FadeInAndOutDelegate
{
    /// <summary>
    /// Static, so every instance shares one tap effect. It is created lazily in addHitEffect, and
    /// its delegate is set only at creation, so it is whichever instance created it first.
    /// </summary>
    [NonSerialized]
    private static FadeInAndOut hitEffect;

    public GameObject groundSlot;

    public GameObject normalBuilding;

    /// <summary>
    /// World marker for the map's left/far corner. Its x is the minimum x and its z is the maximum
    /// z for the cloud and bird ranges, and edgeCheck keeps it at or beyond the top-left screen
    /// edge.
    /// </summary>
    public GameObject leftTop;

    /// <summary>
    /// Opposite corner marker, giving the maximum x and minimum z; edgeCheck keeps it at or beyond
    /// the bottom-right edge.
    /// </summary>
    public GameObject rightBottom;

    public GameObject normalBuildingPrestigeTransAni;

    public GameObject normalBuildingAni;

    protected Hashtable materialTable;

    /// <summary>
    /// Active FadeInAndOut effects. Update advances them and removes finished ones; hitSlot scans
    /// them for prestige effects.
    /// </summary>
    private UnityScript.Lang.Array effectList;

    /// <summary>
    /// Per-frame decrement for the glide after a drag, set in onMoveEnd to a tenth of the release
    /// speed.
    /// </summary>
    private Vector3 moveAcceleration;

    /// <summary>
    /// Current glide displacement applied each frame in Update; zeroed when a new touch begins.
    /// </summary>
    private Vector3 moveSpeed;

    [NonSerialized]
    protected static string PRESTIGE_EFFECT_TAG = "prestige";

    public override void Awake()
    {
        // Base setup runs first; the collections below must exist before Update or addHitEffect
        // touch them.
        base.Awake();
        materialTable = new Hashtable();
        effectList = new UnityScript.Lang.Array();
    }

    private void updateCloudRange()
    {
        // Builds a world-space x/z rectangle from the two markers. Example: leftTop at (-10, y, 8)
        // and rightBottom at (12, y, -6) give x from -10 to 12 and y (world z) from -6 to 8.
        Rect zero = new Rect();
        var temp = zero;
        temp.xMin = leftTop.transform.position.x;
        temp.yMin = rightBottom.transform.position.z;
        temp.xMax = rightBottom.transform.position.x;
        temp.yMax = leftTop.transform.position.z;
        GameMain.instance().cloudMgr.setRange(temp);
    }

    private void updateBirdRange(object curScaleFactor)
    {
        // Same rectangle as updateCloudRange, passed with the zoom factor unboxed as a float.
        Rect zero = new Rect();
        var temp = zero;
        temp.xMin = leftTop.transform.position.x;
        temp.yMin = rightBottom.transform.position.z;
        temp.xMax = rightBottom.transform.position.x;
        temp.yMax = leftTop.transform.position.z;
        GameMain.instance().birdMgr.setRange(temp, RuntimeServices.UnboxSingle(curScaleFactor));
    }

    /// <summary>
    /// Orders PosSlot children by descending world z with an insertion sort, then stacks their
    /// heights by rank so that slots with larger z get lower y.
    /// </summary>
    protected virtual void sortSlot()
    {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array(100);
        int num = 0;
        int num2;
        int num3;
        bool flag;
        Transform transform;
        var enumerator  = UnityRuntimeServices.GetEnumerator(this.transform);
        while(enumerator.MoveNext())
        {
            object current = enumerator.Current;
            transform = (Transform)current;
            // Contains, not equality, so any child whose name includes "PosSlot" takes part.
            if (transform.name.Contains("PosSlot"))
            {
                if (num == 0)
                {
                    array[0] = transform;
                }
                else
                {
                    flag = false;
                    for (num2 = 0; num2 < num; num2++)
                    {
                        // Skips existing entries whose z is greater or equal, so a new slot with
                        // equal z lands after them. The first entry with smaller z is the
                        // insertion point.
                        if (transform.position.z <= (array[num2] as Transform).position.z) continue;
                        // Shifts the tail one place right to open index num2.
                        for (num3 = num; num3 > num2; num3--)
                        {
                            array[num3] = array[num3 - 1];
                        }
                        array[num2] = transform;
                        flag = true;
                        break;
                    }
                    // No entry had a smaller z, so the new slot goes at the end.
                    if (!flag)
                    {
                        array[num] = transform;
                    }
                }
                num++;
            }
         }
        for (num2 = 0; num2 < num; num2 = num2 + 1)
        {
            // PosSlot1 is put on the wall layer but still uses up its rank, so the other slots
            // keep their spacing.
            if ((array[num2] as Transform).name == "PosSlot1")
            {
                var temp = (array[num2] as Transform).position;
                temp.y = Constant.LayerY.LAYERY_WALL;
                (array[num2] as Transform).position = temp;
                continue;
            }
            else
            {
                var temp = (array[num2] as Transform).position;
                // Example: slots with z 5, 3 and 1 get ranks 0, 1 and 2 and heights
                // LAYERY_BUILDING, +0.1 and +0.2.
                temp.y = Constant.LayerY.LAYERY_BUILDING + 0.1f * num2;
                (array[num2] as Transform).position = temp;
            }
        }
     
    }

    protected override void move(Vector3 touchTrans)
    {
        // Android drag deltas are scaled five times before clamping.
        if(Application.platform ==RuntimePlatform.Android)
        {
        touchTrans *= 5f;
        }
        Vector3 vector = edgeCheck(touchTrans);
        if (vector.magnitude > 0f)
        {
            // The camera moves opposite to the clamped delta, so the map follows the finger; a
            // zero result leaves it still.
            curCamera.transform.Translate(-vector, Space.World);
        }
    }

    /// <summary>
    /// Returns the part of a world-space pan that keeps both corner markers outside the camera's
    /// view. Each marker is shifted by the pan, projected, clamped on screen, shifted back, and any
    /// clamped point is turned back into a world offset from the marker's real position.
    /// </summary>
    protected override Vector3 edgeCheck(Vector3 trans)
    {
        Vector3 result = new Vector3(trans.x,trans.y,trans.z);
        // Gap between the screen top and the camera rect top. Example: a screen height of 800 and
        // yMax of 720 give 80, so num2 below is 720, the top of the camera rect.
        float num = Screen.height - curCamera.pixelRect.yMax;
        float firstTouchPosY = curCamera.pixelRect.y;
        Transform transform = leftTop.transform;
        // Moves the real marker temporarily; the opposite Translate below must run before anything
        // else reads its position.
        transform.Translate(trans, Space.World);
        bool flag = false;
        bool flag2 = false;
        Vector3 vector = curCamera.WorldToScreenPoint(transform.position);
        // leftTop must stay at or left of screen x 0.
        if (vector.x > 0f)
        {
            vector.x = 0f;
            flag = true;
        }
        int num2 = (int)(Screen.height - num);
        // leftTop must stay at or above the camera rect's top edge (screen y grows upward).
        if (vector.y < (float)num2)
        {
            vector.y = (float)num2;
            flag2 = true;
        }
        transform.Translate(trans * -1f, Space.World);
        if (flag || flag2)
        {
            // Keeps the projected depth in vector.z, so the point maps back onto the marker's
            // depth before the offset from the restored marker is taken. The y offset is zeroed so
            // the pan stays horizontal.
            Vector3 vector2 = curCamera.ScreenToWorldPoint(vector);
            result = new Vector3(vector2.x - transform.position.x, 0f, vector2.z - transform.position.z);
        }
        // When both axes are already clamped at leftTop, the rightBottom check is skipped.
        if (!(flag && flag2))
        {
            bool flag3 = false;
            transform = rightBottom.transform;
            // Uses the possibly already-clamped result, so both corners are tested against the
            // same pan.
            transform.Translate(result, Space.World);
            vector = curCamera.WorldToScreenPoint(transform.position);
            // rightBottom must stay at or right of the screen's right edge and at or below the
            // camera rect's bottom edge.
            if (vector.x < (float)Screen.width)
            {
                vector.x = Screen.width;
                flag3 = true;
            }
            if (vector.y > firstTouchPosY)
            {
                vector.y = firstTouchPosY;
                flag3 = true;
            }
            transform.Translate(result * -1f, Space.World);
            if (flag3)
            {
                Vector3 vector2 = curCamera.ScreenToWorldPoint(vector);
                result = new Vector3(vector2.x - transform.position.x, 0f, vector2.z - transform.position.z);
            }
        }
        return result;
    }

    /// <summary>
    /// Replaces whatever is on the slot with the generic construction animation and the type's
    /// decoration. The old object is destroyed even when the slot marker is not found, and the
    /// method always returns null.
    /// </summary>
    [Boo.Lang.DuckTyped()]
    public virtual object addBuildingAnimation(int slotId, int buildingTypeId)
    {
        destroyOldBuilding(slotId);
        Transform transform = this.transform.Find("PosSlot" + slotId.ToString());
        if (transform == null) return null;
        GameObject gameObject = instantiateBuildingAnimation(buildingTypeId);
        addChildObjWithBuilding(gameObject, slotId, transform.position);
        BuildingDecMgr.DecrationInfor decrationInfor = BuildingDecMgr.getInstance().needDecration(buildingTypeId);
        if (!RuntimeServices.EqualityOperator(decrationInfor, null))
        {
            showDecration(decrationInfor, gameObject);
        }
        else
        {
            hideDecration(decrationInfor, gameObject);
        }
        return null;
    }

    public virtual void OnFadeOutStart(FadeInAndOut fadeInAndOut, Hashtable userData)
    {
    }

    public virtual void OnFadeOutFinish(FadeInAndOut fadeInAndOut, Hashtable userData)
    {
        // Only the shared tap effect reaches onHitSlot; prestige fades that name this delegate
        // stop here.
        if (!RuntimeServices.EqualityOperator(fadeInAndOut, hitEffect))
        {
            return;
        }
        int hitSlotId = RuntimeServices.UnboxInt32(userData["hitSlotId"]);
        GameMain.instance().onHitSlot(hitSlotId);
    }

    protected virtual GameObject genPrestigeAni(Transform posTransform)
    {
        // Clones the prestige transition at the slot, using the prefab's local rotation, matching
        // this object's active state and parented here.
        GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(normalBuildingPrestigeTransAni, posTransform.position, normalBuildingPrestigeTransAni.transform.localRotation);
        gameObject.SetActiveRecursively(this.gameObject.active);
        gameObject.transform.parent = this.transform;
        return gameObject;
    }

    public virtual void addPrestigeAniWithBuilding(int slotId, int buildingTypeId, int buildingLevel)
    {
        Transform transform = this.transform.Find("PosSlot" + slotId.ToString());
        if (transform == null)
        {
            return;
        }
        GameObject value;
        var temp3 = transform.localScale;
        // Raises the slot marker's y scale by 0.1 on every call, so repeated prestige steps
        // accumulate.
        temp3.y = transform.localScale.y + 0.1f;
        transform.localScale = temp3;
        value = genPrestigeAni(transform);
        if (value == null)
        {
            return;
        }
        addPrestigeEffect(slotId, buildingTypeId, buildingLevel);
    }

    /// <summary>
    /// Rebuilds the building at its new level through addBuilding, then fades its sprite in over 40
    /// and out over 120. The slotId in userData lets hitSlot block taps on this slot until the
    /// effect is gone.
    /// </summary>
    protected virtual void addPrestigeEffect(int slotId, int buildingTypeId, int buildingLevel)
    {
        GameObject gameObject = addBuilding(slotId, buildingTypeId, buildingLevel);
        FadeInAndOut fadeInAndOut = new FadeInAndOut();
        fadeInAndOut.tag = PRESTIGE_EFFECT_TAG;
        fadeInAndOut.fadeInTime = 40;
        fadeInAndOut.fadeOutTime = 120;
        fadeInAndOut.myDelegate = this;
        Hashtable hashtable = new Hashtable();
        hashtable.Add("slotId", slotId);
        fadeInAndOut.userData = hashtable;
        // addChildObjWithBuilding renamed the clone's "building" child to the slot number, so it
        // is looked up by that name.
        GameObject gameObject2 = ((GameObject)gameObject.transform.Find(slotId.ToString()).gameObject);
        GameObject value = null;
        if (buildingTypeId != Constant.Building.WALL)
        {
            // Non-wall sprites are named by city order, type and level; walls use a fixed "wall"
            // child.
            string buildingImgName = Building.instance().getBuildingImgName(GameMain.instance().getCurCityOrder(), buildingTypeId, buildingLevel);
            value = ((GameObject)gameObject2.transform.Find(buildingImgName).gameObject);
        }
        else
        {
            value = ((GameObject)gameObject2.transform.Find("wall").gameObject);
        }
        if (value == null)
        {
            Debug.Log("This prefab missed TKsprite");
            return;
        }
        fadeInAndOut.addGameObject(value, value);
        effectList.Add(fadeInAndOut);
        SoundMgr.instance().PlayEffect("KBN_elevate", false);
    }

    /// <summary>
    /// Destroys the slot's current object, clones the new building at the marker, names and parents
    /// it, sets the queue animation and applies the decoration. Here instantiateBuilding returns
    /// null, so this returns null unless an override supplies a clone.
    /// </summary>
    public virtual GameObject addBuilding(int slotId, int buildingTypeId, int buildingLevel)
    {
        destroyOldBuilding(slotId);
        Transform transform = this.transform.Find("PosSlot" + slotId.ToString());
        if (transform == null) return null;
        GameObject gameObject = instantiateBuilding(buildingTypeId, buildingLevel);
        if (gameObject == null)
        {
        }
        else
        {
            addChildObjWithBuilding(gameObject, slotId, transform.position);
            setAnimation(buildingTypeId, gameObject, slotId);
            BuildingDecMgr.DecrationInfor decrationInfor = BuildingDecMgr.getInstance().needDecration(buildingTypeId);
            if (!RuntimeServices.EqualityOperator(decrationInfor, null))
            {
                showDecration(decrationInfor, gameObject);
            }
            else
            {
                hideDecration(decrationInfor, gameObject);
            }
            return gameObject;
        }
        return null;
    }

    public virtual void showDecration(BuildingDecMgr.DecrationInfor decInfor, GameObject obj)
    {
        // With obj null, the building is looked up by decInfor.slotId, the name
        // addChildObjWithBuilding gives it.
        GameObject gameObject = null;
        GameObject gameObject2 = obj;
        if (gameObject2 == null)
        {
            gameObject2 = ((GameObject)this.transform.Find(RuntimeServices.op_Addition(decInfor.slotId, string.Empty)).gameObject);
        }
        gameObject = ((GameObject)gameObject2.transform.Find("decration").gameObject);
        if (gameObject != null)
        {
            // Adds a fresh decoration sprite under the "decration" child at local (0, 1, 1) with
            // unit scale; if the sprite fails to load, nothing is added.
            GameObject gameObject3 = TextureMgr.instance().loadAnimationSprite(decInfor.textureName, Constant.AnimationSpriteType.Decoration);
            if (gameObject3 != null)
            {
                gameObject3 = (GameObject)UnityEngine.Object.Instantiate(gameObject3);
                gameObject3.name = decInfor.textureName;
                gameObject3.transform.parent = gameObject.transform;
                gameObject3.transform.localPosition = new Vector3(0, 1, 1);
                gameObject3.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
                gameObject3.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    public virtual void hideDecration(BuildingDecMgr.DecrationInfor decInfor, GameObject obj)
    {
        GameObject gameObject = null;
        GameObject gameObject2 = obj;
        if (gameObject2 == null)
        {
            gameObject2 = ((GameObject)this.transform.Find(RuntimeServices.op_Addition(decInfor.slotId, string.Empty)).gameObject);
        }
        // Checks that the child exists before hiding it, so buildings without a "decration" child
        // are left alone.
        Transform transform = gameObject2.transform.Find("decration");
        if (transform != null)
        {
            gameObject = ((GameObject)gameObject2.transform.Find("decration").gameObject);
        }
        if (gameObject != null)
        {
            gameObject.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Position is set before parenting, so the world position is kept. Both the root and its
    /// "building" child are named with the slot number, e.g. "5"; the root is what
    /// destroyOldBuilding finds and the child is what addPrestigeEffect and hitSlot use.
    /// </summary>
    protected virtual void addChildObjWithBuilding(GameObject child, int slotId, Vector3 position)
    {
        child.SetActiveRecursively(this.gameObject.active);
        child.transform.position = position;
        child.transform.parent = this.transform;
        Transform transform = child.transform.Find("building");
        if (transform != null)
        {
            transform.name = RuntimeServices.op_Addition(string.Empty, slotId);
        }
        child.name = RuntimeServices.op_Addition(string.Empty, slotId);
    }

    public virtual void removeBuilding(int slotId)
    {
        // A cleared slot is rebuilt as ground at level 0, not left empty.
        addBuilding(slotId, Constant.Building.GROUND, 0);
    }

    /// <summary>
    /// Find only looks at direct children, so this hits the root named with the slot number.
    /// </summary>
    protected virtual void destroyOldBuilding(int slotId)
    {
        Transform transform = this.transform.Find(RuntimeServices.op_Addition(string.Empty, slotId));
        if (transform == null) return;
        GameObject gameObject = transform.gameObject;
        UnityEngine.Object.Destroy(gameObject);
        // Destroy takes effect later, so the object is renamed at once; a new object given the
        // same slot name in this frame is then the only match for Find.
        gameObject.name = "Destroyed";
        gameObject.transform.name = "Destroyed";
    }

    /// <summary>
    /// Only academies and barracks change state: Open when their city's queue has an item, Close
    /// when it is empty. SendMessage does not fail if no receiver exists.
    /// </summary>
    protected virtual void setAnimation(int _buildingTypeId, GameObject _obj, int _slotId)
    {
        bool flag = false;
        QueueItem queueItem = null;
        if (_buildingTypeId == Constant.Building.ACADEMY)
        {
            queueItem = Research.instance().getItemAtQueue(0, GameMain.instance().getCurCityId());
            flag = true;
        }
        else if (_buildingTypeId == Constant.Building.BARRACKS)
        {
            queueItem = Barracks.instance().Queue.FirstByCityId(GameMain.instance().getCurCityId());
            flag = true;
        }
        if (!flag)
        {
            return;
        }
        GameObject gameObject = null;
        if (!RuntimeServices.EqualityOperator(queueItem, null))
        {
            gameObject = ((GameObject)_obj.transform.Find(RuntimeServices.op_Addition(string.Empty, _slotId)).gameObject);
            gameObject.SendMessage("SetState", Constant.BuildingAnimationState.Open, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            gameObject = ((GameObject)_obj.transform.Find(RuntimeServices.op_Addition(string.Empty, _slotId)).gameObject);
            gameObject.SendMessage("SetState", Constant.BuildingAnimationState.Close, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Returns null here; addBuilding stops there unless an override returns a clone.
    /// </summary>
    protected virtual GameObject instantiateBuilding(int buildingTypeId, int level)
    {
        return null;
    }

    public virtual void playAnimationOfSprite(int buildingTypeId)
    {
    }

    /// <summary>
    /// Clones the construction animation. Non-wall types also get the "b_ani1_bg" sprite as a child
    /// named "building", which addChildObjWithBuilding then renames to the slot number.
    /// </summary>
    protected virtual GameObject instantiateBuildingAnimation(int buildingTypeId)
    {
        GameObject gameObject = null;
        gameObject = (GameObject)UnityEngine.Object.Instantiate(normalBuildingAni);
        if (buildingTypeId != Constant.Building.WALL)
        {
            GameObject gameObject2 = TextureMgr.instance().loadAnimationSprite("b_ani1_bg", Constant.AnimationSpriteType.BuildingAnimation);
            if (gameObject2 != null)
            {
                gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject2);
                gameObject2.name = "building";
                gameObject2.transform.parent = gameObject.transform;
                gameObject2.transform.localPosition = new Vector3(0, 0, 0);
                gameObject2.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
                gameObject2.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        return gameObject;
    }

    public virtual void hitSlot(RaycastHit raycastHit)
    {
        // The particle effect plays on every tap, before the filters below.
        ParticalEffectMgr.getInstance().playEffect(1);
        // A collider whose parent is still named "building" was never given a slot, and a running
        // tap effect blocks new taps.
        if (raycastHit.transform.parent.name == "building" || !RuntimeServices.EqualityOperator(hitEffect, null) && !hitEffect.finished())
        {
            return;
        }
        // The parent's name is the slot number set in addChildObjWithBuilding, so it parses back
        // to the slot id.
        int num = _Global.INT32(raycastHit.transform.parent.name);
        var enumerator = UnityRuntimeServices.GetEnumerator(effectList);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
          
            FadeInAndOut fadeInAndOut = (FadeInAndOut)current;
            // A listed prestige effect for the same slot swallows the tap, with no sound or hit
            // effect.
            if (fadeInAndOut.tag == PRESTIGE_EFFECT_TAG && RuntimeServices.EqualityOperator(fadeInAndOut.userData["slotId"], num))
            {
                return;
            }
        }
        addHitEffect(raycastHit.transform.gameObject, num);
        SoundMgr.instance().PlayEffect("on_tap", false);
    }

    /// <summary>
    /// Reuses the single static effect: its slot id is replaced and the target object added. It is
    /// appended to effectList on every call.
    /// </summary>
    public virtual void addHitEffect(GameObject obj, int slotId)
    {
        if (hitEffect == null)
        {
            hitEffect = new FadeInAndOut();
            hitEffect.myDelegate = this;
            hitEffect.userData = new Hashtable();
        }
        effectList.Add(hitEffect);
        hitEffect.userData.Clear();
        hitEffect.userData.Add("hitSlotId", slotId);
        hitEffect.addGameObject(obj, obj);
    }

    public override void Update()
    {
        // Stops before base.Update until GameMain exists.
        if (!GameMain.instance()) return;
         base.Update();
        GameMain.instance().updateAni();
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (int index = effectList.length - 1; index >= 0;index--)
        {
            object current = effectList[index];
           
            FadeInAndOut fadeInAndOut = (FadeInAndOut)current;
            if (!RuntimeServices.EqualityOperator(fadeInAndOut, null)) if (fadeInAndOut.finished())  effectList.RemoveAt(index); else fadeInAndOut.Update();
        }
        // Glide: each frame subtracts the fixed decrement while the speed is larger. Example: a
        // release speed of 10 gives a decrement of 1, moves of 9, 8, ..., 1, which is 45 in total,
        // then stops when the speed equals the decrement.
        if (moveSpeed.magnitude > moveAcceleration.magnitude)
        {
            moveSpeed -= moveAcceleration;
            this.move(moveSpeed);
        }
    }

    /// <summary>
    /// Returns Vector2.zero for an unknown slot and drops the projected depth.
    /// </summary>
    public virtual Vector2 getSlotScreenPos(int slotId)
    {
        Transform transform = this.transform.Find("PosSlot" + slotId.ToString());
        if (transform == null)
        {
            return Vector2.zero;
        }
        Vector3 vector = curCamera.WorldToScreenPoint(transform.position);
        return new Vector2(vector.x, vector.y);
    }

    protected override void actScale()
    {
        SlotBuildController controller = this;
        base.actScale();
        // Above a scale factor of 0.7 clouds are turned off and the ranges are not refreshed;
        // birds are left as they are.
        if (curScaleFactor > 0.7f)
        {
            if (GameMain.instance().cloudMgr.isEnabled())
            {
                GameMain.instance().cloudMgr.setEnable(false);
            }
            return;
        }
        // At 0.7 or below, both ranges are refreshed from the markers before clouds and birds are
        // enabled.
        controller.updateCloudRange();
        controller.updateBirdRange(curScaleFactor);
        if (!GameMain.instance().cloudMgr.isEnabled())
        {
            GameMain.instance().cloudMgr.setEnable(true);
        }
        if (!GameMain.instance().birdMgr.isEnabled())
        {
            GameMain.instance().birdMgr.setEnable(true);
        }
    }

    protected override void onTouchBegin(Touch touch)
    {
        // A new touch stops any glide at once.
        moveSpeed = Vector3.zero;
        moveAcceleration = Vector3.zero;
    }

    protected override void onMoveEnd(Touch touch)
    {
        // The drag's last world displacement becomes the glide speed, and a tenth of it is removed
        // each frame in Update.
        moveSpeed = getInputMoveWorldDis();
        moveAcceleration = moveSpeed * 0.1f;
    }

    public override void toFront()
    {
        SlotBuildController controller = this;
        // State is reset before activation, and the ranges are refreshed for the current scale.
        ResetState();
        this.gameObject.SetActiveRecursively(true);
        curCamera.active = true;
        controller.updateCloudRange();
        controller.updateBirdRange(curScaleFactor);
    }

    public override void toBack()
    {
        this.gameObject.SetActiveRecursively(false);
        curCamera.active = false;
    }

    protected virtual void showLevelObj(GameObject levelObj, int iLevel_H, int iLevel_L, int prestige)
    {
        // Stacks a level badge under levelObj: a shield at its origin, the low digit sprite at
        // local (0, 1, 0) and, when a high digit exists, the two digits side by side at x +0.11
        // (low) and -0.11 (high).
        GameObject gameObject = TextureMgr.instance().loadAnimationSprite("Shield", Constant.AnimationSpriteType.Decoration);
        if (gameObject != null)
        {
            gameObject = (GameObject)UnityEngine.Object.Instantiate(gameObject);
            gameObject.transform.position = levelObj.transform.position;
            gameObject.name = "Shield";
            gameObject.transform.parent = levelObj.transform;
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
            gameObject.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
        GameObject gameObject2 = TextureMgr.instance().loadAnimationSprite("lv" + iLevel_L, Constant.AnimationSpriteType.Decoration);
        if (gameObject2 != null)
        {
            gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject2);
            gameObject2.name = "level_l";
            gameObject2.transform.parent = levelObj.transform;
            gameObject2.transform.localPosition = new Vector3(0, 1, 0);
            gameObject2.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            gameObject2.transform.localScale = new Vector3(1, 1, 1);
        }
        GameObject gameObject3 = null;
        if (iLevel_H > 0)
        {
            float temp = 0.11f;
            var temp2 = gameObject2.transform.localPosition;
            temp2.x = temp;
            gameObject2.transform.localPosition = temp2;
            gameObject3 = TextureMgr.instance().loadAnimationSprite("lv" + iLevel_H, Constant.AnimationSpriteType.Decoration);
            if (gameObject3 != null)
            {
                gameObject3 = (GameObject)UnityEngine.Object.Instantiate(gameObject3);
                gameObject3.name = "level_h";
                gameObject3.transform.parent = levelObj.transform;
                gameObject3.transform.localPosition = new Vector3(-0.11f, 1, 0);
                gameObject3.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
                gameObject3.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        // With prestige, both digits move to z -0.12 and a "Star" sprite numbered by prestige goes
        // at local (0, 1, 0).
        if (prestige > 0)
        {
            float temp4 = -0.12f;
            var temp3 = gameObject2.transform.localPosition;
            temp3.z = temp4;
           gameObject2.transform.localPosition = temp3;
            if (gameObject3 != null)
            {
                    float temp5 = -0.12f;
                    var temp6 = gameObject3.transform.localPosition;
                    temp6.z = temp5;
                gameObject3.transform.localPosition = temp6;
            }
            GameObject gameObject4 = TextureMgr.instance().loadAnimationSprite("Star" + prestige, Constant.AnimationSpriteType.Decoration);
            if (gameObject4 != null)
            {
                gameObject4 = (GameObject)UnityEngine.Object.Instantiate(gameObject4);
                gameObject4.name = "prestigeLv";
                gameObject4.transform.parent = levelObj.transform;
                gameObject4.transform.localPosition = new Vector3(0, 1, 0);
                gameObject4.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
                gameObject4.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
}
