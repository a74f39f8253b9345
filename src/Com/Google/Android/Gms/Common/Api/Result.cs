/*
 * Declares a result type whose single member reports its Status.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus ();
		
	}
}
