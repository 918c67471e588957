/*
 * Requests one page of leaderboard rankings from the server and turns the reply into a list of
 * MightItem rows that it hands to the caller's callback. ReqLeaderBoard packs the request and
 * binds the caller's callback and page number into a LeaderboardCallback. On a successful reply,
 * that callback also updates the shared lastUpdate time and shouldPopUp flag before it builds the
 * rows. A failed reply leaves all state as it was and does not call the caller back.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class MightItem
{
	public int Rank;

	public string Name;

	public string AllianceName;

	public long Might;

	public int UserId;

	public int AllianceId;
}

public static class Leaderboard
{
	[NonSerialized]
	private static long lastUpdate;

	[NonSerialized]
	public static bool shouldPopUp = false;

	[NonSerialized]
	private static UnityScript.Lang.Array source = new UnityScript.Lang.Array();

	public static long GetLastUpdate()
	{
		return lastUpdate;
	}

	public static void ReqLeaderBoard( ICallable okCallback, int pageIndex, string keyword, string type, string date )
	{
		UnityScript.Lang.Array reqArray = new UnityScript.Lang.Array();
		ActionType aType = ActionType.Browse;

		// Mode 2 is sent for a keyword search and 1 otherwise; the page goes out zero-based, so
		// page 1 is sent as 0.
		if( keyword != null && keyword != string.Empty )
		{
			reqArray.Add( 2 );
		}
		else
		{
			reqArray.Add( 1 );
		}

		reqArray.Add( pageIndex - 1 );
		reqArray.Add( keyword );
		reqArray.Add( type );                
		reqArray.Add( date );

		ICallable reqCallback = new LeaderboardCallback( okCallback, pageIndex );
		UnityNet.reqLeaderboardInfo( reqArray, reqCallback, null );
	}

	public static class Type
	{
		[NonSerialized]
		public static string Might = "might";
		[NonSerialized]
		public static string Killed = "killed";
		[NonSerialized]
		public static string Gained = "gained";
	}

	public static class DateType
	{
		[NonSerialized]
		public static string All = "all";

		[NonSerialized]
		public static string LastWeek = "lastweek";

		[NonSerialized]
		public static string ThisWeek = "thisweek";
	}

	private class LeaderboardCallback : ICallable
	{
		private ICallable okCallback;
		private int pageIndex;

		public LeaderboardCallback( ICallable okCallback, int pageIndex )
		{
			this.okCallback = okCallback;
			this.pageIndex = pageIndex;
		}

		public object Call( object[] args )
		{
			HashObject result = args[0] as HashObject;
			bool rStatus = RuntimeServices.ToBool( result["ok"].Value );
			if( rStatus == true )
			{
				// Reset on every successful reply; it becomes true only when rater.popUp is
				// present and equals the string 1.
				shouldPopUp = false;

				if( !RuntimeServices.EqualityOperator( result["rater"], null ) && !RuntimeServices.EqualityOperator( result["rater"]["popUp"], null ) && !RuntimeServices.EqualityOperator( result["rater"]["popUp"].Value, null ) )
				{
					shouldPopUp = RuntimeServices.EqualityOperator( result["rater"]["popUp"].Value, "1" );
				}

				if( result["lastUpdate"] != null )
				{
					// Kept from the previous reply when this one has no lastUpdate, and 0 before
					// any reply sets it.
					lastUpdate = _Global.INT64( result["lastUpdate"] );
				}

				int totalPlayerCount = _Global.INT32( result["totalPlayer"] );
				int onePageCount = _Global.INT32( result["pageSize"] );
				// Rounds up: 45 players with a page size of 20 give 2 full pages plus 1, so 3.
				int pageCount = _Global.INT32( totalPlayerCount / onePageCount ) + ( ( totalPlayerCount % onePageCount > 0 ) ? 1 : 0 );
				HashObject leaderboard = result["leaderboard"];

				int readCount = onePageCount;
				// Only the last page reads the remainder, so page 3 in that example reads 45 % 20
				// = 5 entries; every other page reads a full page, and an empty board reads none.
				if( pageIndex == pageCount && totalPlayerCount % onePageCount > 0 )
				{
					readCount = totalPlayerCount % onePageCount;
				}
				else if( totalPlayerCount == 0 )
				{
					readCount = 0;
				}

				// Replaced, not appended, on each successful reply; missing entries are skipped,
				// so the list can be shorter than readCount.
				source = new UnityScript.Lang.Array();
				for( int i = 0; i < readCount; i++ )
				{
					MightItem item = new MightItem();
					HashObject entry = leaderboard[ RuntimeServices.op_Addition( _Global.ap, i ) ];

					if( entry != null )
					{					
						if( !RuntimeServices.EqualityOperator( entry["displayName"], null ) )
						{
							item.Name = (string)RuntimeServices.Coerce( entry["displayName"].Value, typeof( string ) );
						}
						
						if( entry["allianceName"] != null )
						{
							item.AllianceName = (string)RuntimeServices.Coerce( entry["allianceName"].Value, typeof( string ) );
						}
						
						item.AllianceId = _Global.INT32( entry["allianceId"] );
						item.Might = _Global.INT64( entry["might"] );
						item.Rank = _Global.INT32( entry["rank"] );
						item.UserId = _Global.INT32( entry["userId"] );
						source.push( item );
					}
				}

				if( okCallback != null )
				{
					// The caller receives the rows, the total player count, the page size and the
					// one-based page index.
					okCallback.Call( new object[] { source, totalPlayerCount, onePageCount, pageIndex } );
				}
			}
			return null;
		}
	}
}
