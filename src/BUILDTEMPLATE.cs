/*
 * Empty serializable Unity MonoBehaviour whose Main method does nothing.
 */
using System;

[System.Serializable]
public class BUILDTEMPLATE : UnityEngine.MonoBehaviour {

	public virtual void Main ()
	{
	}
}
