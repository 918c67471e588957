/*
 * Component with an empty Main method, so it performs no work.
 */
using System;
using UnityEngine;

[Serializable]
public class PaymentItemWithBonus : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
