/*
 * Reports whether any inner exception carries Parse's ObjectNotFound code; each one is cast to
 * ParseException, so any other exception type throws.
 */
using System;
using UnityEngine;
using Parse;

public class ParseErrorHelper
{
	public static bool IsObjectNotFound(AggregateException exc)
	{
		foreach (Exception e in exc.InnerExceptions) {
			var pe = (ParseException)e;
			Debug.Log("Error message " + pe.Message);
			Debug.Log("Error code: " + pe.Code);
			// Object not found
			if (pe.Code == ParseException.ErrorCode.ObjectNotFound) 
				return true;
		}
		return false;
	}
}
