/*
 * Lazily caches the game seed and reports whether the player is in a test world; a restart handler
 * drops the singleton.
 */
using System;


using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

using Hashtable = System.Collections.Hashtable;

[Serializable]
public class World
{
	private HashObject _seed;
	
	[NonSerialized]
	static World singleton;

	private sealed class RestartHandler : ICallable
	{
		public object Call(object[] args)
		{
			singleton = null;
			return null;
		}
	}
	
	/// <summary>
	/// Fetched from GameMain on first read and reused afterwards.
	/// </summary>
	private HashObject Seed
	{
		get
		{
			if (_seed == null)
				_seed = GameMain.instance().getSeed();
			
			return _seed;
		}
	}
	
	public virtual bool IsTestWorld()
	{
		return Convert.ToBoolean(Seed["player"]["inTestWorld"].Value);
	}
        
	
	public static World instance()
	{
		if(singleton == null) {
			singleton = new World();
			GameMain.instance().resgisterRestartFunc(new RestartHandler());
		}
		return singleton;
	}
}
