/*
 * Spawns random firework prefabs under a child of this object's parent on a repeating timer while
 * playback is on. Awake builds the gap pattern and loads whichever numbered prefabs exist.
 * setEffectState arms or stops the timer. On each physics tick, FixedUpdate compares the clock
 * with generateTime; once the clock passes it, FixedUpdate advances through the gap pattern,
 * schedules the next spawn, and instantiates one effect with a sound.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FireworkEffect : MonoBehaviour
{
    #region define

    int typeNumOfFirework = 4; // firework number
    UnityScript.Lang.Array fireworkArr; // firework array
    UnityScript.Lang.Array gapArr; // firework gap array
    int gapIndex; // gap index
    long generateTime; // next generatr time

    int multipleValue; // multiple of value
    bool isPlay;
    long playTime;

    // parent
    private GameObject parentObj;
    private Transform fireworkParent;

    #endregion

    #region set mono

    public void Awake()
    {
        // Gap pattern in units of GameMain.unixtime(), cycled by FixedUpdate. Because FixedUpdate
        // uses a strict greater-than test, a gap of 0 fires once the clock moves past the current
        // value, and a gap of 1 fires once the clock passes now+1.
        gapArr = new UnityScript.Lang.Array();
        gapArr.Add(1);
        gapArr.Add(0);
        gapArr.Add(1);
        gapArr.Add(0);
        gapArr.Add(1);

        if (null == parentObj)
            parentObj = GameObject.Find("City").gameObject;

        fireworkArr = new UnityScript.Lang.Array();
        // Prefabs that fail to load are skipped, so fireworkArr may hold fewer than
        // typeNumOfFirework entries and its indices need not match the file numbers.
        for (int i = 1; i <= typeNumOfFirework; i++)
        {
            GameObject prefab = (GameObject)Resources.Load("Effect/Firework/firework_" + i);
            if (null != prefab)
                fireworkArr.Add(prefab);
        }
    }

    void setEffectState(string _stateName)
    {
        switch (_stateName)
        {
            case "normalFirework":
                #region function

                multipleValue = 1;
                gapIndex = 0;
                // Schedules the first spawn from gapArr[0] = 1. FixedUpdate increments gapIndex
                // before reading it, so the next gap used is gapArr[1] = 0.
                int gap = (int)gapArr[gapIndex];
                fireworkParent = transform.parent.FindChild("0");
                generateTime = GameMain.unixtime() + (gap * multipleValue);
                isPlay = true;

                #endregion
                break;
            case "festivalFirework":
                #region function

                multipleValue = 1;
                gapIndex = 0;
                // Identical to the normal case: same gap, same parent child "0", same multiplier.
                int gap2 = (int)gapArr[gapIndex];
                fireworkParent = transform.parent.FindChild("0");
                generateTime = GameMain.unixtime() + (gap2 * multipleValue);
                isPlay = true;

                #endregion
                break;
            case "off":
                #region function

                isPlay = false;

                #endregion
                break;

        }
    }

    public void FixedUpdate()
    {
        if (!isPlay)
            return;

        if (GameMain.unixtime() > generateTime)
        {
            // Wraps the index: after 4 it becomes 5, which equals the length 5 and so drops back
            // to 0.
            gapIndex++;

            if (gapIndex >= gapArr.length)
                gapIndex -= gapArr.length;

            Debug.Log("firework gapIndex : " + gapIndex);

            int gap = (int)gapArr[gapIndex];

            generateTime = GameMain.unixtime() + (gap * multipleValue);
            // Picks among the loaded prefabs only; the upper bound of the int Range is exclusive.
            int index = UnityEngine.Random.Range(0, fireworkArr.length);
            GameObject go = (GameObject)fireworkArr[index];

            // Random point within radius 2. x is shifted to 7..11, and the circle's y is halved
            // and moved to 0..2 along local z, which flattens the spawn area.
            Vector2 randomXZ = UnityEngine.Random.insideUnitCircle * 2;
            go = Instantiate(go) as GameObject;
            go.transform.parent = fireworkParent;
            go.transform.localPosition = new Vector3(randomXZ.x + 9, (float)Constant.LayerY.LAYERY_FIREWORK, randomXZ.y * 0.5f + 1);

            SoundMgr.instance().PlayEffect("firework", false);
        }
    }

    #endregion
}
