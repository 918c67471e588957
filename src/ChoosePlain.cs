/*
 * Builds the list of plain tiles that the player can choose from when founding a new city. Init
 * binds the scroll list to its item template and sets the title. OnPush ignores its parameter and
 * reads the game seed directly. For each city it collects that city's wilderness tiles of plain
 * type into one shared array, which then feeds the scroll list.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ChoosePlain : SubMenu {
	

	public ScrollList scrollList;
	public PlainItem plain;
	public Label line;


	
	// Use this for initialization
	public override void Init (ComposedMenu parent) {
		base.Init(parent);
		scrollList.Init(plain);
		title.txt = Datas.getArString("PlayerInfo.AddCityPopSelectPlain");
	}
	
	public override void OnPush (object param) {
		Hashtable plainInfo = null;
		UnityScript.Lang.Array infos = new UnityScript.Lang.Array();
		int curCityId = GameMain.instance().getCurCityId();
		HashObject citiesInfo = GameMain.instance().getSeed();
		HashObject cities = citiesInfo["cities"];
		// Cities are keyed by _Global.ap plus an index, and an index whose entry is null is
		// skipped. A city's id is the first element of its entry, so a city with id 5 reads
		// wilderness["city5"].
		for(int i = 0; i < cities.Table.Count; i++){
			if(cities[_Global.ap+i] == null){
				continue;
			}
			curCityId = _Global.INT32(cities[_Global.ap+i][_Global.ap+0]);
			HashObject plainInfos = citiesInfo["wilderness"]["city"+curCityId];
			if(plainInfos == null){
				continue;
			}
			HashObject plainObject = null;
			int plainType;

			// Only tiles whose tileType equals the plain constant are kept. Each kept tile becomes
			// a hash of id, type, coordinates and level, and is added to the array that holds
			// plains from every city visited so far.
			foreach(object info in plainInfos.Table.Values){
				plainObject = info as HashObject;
				plainType = _Global.INT32(plainObject["tileType"]);
				if(plainType != Constant.TileType.PLAIN){
					continue;
				}
				plainInfo = new Boo.Lang.Hash{{"id", plainObject["tileId"].Value}, {"type", plainType}, {"xCoor", plainObject["xCoord"].Value}, {"yCoor", plainObject["yCoord"].Value}, {"level", plainObject["tileLevel"].Value}}; 
				infos.push(plainInfo);
			}
			scrollList.SetData(infos);
		}
	}
	
	
	
	public override void DrawItem () {
		line.Draw();
		scrollList.Draw();
	}
	
	public override void Update () {
		scrollList.Update();
	}
	
	public virtual void Clear(){
		scrollList.Clear();
	}
}
