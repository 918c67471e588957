/*
 * Lazily creates one shared object that stores the player seed and backs rally-point actions: a
 * pre-march warning, listing a city's active marches, and recalling or fetching a march over
 * UnityNet. The first instance() call registers a restart callback with GameMain that clears the
 * singleton. After a restart, init must run again before checkMarchWarn or recall read the seed.
 */
using UnityEngine;

using UnityScript.Lang;
using ICallable = Boo.Lang.ICallable;

[System.Serializable]
public class RallyPoint
{
    [System.NonSerialized]
    static RallyPoint singleton;

    HashObject seed;

    public RallyPoint()
    {

    }

    public static RallyPoint instance()
    {
        // The restart callback is registered only when a new instance is built, so there is one
        // registration per instance.
        if (singleton == null) {
           singleton = new RallyPoint();

           GameMain.instance().resgisterRestartFunc( new Callable( delegate(object[] args) {
              singleton = null;
              return null;              
           } ) );
        }
        return singleton;
    }

    // パブリック
    public virtual void init(HashObject sd)
    {
        seed = sd;
    }

    public virtual bool checkMarchWarn(HashObject slotInfo, Array troopList)
    {
        if( slotInfo == null ){
            return false;
        }

        long nowTime = GameMain.unixtime();

        // A warning is possible only while beginner protection has not expired; otherwise this
        // returns false.
        if( _Global.INT64( seed["player"]["beginnerProtectionExpireUnixTime"] ) >= nowTime ){}else{
            return false;
        }

        int tileType   = _Global.INT32( slotInfo["tileType"] );
        int tileUserId = _Global.INT32( slotInfo["tileUserId"] );
        int tileCityId = _Global.INT32( slotInfo["tileCityId"] );

        HashObject gameData = Datas.instance().getGameData(); 

        long enemy_might = 0;

        int tileLevel = _Global.INT32( slotInfo["tileLevel"] );

        // Player cities never warn. NPC cities use npcpowerlevels and every other tile type uses
        // wildpowerlevels, both keyed as "l" plus the level, e.g. level 3 reads "l3".
        if( tileType == Constant.TileType.CITY ){
            //都市
            if( tileUserId == 0 ){
                //ＮＰＣ
                enemy_might = _Global.INT64( gameData["npcpowerlevels"]["l"+tileLevel] );
            }else{
                //プレーヤ
                return false;
            }
        }else{
            //フィールド
            enemy_might = _Global.INT64( gameData["wildpowerlevels"]["l"+tileLevel] );
        }

        int our_army = 0;
        int i;
        Barracks.TroopInfo troopInfo = null;

        for( i = 0; i < troopList.length; i++){
            troopInfo = troopList[i] as Barracks.TroopInfo;

            // Entries that are not TroopInfo add nothing to the total.
            if( troopInfo == null ){
               continue; 
            }

            // Adds selectNum times the per-unit might, e.g. 10 units of might 5 plus 4 of might 20
            // gives 130.
            our_army = (int)(our_army + troopInfo.selectNum * GDS_Troop.instance().GetTroopMight( Constant.TroopType.UNITS, troopInfo.typeId ));

        }

        //もし勝てなかったら・・・
        if( our_army < enemy_might ){
            // Warns only when our might is strictly lower; an equal total gives no warning.
            return true;
        }

        return false;
    }

    //行軍リストを取得する
    public virtual Array getMoveMentList(int cityId){
        // The filter keeps marches that are active and belong to the given city.
        return March.instance().getMarchListByFilter( new Callable( delegate(object[] args)
        {
            MarchVO mvo = (MarchVO)args[0];
            if( mvo.isActive && mvo.cityId == cityId ){
                return true;
            }else{
                return false;
            }
        } ) );
    }

    //リコールボタンが押されたよ
    public virtual void recall(int marchId, int type, int cityId, ICallable callback){

        var @params = new Array();
        @params.Add( cityId );
        @params.Add( marchId );

        ICallable func = new Callable( delegate(object[] args){
            HashObject result = (HashObject)args[0];

            long diff_time = 0;

            long tick_time = GameMain.unixtime();

            HashObject tmp_obj = seed["outgoing_marches"]["c"+cityId]["m"+marchId];

            if( result != null ){
                //念のためね

                tmp_obj["marchStatus"].Value = Constant.MarchStatus.RETURNING; 

                // The return leg length must be taken before the times are overwritten. E.g.
                // destination 1000, return 1300, now 1100 gives diff 300, so return becomes 1400,
                // destination 1100 and march 800.
                diff_time = _Global.INT64( tmp_obj["returnUnixTime"] ) - _Global.INT64( tmp_obj["destinationUnixTime"] );

                tmp_obj["returnUnixTime"].Value      = tick_time + diff_time;
                tmp_obj["destinationUnixTime"].Value = tick_time;
                tmp_obj["marchUnixTime"].Value       = tick_time - diff_time;

                March.instance().addSeedMarchObj2Mgr( cityId, tmp_obj );

                UpdateSeed.instance().update_seed( result["updateSeed"] );
            }

            // The callback runs whether or not the server returned a result, after any seed
            // update.
            if( callback != null ){ callback.Call( new object[]{ result } ); }

            return null;
        } );

        UnityNet.reqUndefend( @params, func, null );
    }

    //表示ボタンが押されたよ
    public virtual void viewMarch(int marchId, ICallable okFunction){

         var @params = new Array();
         @params.Add( marchId );

         UnityNet.reqFetchMarch( @params, okFunction, null );

    }

    /// <summary>
    /// Wraps a delegate as an ICallable, passing the arguments through and returning the delegate's
    /// result.
    /// </summary>
    private class Callable : ICallable
    {
        private readonly System.Func<object[], object> func;

        public Callable(System.Func<object[], object> f)
        {
            func = f;
        }

        public object Call(object[] args)
        {
            return func(args);
        }
    }

}
