/*
 * Field-searched data record for loading-screen art. Background defaults to loading_Background,
 * and ScrollHeader starts null.
 */
using System;
using UnityScript.Lang;
using JasonReflection;

[System.Serializable]
[JasonData(SearchInfo = JasonDataAttribute.SearchType.Field)]
public class LoadingInfo
{
    public string Background;
    public string ScrollHeader;

    public LoadingInfo()
    {
        Background = "loading_Background";
    }
}
