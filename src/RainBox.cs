/*
 * Stores one rain tile's falling speed and, in Init, replaces the shared mesh on its own
 * MeshFilter.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class RainBox : MonoBehaviour
{
	private MeshFilter mf;

	private int speed;

	public virtual int Speed
	{
		get
		{
			return speed;
		}
	}

	public RainBox()
	{
	}

	public virtual void Init(Mesh _mf, int _speed)
	{
		mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		mf.sharedMesh = _mf;
		speed = _speed;
	}
}
