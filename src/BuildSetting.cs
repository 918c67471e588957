/*
 * Static build values: a fixed client version string and two integer flags.
 */
using UnityEngine;
using System;

[Serializable]
public class BuildSetting
{
	[NonSerialized] public static string CLIENT_VERSION = "16.1.4";
	[NonSerialized] public static int INTERNAL_VERSION;
	[NonSerialized] public static int DEBUG_MODE;
}
