/*
 * Plain serializable record with no behavior; callers read and write fields directly.
 */
using System;


[Serializable]
public class LevelLimitChest
{
    public int id; //给包裹道具的序号
    public string textureName; //包裹图片资源名称
    public int levelLimit; //开启包裹的限制等级
}
