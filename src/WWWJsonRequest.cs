/*
 * Declares a class with only an empty parameterless constructor.
 */
using UnityEngine;

public class WWWJsonRequest
{
	public WWWJsonRequest ()
	{
		
	}
}
