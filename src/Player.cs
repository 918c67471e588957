/*
 * Singleton holding the seed and a PlayerVO built from seed["player"]. The instance is created on
 * the first getInstance call, which also registers a GameMain restart callback that clears it.
 * init must run before syncPlayerVO, which keeps one PlayerVO and merges fresh data into it on
 * each call.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Player
{
	[Serializable]
	private sealed class RestartCallable : Boo.Lang.ICallable
	{
		public object Call(object[] args)
		{
			_instance = null;
			return null;
		}
	}

	[NonSerialized]
    private static Player _instance;

	protected HashObject seed;

	protected PlayerVO _playerVO;
	
	private Player()
	{
	}

	public static Player getInstance()
	{
		if (RuntimeServices.EqualityOperator(_instance, null))
		{
			_instance = new Player();
			GameMain.instance().resgisterRestartFunc(new RestartCallable());
		}
		return _instance;
	}

	public virtual void init(HashObject seed)
	{
		this.seed = seed;
		syncPlayerVO();
	}

	public virtual void syncPlayerVO()
	{
		if (RuntimeServices.EqualityOperator(_playerVO, null))
		{
			_playerVO = new PlayerVO();
		}
		playerVO.mergeDataFrom(seed["player"]);
	}

	public virtual PlayerVO playerVO
	{
		get
		{
			return _playerVO;
		}
	}
}
