using System;
using UnityEngine;

/// <summary>
/// The world map scene's controller (level GameMain.WORLD_SCENCE_LEVEL), as CityController is the
/// city's: it reports itself to GameMain.onLevelLoaded from Awake. The scene has a camera object named
/// "mapCamera"; the map shows the tiles around a centre, TILE_SIZE UI units a tile, x to the right and
/// y downwards. It loads the blocks in view through GameMain.onReqWorldMap (MapView), pans with a
/// drag, and a tap on a tile shows it in the TileInfoPopUp carried by tileInfoPopUp.
/// </summary>
[Serializable]
public class MapController : GestureController
{
	public const int TILE_SIZE = 64;

	public GameObject tileInfoPopUp;

	private int centerX = 1;
	private int centerY = 1;
	private Vector2 pressPos;

	public override void Awake()
	{
		base.Awake();
		curCamera = GameObject.Find("mapCamera").camera;
		viewRect = curCamera.pixelRect;
		Popup().Init();
		StartCoroutine(GameMain.instance().onLevelLoaded(GameMain.WORLD_SCENCE_LEVEL, this));
	}

	private TileInfoPopUp Popup()
	{
		return (TileInfoPopUp)tileInfoPopUp.GetComponent("TileInfoPopUp");
	}

	private float TilePixels()
	{
		return TILE_SIZE * Screen.width / (float)MenuMgr.SCREEN_WIDTH;
	}

	/// <summary>
	/// Centres the map on the tile (x, y) and loads what comes into view.
	/// </summary>
	public virtual void search(int x, int y)
	{
		centerX = Mathf.Clamp(x, 1, Constant.Map.WIDTH);
		centerY = Mathf.Clamp(y, 1, Constant.Map.WIDTH);
		repaint(false);
	}

	/// <summary>
	/// Loads the blocks in view; forceUpdate first forgets those held (tiles changed hands).
	/// </summary>
	public virtual void repaint(bool forceUpdate)
	{
		if (forceUpdate)
			MapView.instance().clearBlocks();
		int halfW = (int)(viewRect.width / TilePixels() / 2) + 1;
		int halfH = (int)(viewRect.height / TilePixels() / 2) + 1;
		UnityScript.Lang.Array blocks = new UnityScript.Lang.Array();
		for (int x = Mathf.Max(1, centerX - halfW); x <= Mathf.Min(Constant.Map.WIDTH, centerX + halfW); x += MapView.BLOCK_SIZE)
			for (int y = Mathf.Max(1, centerY - halfH); y <= Mathf.Min(Constant.Map.WIDTH, centerY + halfH); y += MapView.BLOCK_SIZE)
				blocks.Push(MapView.BlockName(x, y));
		GameMain.instance().onReqWorldMap(blocks, null, null);
	}

	// The player's city moved (teleport): its old and new tiles changed.
	public virtual void moveCityTo(int x, int y)
	{
		MapView.instance().clearBlocks();
		search(x, y);
	}

	// A touch on the map closes the popup; hit may open it on another tile.
	public virtual void onTouchBegin(Vector2 position)
	{
		Popup().dismiss();
	}

	protected override void onTouchBegin(Touch touch)
	{
		pressPos = touch.position;
		onTouchBegin(touch.position);
	}

	// A drag moves the map by the whole tiles it covered.
	protected override void onMoveEnd(Touch touch)
	{
		Vector2 moved = touch.position - pressPos;
		search(centerX - (int)Math.Round(moved.x / TilePixels()), centerY + (int)Math.Round(moved.y / TilePixels()));
	}

	/// <summary>
	/// Shows the tile under the screen position (pixels, y up) in the popup.
	/// </summary>
	public virtual void hit(Vector2 position)
	{
		int x = centerX + (int)Math.Round((position.x - viewRect.center.x) / TilePixels());
		int y = centerY - (int)Math.Round((position.y - viewRect.center.y) / TilePixels());
		if (x >= 1 && y >= 1 && x <= Constant.Map.WIDTH && y <= Constant.Map.WIDTH)
			Popup().show(x, y);
	}

	public override void toFront()
	{
		base.toFront();
		curCamera.enabled = true;
	}

	public override void toBack()
	{
		Popup().dismiss();
		base.toBack();
		curCamera.enabled = false;
	}

	/// <summary>
	/// A press that ends where it began (no drag) is a tap on the tile there.
	/// </summary>
	public override void Update()
	{
		Touch[] touches = Input.touches;
		// A press on the popup is for its buttons, not the map.
		if (touches.Length == 1 && touches[0].phase == TouchPhase.Began && Popup().IsDisplaying()
			&& Popup().ScreenRect.Contains(new Vector2(touches[0].position.x, Screen.height - touches[0].position.y)))
			return;
		bool wasTouching = mTouching;
		base.Update();
		if (wasTouching && !mTouching && !mMoved && touches.Length == 1 && touches[0].phase == TouchPhase.Ended && MenuMgr.instance.CanTouchMap())
			hit(touches[0].position);
	}
}
