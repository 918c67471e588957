/*
 * Serializable MonoBehaviour with an empty Main method and no other behaviour.
 */
using System;

using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class AddCityNew : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
