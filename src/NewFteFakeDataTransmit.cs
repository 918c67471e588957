using System;
using Boo.Lang;

/// <summary>
/// A registered hand-over of a tutorial's fake data (NewFteMgr.RegisterDataTransmit): the kind of
/// open condition and its value (a menu name) it serves, and the callable that grants the data
/// (called with the tutorial id and its fake items; true = done, drop the transmit).
/// </summary>
[Serializable]
public class NewFteFakeDataTransmit
{
	public Type conditionType;
	public object conditionDataObj;
	public ICallable method;
}
