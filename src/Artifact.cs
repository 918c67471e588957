using System;
using Array = UnityScript.Lang.Array;

/// <summary>
/// An artifact of the museum (game data "artifactData": artifactId -> {category: the artifact's
/// item id, pieces: piece item id -> number needed}). The pieces (Piece) carry how many the player
/// owns; the artifact can be claimed once every piece is owned in the number needed.
/// </summary>
[Serializable]
public class Artifact
{
	public int artifactId;
	public int category;
	public Array pieces = new Array();

	public virtual void Parse(int id, HashObject data)
	{
		artifactId = id;
		category = _Global.INT32(data["category"]);
		pieces = new Array();
		foreach (object key in _Global.GetObjectKeys(data["pieces"]))
		{
			Piece piece = new Piece();
			piece.id = _Global.INT32((key as string).TrimStart('i'));
			piece.name = Datas.getArString("itemName.i" + piece.id);
			piece.icon = TextureMgr.instance().LoadTileNameOfItem(piece.id);
			piece.need = _Global.INT64(data["pieces"][key]);
			pieces.Push(piece);
		}
		resetPieces();
	}

	/// <summary>
	/// Reads the owned counts of the pieces again.
	/// </summary>
	public virtual void resetPieces()
	{
		foreach (Piece piece in pieces)
			piece.own = MyItems.instance().countForItem(piece.id);
	}

	public virtual bool CanClaim()
	{
		foreach (Piece piece in pieces)
			if (piece.own < piece.need)
				return false;
		return pieces.length > 0;
	}
}
