/*
 * Defines a MonoBehaviour whose Main method is empty, so it adds no behaviour.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class ArtifactSetUtil : MonoBehaviour
{
    public virtual void Main()
    {
    }
}
