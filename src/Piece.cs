using UnityEngine;
using System;

/// <summary>
/// Serializable so Unity can serialize these public fields.
/// </summary>
[Serializable]
public class Piece{
	public int id;//碎片的id
	public string name;//碎片的名字
	public string icon;//碎片的图片
	public int price;//碎片的价格
    public long need;//合成神器需要的数量
    public long own;
}
