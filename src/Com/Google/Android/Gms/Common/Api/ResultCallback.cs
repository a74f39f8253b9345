/*
 * Callback contract that receives one result, limited to types implementing Result.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback <R>
		where R   : Result
	{
		void onResult (R arg_Result_1);
	}
}
