/*
 * Holds one canned response: the fteId and phpName it answers and the raw Results object, read
 * from a JSON entry's Id, PhpName and Results keys. A null entry yields null.
 */
using System;
using Boo.Lang;

[Serializable]
public class NewFtePhpResult
{
	public int fteId;

	public string phpName;

	public HashObject resultObj;

	public NewFtePhpResult()
	{
	}

	public static NewFtePhpResult BuildFromJson(HashObject json)
	{
		NewFtePhpResult ret;
		if (null == json)
		{
			ret = null;
		}
		else
		{
			NewFtePhpResult result = new NewFtePhpResult();
			result.ParseJson(json);
			ret = result;
		}
		return ret;
	}

	private void ParseJson(HashObject json)
	{
		fteId = _Global.INT32(json["Id"]);
		phpName = _Global.GetString(json["PhpName"]);
		resultObj = json["Results"];
	}
}
