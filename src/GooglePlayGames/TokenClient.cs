/*
 * Internal token contract; GetEmail has both a synchronous and a callback form, while the id token
 * arrives only through a callback.
 */
using System;
using UnityEngine;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        void SetRationale(string rationale);

        string GetEmail();

        void GetEmail(Action<BasicApi.CommonStatusCodes, string> callback);

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);
    }
}
