/*
 * Pairs a message type with a callable; Do logs the type, then calls the callable with the latest
 * Param.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class SocketCallBack : object
{
	
	public string Operation;
	
	public Boo.Lang.ICallable Method;
	
	public object Param;
	
	public virtual void Do()
	{
		_Global.Log(RuntimeServices.op_Addition("socket notice:", this.Operation));
		// Param holds only the newest message of this type, because the socket reader overwrites
		// it on each push.
		Method.Call(new object[] {this.Param});
	}
	
	public SocketCallBack() : base()
	{
	}
}
