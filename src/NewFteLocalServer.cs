/*
 * Supplies canned PHP responses for the tutorial from a bundled JSON text asset. On first access
 * the singleton loads FteLocalServer from Data/Ftes/, turns each entry of the Datas table into a
 * NewFtePhpResult, and sorts the entries by fteId. GetLocalPhpResult then looks up a response by
 * fteId and phpName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NewFteLocalServer
{
	[NonSerialized]
	private static NewFteLocalServer instance;

	[NonSerialized]
	public const string FtesServerFile = "FteLocalServer";

	private List<NewFtePhpResult> ftePhpResultList;

	private NewFteLocalServer()
	{
	}

	public static NewFteLocalServer Instance()
	{
        if (null == instance)
        {
            instance = new NewFteLocalServer();
            instance.Init();
            GameMain.instance().resgisterRestartFunc((Boo.Lang.ICallable)new CompilerGenerated.NoArgHandler(ResetInstance));
        }
        return instance;
    }

	private void Init()
	{
		InitVariables();
		LoadFromLocalFile();
	}

	private void Free()
	{
	}

	private void InitVariables()
	{
        ftePhpResultList = new List<NewFtePhpResult>();
    }

	private void LoadFromLocalFile()
	{
		TextAsset jsonTxt = TextureMgr.instance().LoadText(FtesServerFile, "Data/Ftes/");
		// A missing asset leaves the list empty, so every lookup returns null. An asset that
		// cannot be parsed throws instead.
		if (null == jsonTxt)
		{
			return;
		}
		HashObject jsonObj = (HashObject)JSONParse.defaultInst().Parse(jsonTxt.text);
		if (null == jsonObj)
		{
			throw new NullReferenceException("Cann't parse the file from " + FtesServerFile);
		}
		LoadFromJson(jsonObj["Datas"]);
	}

	private void LoadFromJson(HashObject jsonData)
	{
		_Global.Log(jsonData.ToString());
		IEnumerator i_jsonEnt = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(jsonData.Table);
		while (i_jsonEnt.MoveNext())
		{
			DictionaryEntry jsonEnt = (DictionaryEntry)i_jsonEnt.Current;
			_Global.Log("jsonEnt.Key: " + jsonEnt.Key.ToString());
			UnityScript.Lang.UnityRuntimeServices.Update(i_jsonEnt, jsonEnt);
			_Global.Log("jsonEnt.Value: " + jsonEnt.Value.ToString());
			UnityScript.Lang.UnityRuntimeServices.Update(i_jsonEnt, jsonEnt);
			NewFtePhpResult ftePR = NewFtePhpResult.BuildFromJson((HashObject)jsonEnt.Value);
			UnityScript.Lang.UnityRuntimeServices.Update(i_jsonEnt, jsonEnt);
			ftePhpResultList.Add(ftePR);
		}
		// Sorts ascending by fteId. List.Sort is not stable, so the order among entries with equal
		// fteId is not fixed.
		ftePhpResultList.Sort(CompilerGenerated.ComparisonAdapter.Adapt(new CompilerGenerated.FtePhpResultComparison((NewFtePhpResult lhs, NewFtePhpResult rhs) => lhs.fteId - rhs.fteId)));
	}

	public virtual HashObject GetLocalPhpResult(int fteId, string phpName)
	{
		HashObject ret;
		if (null == ftePhpResultList || ftePhpResultList.Count == 0)
		{
			ret = null;
		}
		else
		{
			ret = null;
			// A linear scan that returns the first entry whose fteId and phpName both match. No
			// match, or an empty list, gives null.
			for (int i = 0; i < ftePhpResultList.Count; i++)
			{
				if (ftePhpResultList[i].fteId == fteId && ftePhpResultList[i].phpName.Equals(phpName))
				{
					ret = ftePhpResultList[i].resultObj;
					break;
				}
			}
		}
		return ret;
	}

	internal static void ResetInstance()
	{
		instance.Free();
		instance = null;
	}
}
