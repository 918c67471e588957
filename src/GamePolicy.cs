/*
 * Provides a certificate policy that logs each check and accepts a certificate only when the
 * reported error code is zero. It also provides a holder that pairs an RPC method name with its
 * string parameters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;

public class GamePolicy : ICertificatePolicy
{
	private Hashtable ht;

	public GamePolicy()
	{
		
	}

	public void Load()
	{
		if (ht == null) {
			ht = new Hashtable();
		}
	}

	public void Save(int error, string thumbprint)
	{
		// Load must run first, because the table is created there; a later save for the same
		// thumbprint overwrites the earlier code.
		ht [thumbprint] = error;
	}

	public bool CheckValidationResult(ServicePoint sp, X509Certificate certificate, WebRequest request, int error)
	{
		Debug.Log("CheckValidationResult : " + error);
		return error == 0;
	}
}
public class CallNode
{
	public string method;
	public List<string> Params;
	public CallNode(string method, List<string> Params)
	{
		this.method = method;
		this.Params = Params;
	}
}
