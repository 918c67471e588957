/*
 * Awake raises the object's local y to the particle layer height and caches its ParticleSystem.
 * setEffectState then sets emission to 10 for "on" or to 0 for "off".
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SnowEffect : MonoBehaviour
{
	private ParticleSystem ps;

	public SnowEffect()
	{
	}

	public void Awake()
	{
		float num = Constant.LayerY.LAYERY_PARTICLE;
		Vector3 localPosition = transform.localPosition;
		float num2;
		localPosition.y = num2 = num;
		Vector3 vector;
		transform.localPosition = vector = localPosition;
		ps = (ParticleSystem)GetComponent(typeof(ParticleSystem));
	}

	/// <summary>
	/// Any other state string leaves the emission rate unchanged.
	/// </summary>
	private void setEffectState(string _stateName)
	{
		string left = _stateName;
		if (RuntimeServices.EqualityOperator(left, "on"))
		{
			ps.emissionRate = 10f;
		}
		else if (RuntimeServices.EqualityOperator(left, "off"))
		{
			ps.emissionRate = 0f;
		}
	}
}
