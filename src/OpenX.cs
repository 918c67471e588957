/*
 * Singleton that fetches OpenX data on Android and hands it to native code for display. Request
 * sends the network call, and OKFunction runs on the reply. OKFunction splits the openXData object
 * into parallel key and value string arrays before passing them to NativeCaller.
 */
using System;
using UnityEngine;

[Serializable]
public class OpenX
{
    public static OpenX Instance()
    {
        return sOpenX;
    }

    public virtual void Request()
    {
        // Nothing is sent unless both the data flag and the Android check pass.
        if (Datas.instance().IsOpenXEnable() && (RuntimePlatform.Android == Application.platform))
        {
            UnityNet.OpenXRequest(this.OKFunction, null);
        }
    }

    private string[] ToArray(UnityScript.Lang.Array arr)
    {
        int len = arr.length;
        string[] ret = new string[len];
        for (int i = 0; i < len; i++)
        {
            if (null != arr[i])
            {
                // Null entries stay null, so keys and values keep matching indexes.
                ret[i] = _Global.GetString(arr[i]);
            }
        }
        return ret;
    }

    private void OKFunction(HashObject hash)
    {
        // A reply whose ok field is not truthy is dropped.
        if (!Boo.Lang.Runtime.RuntimeServices.ToBool(hash["ok"].Value))
        {
            return;
        }
        UnityScript.Lang.Array objKeys = _Global.GetObjectKeys(hash["openXData"]);
        UnityScript.Lang.Array objValues = _Global.GetObjectValues(hash["openXData"]);
        string[] oKeys = this.ToArray(objKeys);
        string[] oValues = this.ToArray(objValues);
        NativeCaller.ShowOpenX(oKeys, oValues);
    }

    


    private void Log(string[] strs)
    {
        foreach (string s in strs)
        {
            _Global.Log("openx:" + s);
        }
    }

    /// <summary>
    /// Private, so only the static instance exists.
    /// </summary>
    private OpenX()
    {
    }
    [System.NonSerialized]
    private static OpenX sOpenX = new OpenX();
}
