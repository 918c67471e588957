/// <summary>
/// The Resources folder of each kind of art and data. LoadTexture and LoadText put the folder in
/// front of the name, so ABSPATH takes a name that is already a full path.
/// </summary>
public class TextureType
{
	public const string ABSPATH = "";
	public const string BACKGROUND = "Textures/UI/background/";
	public const string BUILDING = "Textures/UI/building/";
	public const string BUTTON = "Textures/UI/button/";
	public const string DATA = "Data/";
	public const string DECORATION = "Textures/UI/decoration/";
	public const string FTE = "Textures/UI/fte/";
	public const string GEAR = "Textures/UI/gear/";
	public const string ICON = "Textures/UI/icon/";
	public const string ICON_BUILDING = "Textures/UI/icon/building/";
	public const string ICON_ELSE = "Textures/UI/icon/else/";
	public const string ICON_ITEM = "Textures/UI/icon/item/";
	public const string ICON_UNIT = "Textures/UI/icon/unit/";
	public const string LOAD = "Textures/Loading/";
	public const string LOADING = "Textures/UI/loading/";
	public const string MAP = "Textures/Map/";
	public const string REPORT = "Textures/UI/scenes/";
	// The tile atlases (TileSprite) of TextureMgr.
	public const string SPRITE = "Textures/Sprites/";
}
