/*
 * Holds the tuning values for a slot machine screen: the rectangles of three screens, the lever,
 * slider, shadow and bonus areas, and the speed, acceleration and timing figures for starting,
 * stopping and flashing. Every value is a public static field, so it is shared by all code and any
 * assignment changes it for every reader. Two enums name screen orientation and how two rectangles
 * relate. A small serializable class groups speed, acceleration, distance and time for one motion.
 */
using UnityEngine;
using System;

[Serializable]
public class SlotMachineConstance {
    [Serializable]
    public enum SlotScreenOrientation{
        Horizontal,
        Vertical
    }
    [Serializable]
    public enum SlotRectRelation{
        Intersecting,
        Contain,
        Disjoint,
        None
    }
    [NonSerialized] public static double SlotScreenCurrentValueDefault = 0;   //ダミー値
    [NonSerialized] public static int SlotScreenLabelNumber = 3;    //画面の個数
    /// <summary>
    /// Rects are (x, y, width, height); the three screens share y 298 and size 120 by 210, with x
    /// stepping by 137.
    /// </summary>
    [NonSerialized] public static Rect ScreenRect0 = new Rect(121f, 298f, 120f, 210f);   //Rectの値、右向き、サイズ
    [NonSerialized] public static Rect ScreenRect1 = new Rect(258f, 298f, 120f, 210f);
    [NonSerialized] public static Rect ScreenRect2 = new Rect(395f, 298f, 120f, 210f);
    [NonSerialized] public static double SlotMargin = 10f;     //画面間の距離
    [NonSerialized] public static double ScreenMaxSpeed = 12f;   //最大速度
    /// <summary>
    /// Negative so it slows the screen, unlike the positive AccAcceleration.
    /// </summary>
    [NonSerialized] public static double DesAcceleration = -2f;  //停止中の加速度
    [NonSerialized] public static double AccAcceleration = 6f;   //スタート時の加速度
    [NonSerialized] public static double PortIconWidth = 110f;  //当选幅度和高度
    [NonSerialized] public static double PortIconHeight = 110f;  //当选幅度和高度
	
	/// <summary>
	/// LeverBarDown is this rectangle moved 18 down, from y 400 to 418, which equals SlideMax.
	/// </summary>
	[NonSerialized] public static Rect LeverBarUp =new Rect (575,400,46,63);   //レバーの可動領域、左上頂点から
	[NonSerialized] public static Rect LeverBarDown =new Rect (575,418,46,63);
    /// <summary>
    /// Spans x 118 to 518, covering the screens from 121 to 515.
    /// </summary>
    [NonSerialized] public static Rect ShadowRect = new Rect(118f, 298f, 400f, 210f);   //影の領域がここに表示され、
    [NonSerialized] public static Rect BonusRect = new Rect(0, 0, 384, 10);    //ここに下記のメッセージが提示される
    [NonSerialized] public static int WinFlashTimes = 3; //thing for flash images
    
   [Serializable]
    public class Movement{
        public double V;//spd
        public double A;//acc
        public double S;//path
        public double T;//time
    }
    
    /// <summary>
    /// Shares x, y and width with LeverBarUp but is only 20 high.
    /// </summary>
    [NonSerialized] public static Rect SlideRect = new Rect(575, 400, 46, 20);    //スライダーの大きさ
    /// <summary>
    /// SlideMin 284 to SlideMax 418 gives a travel of 134.
    /// </summary>
    [NonSerialized] public static double SlideMin = 284f;   //スライダーの一番上、Unityのy値と違う。
    [NonSerialized] public static double SlideMax = 418f;
    [NonSerialized] public static double Tolerance = 0.01f;
    [NonSerialized] public static int ScreenIconNum = 6;    //各画面に配置された画像の個数
    
    [NonSerialized] public static double StopTime = 0.5f;  //画面が止まる時の間隔
    [NonSerialized] public static double StopInterval = 0.05f;  //画面が止まるの間の間隔
    [NonSerialized] public static double FlashInterval = 0.2f;  //当选显示间隔
    [NonSerialized] public static double FlashAlpha1 = 0.75f;  //画面的透明度，用于显示当选
    [NonSerialized] public static double FlashAlpha2 = 0.9f;
    [NonSerialized] public static double ShowPortTime = 2f;
    [NonSerialized] public static int MaxSpcAccTimes = 100;  //特殊的时候开始加速度次数
}
