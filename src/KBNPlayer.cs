/*
 * Keeps one shared player record and answers questions about it by reading fields under the
 * "player" node of a seed HashObject given through SetSeed. Instance() creates the record lazily,
 * and Clear() drops it so the next Instance() call starts with no seed. Until a seed is set, every
 * seed-backed getter returns its default: an empty string, 0 or false. setMight is the only member
 * that writes into the seed, and getTvuid reads from Datas instead of the seed.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class KBNPlayer
{
	/// <summary>
	/// This is the data tree that every getter and setMight read on each call, and no value from it
	/// is cached. It stays null until SetSeed is called.
	/// </summary>
	private HashObject seed;
	private string mName;

	/// <summary>
	/// The constructor is private, so callers reach the record only through Instance().
	/// </summary>
	private KBNPlayer()
	{
		mName = string.Empty;
	}

	[NonSerialized]
	private static KBNPlayer mInstance = new KBNPlayer();

	public static KBNPlayer Instance()
	{
		// This branch runs only after Clear(). A reference taken before Clear still points at the
		// old record and its seed, while new callers get an empty record.
		if( mInstance == null )
		{
			mInstance = new KBNPlayer();
		}
		return mInstance;
	}

	/// <summary>
	/// The seed is stored as given, and later reads go straight to it.
	/// </summary>
	public virtual void SetSeed( HashObject s )
	{
		seed = s;
	}

	public static void Clear()
	{
		mInstance = null;
	}

	public virtual string getName()
	{
		string aName;
		// "name" wins over "displayName"; with neither present the result is the empty string,
		// never null.
		if( !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["name"], null ) )
		{
			aName = (string)RuntimeServices.Coerce( seed["player"]["name"].Value, typeof( string ) );
		}
		else if( !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["displayName"], null ) )
		{
			aName = (string)RuntimeServices.Coerce( seed["player"]["displayName"].Value, typeof( string ) );
		}
		else
		{
			aName = string.Empty;
		}			

		return aName;
	}
	
	/// <summary>
	/// This value does not depend on SetSeed or Clear.
	/// </summary>
	public virtual int getTvuid()
	{
		return Datas.instance().tvuid();
	}
	
	public virtual int getGems()
	{
		// A missing gems field reads as 0, the same as a real balance of zero.
		return !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["gems"], null ) ? _Global.INT32( seed["player"]["gems"] ) : 0;	
	}
	
	public virtual bool getInTestWorld()
	{
		// The field's Value is unboxed as a boolean, and a missing field gives false.
		return !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["inTestWorld"], null ) ? RuntimeServices.UnboxBoolean( seed["player"]["inTestWorld"].Value ) : false;
	}

	public virtual long getMight()
	{
		// Might is read as a 64-bit value even though setMight takes an int.
		return !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["might"], null ) ? _Global.INT64( seed["player"]["might"] ) : 0;
	}

	public virtual void setMight( int might )
	{
		// Only overwrites an existing might field; when the seed or field is absent the call does
		// nothing rather than adding one.
		if( !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["might"], null ) )
		{
			seed["player"]["might"].Value = might;
		}
	}

	public virtual int getTitle()
	{
		return !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["title"], null ) ? _Global.INT32( seed["player"]["title"] ) : 0;
	}

	/// <summary>
	/// This getter and the two below it return 0 when their field is absent, so a missing timestamp
	/// reads the same as the Unix epoch.
	/// </summary>
	public virtual long getDatejoinUnixTime()
	{
		return !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["datejoinUnixTime"], null ) ? _Global.INT64( seed["player"]["datejoinUnixTime"] ) : 0L;
	}

	public virtual long getTruceExpireUnixTime()
	{
		return !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["truceExpireUnixTime"], null ) ? _Global.INT64( seed["player"]["truceExpireUnixTime"] ) : 0L;
	}

	public virtual long getBeginnerProtectionExpireUnixTime()
	{
		return !RuntimeServices.EqualityOperator( seed, null ) && !RuntimeServices.EqualityOperator( seed["player"], null ) && !RuntimeServices.EqualityOperator( seed["player"]["beginnerProtectionExpireUnixTime"], null ) ? _Global.INT64( seed["player"]["beginnerProtectionExpireUnixTime"] ) : 0L;
	}
}
