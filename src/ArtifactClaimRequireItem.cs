/*
 * Serializable pair of a requirement string and its completion flag.
 */
using System;

[Serializable]
public class ArtifactClaimRequireItem
{
    public string require;
    public bool completed;
}
